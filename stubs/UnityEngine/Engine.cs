// Stand-in for the Unity engine, the host: the orthographic camera, physics over boxes, layers,
// PlayerPrefs, Resources and audio that notes what it played. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class Camera : Component {
		public float orthographicSize = 5;

		// The enabled camera tagged MainCamera.
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) {
						return c;
					}
				}
				return null;
			}
		}

		float PixelsPerUnit { get { return Screen.height * 0.5f / orthographicSize; } }

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width * 0.5f, (p.y - c.y) * PixelsPerUnit + Screen.height * 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width * 0.5f) / PixelsPerUnit, c.y + (p.y - Screen.height * 0.5f) / PixelsPerUnit, c.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p) {
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	// Every collider is an axis-aligned box: size scaled by the object, about its position.
	public class Collider : Component {
		public Vector3 size = Vector3.one;

		internal Vector3 Min { get { return transform.position - Half; } }
		internal Vector3 Max { get { return transform.position + Half; } }
		Vector3 Half { get { Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
	}

	public class BoxCollider : Collider {
	}

	public class MeshCollider : Collider {
	}

	public static class Physics {
		static List<Collider> Colliders(int layerMask) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) {
					found.Add(c);
				}
			}
			return found;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask) {
			foreach (Collider c in Colliders(layerMask)) {
				Vector3 min = c.Min, max = c.Max;
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if ((position - nearest).magnitude <= radius) {
					return true;
				}
			}
			return false;
		}

		// The cameras look along +z, so a ray hits the nearest box in front of it that holds its x and y.
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (Collider c in Colliders(~(1 << 2))) {
				Vector3 min = c.Min, max = c.Max;
				if (ray.origin.x >= min.x && ray.origin.x <= max.x && ray.origin.y >= min.y && ray.origin.y <= max.y && max.z >= ray.origin.z && min.z < nearest) {
					nearest = min.z;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	public struct LayerMask {
		public static int NameToLayer(string layerName) {
			return layerName == "CurrentSelection" ? 14 : layerName == "TouchTrigger" ? 16 : layerName == "GUILayer" ? 22 : 0;
		}
	}

	// Kept in the file that Open names, written by Save; without one, in memory.
	public static class PlayerPrefs {
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		public static void Open(string file) {
			path = file;
			values.Clear();
			if (file != null && File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					string[] pair = line.Split('\t');
					values[pair[0]] = pair[1];
				}
			}
		}

		public static void Save() {
			if (path != null) {
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, string> pair in values) {
					lines.Add(pair.Key + "\t" + pair.Value);
				}
				File.WriteAllLines(path, lines);
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(values[key]) : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static string GetString(string key) { return HasKey(key) ? values[key] : ""; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public class TextAsset : Object {
		public string text;
	}

	// The files of the game's Resources folder, copied beside the program.
	public static class Resources {
		public static Object Load(string path) {
			string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText(files[0]) };
		}
	}

	public class Material : Object {
	}

	public class Renderer : Component {
		public Material material;
	}

	// A name only: a blank placeholder sound.
	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool mute, loop, isPlaying;
		public List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip sound, float volume = 1) {
			played.Add(sound);
		}

		public void Play() {
			isPlaying = true;
			played.Add(clip);
		}

		public void Stop() {
			isPlaying = false;
		}
	}
}
