using UnityEngine;

// A block of the level, worth its points when a blast takes it.
public class PhysicsBlock : MonoBehaviour {
	public int points;
}
