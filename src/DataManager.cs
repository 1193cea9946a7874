using UnityEngine;

// The saved settings and the game's progress.
public class DataManager : Singleton<DataManager> {
	public bool music, sfx;
	public int currentScore;
	// One bit per bug type that NewBugGUI has introduced.
	public int bugsIntroduced;
	
	void Awake() {
		music = PlayerPrefs.GetInt("music", 1) == 1;
		sfx = PlayerPrefs.GetInt("sfx", 1) == 1;
		bugsIntroduced = PlayerPrefs.GetInt("bugsIntroduced");
	}
	
	public void SaveData(bool now) {
		PlayerPrefs.SetInt("music", music ? 1 : 0);
		PlayerPrefs.SetInt("sfx", sfx ? 1 : 0);
		PlayerPrefs.SetInt("bugsIntroduced", bugsIntroduced);
		if (now) {
			PlayerPrefs.Save();
		}
	}
	
	// Forgets the progress, not the sound settings nor purchases.
	public void ClearData() {
		bugsIntroduced = 0;
		SaveData(true);
	}
}
