// Stand-in for iTween, the outside tweening script: scale, move and rotate tweens with the keys the
// game uses. A tween runs as a component of the object it moves; a new one of the same kind replaces it.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutExpo, easeInOutExpo, easeOutElastic }
	public enum LoopType { none, loop }

	string kind;
	Hashtable args;
	Vector3 from, to;
	float time = 1, delay, elapsed, lastRealTime, amplitude = 1;
	EaseType ease = EaseType.easeOutExpo;

	public static Hashtable Hash(params object[] pairs) {
		Hashtable table = new Hashtable();
		for (int i = 0; i < pairs.Length; i += 2) {
			table[pairs[i]] = pairs[i + 1];
		}
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, "scale", args, target.transform.localScale, (Vector3)args["scale"]);
	}

	public static void ScaleFrom(GameObject target, Hashtable args) {
		Vector3 scale = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
		Launch(target, "scale", args, (Vector3)args["scale"], scale);
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Vector3 p = target.transform.position;
		Launch(target, "move", args, p, new Vector3((float)args["x"], p.y, p.z));
	}

	// Turns about z the shortest way to the given Euler angle.
	public static void RotateTo(GameObject target, Hashtable args) {
		float z = target.transform.eulerAngles.z;
		float turn = ((((Vector3)args["rotation"]).z - z) % 360 + 540) % 360 - 180;
		Launch(target, "rotate", args, new Vector3(0, 0, z), new Vector3(0, 0, z + turn));
	}

	// Turns about z by the given number of whole turns.
	public static void RotateBy(GameObject target, Hashtable args) {
		float z = target.transform.eulerAngles.z;
		Launch(target, "rotate", args, new Vector3(0, 0, z), new Vector3(0, 0, z + 360 * (float)args["z"]));
	}

	// A tween asked again with the same keys and values leaves the running one be.
	static void Launch(GameObject target, string kind, Hashtable args, Vector3 from, Vector3 to) {
		foreach (Component c in target.components.ToArray()) {
			iTween running = c as iTween;
			if (running != null && running.kind == kind) {
				if (Same(running.args, args)) {
					return;
				}
				DestroyImmediate(running);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.lastRealTime = Time.realtimeSinceStartup;
		if (args.Contains("time")) {
			tween.time = (float)args["time"];
		}
		if (args.Contains("delay")) {
			tween.delay = (float)args["delay"];
		}
		if (args.Contains("easetype")) {
			tween.ease = (EaseType)args["easetype"];
		}
		if (args.Contains("elasticamplitude")) {
			tween.amplitude = (float)args["elasticamplitude"];
		}
	}

	static bool Same(Hashtable a, Hashtable b) {
		foreach (DictionaryEntry pair in a) {
			if (!Equals(pair.Value, b[pair.Key])) {
				return false;
			}
		}
		return a.Count == b.Count;
	}

	// Under ignoretimescale the tween counts real time, so it runs while the game's time is frozen.
	void Update() {
		elapsed += args.Contains("ignoretimescale") && (bool)args["ignoretimescale"] ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
		lastRealTime = Time.realtimeSinceStartup;
		if (elapsed < delay) {
			return;
		}
		float t = Mathf.Min((elapsed - delay) / time, 1);
		Vector3 value = from + (to - from) * Ease(t);
		if (kind == "scale") {
			transform.localScale = value;
		} else if (kind == "move") {
			transform.position = value;
		} else {
			transform.rotation = Quaternion.Euler(0, 0, value.z);
		}
		if (args.Contains("sprite")) {
			((GUISprite)args["sprite"]).transform();
		}
		Send("onupdate");
		if (t < 1) {
			return;
		}
		if (args.Contains("looptype")) {
			elapsed = delay;
			return;
		}
		Destroy(this);
		Send("oncomplete");
	}

	// The callback goes by SendMessage to its target, by default the tweened object.
	void Send(string key) {
		if (args.Contains(key)) {
			GameObject target = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
			target.SendMessage((string)args[key]);
		}
	}

	float Ease(float t) {
		if (t >= 1 || ease == EaseType.linear) {
			return t;
		}
		if (ease == EaseType.easeInOutExpo) {
			return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) * 0.5f : 1 - Mathf.Pow(2, 10 - 20 * t) * 0.5f;
		}
		if (ease == EaseType.easeOutElastic) {
			// Overshoots and settles; the amplitude sets how far it swings past the end.
			return 1 - Mathf.Pow(2, -10 * t) * (Mathf.Cos(t * 20.9f) - amplitude * Mathf.Sin(t * 20.9f));
		}
		return 1 - Mathf.Pow(2, -10 * t);
	}
}
