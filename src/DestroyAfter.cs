using UnityEngine;

// Destroys its object after real seconds, which run while the game's time is frozen.
public class DestroyAfter : MonoBehaviour {
	float end;
	
	public void Init(float seconds) {
		end = Time.realtimeSinceStartup + seconds;
	}
	
	void Update() {
		if (Time.realtimeSinceStartup >= end) {
			Destroy(gameObject);
		}
	}
}
