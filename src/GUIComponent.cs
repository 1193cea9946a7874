using UnityEngine;

// The base of every view and overlay that GUIManager adds.
public class GUIComponent : MonoBehaviour {
	public virtual void PreDestroy() {
	}
}
