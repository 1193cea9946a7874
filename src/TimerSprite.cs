using UnityEngine;

// A creature's clock; the bar's clocks are passive and don't run.
public class TimerSprite : MonoBehaviour {
	public float startTime;
	public bool passiveTimer;
}
