using UnityEngine;

// Moves the main camera over the level (x 0 to 20, y 0 to 10): edge scrolling while a creature is
// dragged, a drag on the level while not locked, and zoom easing. It runs in real time, as the level
// is set up while time is frozen.
public class CameraControl : Singleton<CameraControl> {
	public bool locked;
	public float targetOrthographicSize = 5;
	Vector3 velocity, lastTouch;
	float lastTime;
	
	public void Scroll(int x, int y) {
		velocity = new Vector3(x, y, 0) * 6;
	}
	
	public void Zero() {
		velocity = Vector3.zero;
	}
	
	void Update() {
		float dt = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		Camera cam = GetComponent<Camera>();
		if (!locked && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) {
			transform.position += cam.ScreenToWorldPoint(lastTouch) - cam.ScreenToWorldPoint(Input.mousePosition);
		}
		lastTouch = Input.mousePosition;
		transform.position += velocity * dt;
		velocity = velocity * 0.8f;
		cam.orthographicSize += (targetOrthographicSize - cam.orthographicSize) * Mathf.Min(1, dt * 5);
		float halfWidth = cam.orthographicSize * Screen.width / Screen.height;
		transform.position = new Vector3(Mathf.Clamp(transform.position.x, halfWidth, 20 - halfWidth), Mathf.Clamp(transform.position.y, cam.orthographicSize, 10 - cam.orthographicSize), -10);
	}
}
