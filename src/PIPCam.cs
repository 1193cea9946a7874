/*
 * Adds its camera switched off in Awake and enables it only between SetTarget and Deactivate,
 * while Update keeps it at the target's x and y, 10 units lower in z. The two icon flags are only
 * stored here, and Deactivate clears them both.
 */
using UnityEngine;

// A second camera that follows the dragged creature, with its no-entry and put-back icons.
public class PIPCam : Singleton<PIPCam> {
	public Transform target;
	public bool noEntryShown, returnBugShown;
	
	void Awake() {
		gameObject.AddComponent<Camera>().enabled = false;
	}
	
	public void SetTarget(Transform bug) {
		target = bug;
		GetComponent<Camera>().enabled = true;
	}
	
	public void Deactivate() {
		target = null;
		GetComponent<Camera>().enabled = false;
		noEntryShown = returnBugShown = false;
	}
	
	public void HideNoEntry(bool hide) {
		noEntryShown = !hide;
	}
	
	public void HideReturnBug(bool hide) {
		returnBugShown = !hide;
	}
	
	void Update() {
		if (target != null) {
			transform.position = target.position - new Vector3(0, 0, 10);
		}
	}
}
