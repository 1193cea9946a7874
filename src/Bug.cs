using UnityEngine;

// A creature. Once its fuse is lit it counts its timer down in game time and explodes: the blocks
// within its blast go, their points added to the score.
public class Bug : MonoBehaviour {
	public LevelData.BugTypes bugType;
	public float blastRadius = 2.5f;
	public bool lit;
	float timer = 3;
	
	public float GetTimer() {
		return timer;
	}
	
	public void SetTimer(float time) {
		timer = time;
	}
	
	void Update() {
		if (!lit) {
			return;
		}
		timer -= Time.deltaTime;
		if (timer > 0) {
			return;
		}
		ObjectPoolManager.Instance.Spawn(transform.position);
		foreach (PhysicsBlock block in (PhysicsBlock[])FindObjectsOfType(typeof(PhysicsBlock))) {
			if ((block.transform.position - transform.position).magnitude <= blastRadius) {
				DataManager.Instance.currentScore += block.points;
				Vector3 pos = Camera.main.WorldToScreenPoint(block.transform.position);
				ScorePopUpManager.Instance.CreatePopUp(block.points.ToString(), false, new Vector3(pos.x, pos.y - Screen.height, 0), 60 * GUIManager.resRatio);
				DestroyImmediate(block.gameObject);
			}
		}
		// A nuclear creature is used up when its blast goes off.
		if (bugType == LevelData.BugTypes.Nuclear) {
			PlayerPrefs.SetInt("NuclearBugs", PlayerPrefs.GetInt("NuclearBugs") - 1);
			PlayerPrefs.Save();
		}
		Destroy(gameObject);
	}
}
