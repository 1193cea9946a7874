using UnityEngine;

public class Mathfx {
	// 1 where the target lies to the right of forward about up, -1 to the left, 0 straight ahead.
	public static float AngleDir(Vector3 forward, Vector3 target, Vector3 up) {
		float dir = Vector3.Dot(Vector3.Cross(forward, target), up);
		return dir > 0 ? 1 : dir < 0 ? -1 : 0;
	}
}
