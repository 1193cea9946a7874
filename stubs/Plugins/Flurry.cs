// Stand-in for the Flurry analytics plug-in: prints each event.
using UnityEngine;

public static class Flurry {
	public static void logEvent(string eventName) {
		Debug.Log("Flurry: " + eventName);
	}
}
