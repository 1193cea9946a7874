using System.Collections.Generic;
using UnityEngine;

// Starts the game and its levels, runs the explosion and ends it.
public class GameManager : Singleton<GameManager> {
	public bool paused, runningSim, tutorialMode, showLevelNameLabel = true, straightIntoGame;
	// Copies of the creatures placed before the explosion, for a retry.
	List<GameObject> placedBugs = new List<GameObject>();
	
	void Start() {
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraControl>();
		cam.transform.position = new Vector3(0, 5, -10);
		Time.timeScale = 1;
		MusicPlayer.Instance.UpdateStatus();
		GUIManager.Instance.SwitchView(typeof(MenuGUI), true);
	}
	
	// Time is frozen while the creatures are placed.
	public void StartLevel(int level) {
		LevelData.Instance.LoadLevel(level);
		DataManager.Instance.currentScore = 0;
		Time.timeScale = 0;
		tutorialMode = LevelData.Instance.tutorialSteps.Count > 0;
		if (tutorialMode) {
			GameObject tutorial = new GameObject("Tutorial");
			tutorial.tag = "Tutorial";
			tutorial.AddComponent<Tutorial>();
		}
		IntroduceBugs();
	}
	
	// A bar type never seen before is shown in NewBugGUI first, one at a time, then the game opens.
	void IntroduceBugs() {
		foreach (LevelData.BugTypes type in LevelData.Instance.bugs) {
			if ((DataManager.Instance.bugsIntroduced & (1 << (int)type)) == 0) {
				DataManager.Instance.bugsIntroduced |= 1 << (int)type;
				DataManager.Instance.SaveData(true);
				GUIManager.Instance.SwitchView(typeof(NewBugGUI), true);
				NewBugGUI gui = (NewBugGUI)GUIManager.Instance.currentView;
				gui.Init(type);
				gui.OnClose(IntroduceBugs);
				return;
			}
		}
		GUIManager.Instance.SwitchView(typeof(InGameGUI), true);
	}
	
	public void Explode() {
		runningSim = true;
		Time.timeScale = 1;
		placedBugs.Clear();
		foreach (Bug bug in (Bug[])FindObjectsOfType(typeof(Bug))) {
			placedBugs.Add(((GameObject)Instantiate(bug.gameObject)).AsPrefab());
			bug.lit = true;
		}
	}
	
	public void ReplaceBugs() {
		foreach (GameObject bug in placedBugs) {
			Instantiate(bug);
		}
	}
	
	// When no creature is left, the unused ones are counted, or the level is finished at once.
	void Update() {
		if (runningSim && FindObjectsOfType(typeof(Bug)).Length == 0) {
			runningSim = false;
			InGameGUI gui = (InGameGUI)FindObjectOfType(typeof(InGameGUI));
			if (!gui.CheckBugsLeft()) {
				GUIManager.Instance.SwitchView(typeof(LevelFinishedGUI), true);
			}
		}
	}
	
	public void BackToMenu(bool levelSelect) {
		foreach (GameObject bug in GameObject.FindGameObjectsWithTag("Bug")) {
			DestroyImmediate(bug);
		}
		Destroy(GameObject.FindGameObjectWithTag("Tutorial"));
		LevelData.Instance.ClearLevel();
		ScorePopUpManager.Instance.DestroyAll();
		paused = runningSim = tutorialMode = false;
		Time.timeScale = 1;
		GUIManager.Instance.SwitchView(levelSelect ? typeof(EpisodeSelectGUI) : typeof(MenuGUI), true);
	}
}
