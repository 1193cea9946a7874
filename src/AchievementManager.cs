/*
 * Keeps unlocked achievement ids in one saved string, each id ended by a semicolon. Also keeps a
 * count of retried attempts, held in memory only.
 */
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager> {
	public int levelFailCount;
	
	// Unlocks once, and is saved.
	public void Achievement(string id) {
		string unlocked = PlayerPrefs.GetString("achievements");
		// The id is matched together with its semicolon, so a second unlock of the same id adds
		// nothing.
		if (!unlocked.Contains(id + ";")) {
			PlayerPrefs.SetString("achievements", unlocked + id + ";");
			PlayerPrefs.Save();
			Debug.Log("Achievement unlocked: " + id);
		}
	}
	
	public void ClearAchievements() {
		PlayerPrefs.DeleteKey("achievements");
		PlayerPrefs.Save();
	}
	
	// Counts a retried attempt.
	public void ResetLevel(int bugsOut) {
		levelFailCount++;
	}
	
	public void ResetLevelFailCount() {
		levelFailCount = 0;
	}
}
