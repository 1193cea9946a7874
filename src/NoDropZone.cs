using UnityEngine;

// A collider where nothing may be dropped.
public class NoDropZone : MonoBehaviour {
}
