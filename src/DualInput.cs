/*
 * Answers touch queries from the mouse. The touch index is never read, so every touch reports the
 * mouse position and left button.
 */
using UnityEngine;

// The touch, read from the mouse.
public class DualInput {
	public static Vector2 GetPosition(int touch) {
		return Input.mousePosition;
	}
	
	public static bool GetInput(int touch) {
		return Input.GetMouseButton(0);
	}
	
	public static bool GetInputDown(int touch) {
		return Input.GetMouseButtonDown(0);
	}
	
	public static bool GetInputUp(int touch) {
		return Input.GetMouseButtonUp(0);
	}
}
