// Stand-in for the Unity engine, the host: scene objects, their components and transforms.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal static List<GameObject> scene = new List<GameObject>();
		static List<Object> destroying = new List<Object>();
		internal bool destroyed, dying;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static Object Instantiate(Object original) {
			// Only a GameObject can be copied here: a component passed as original throws an
			// invalid cast, whereas Unity copies that component's whole GameObject and returns the
			// copied component.
			return Copy((GameObject)original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.active = original.active;
			Transform t = copy.transform, o = original.transform;
			t.parent = parent;
			t.localPosition = o.localPosition;
			t.localRotation = o.localRotation;
			t.localScale = o.localScale;
			foreach (Component c in original.components) {
				if (!(c is Transform)) {
					Component k = (Component)c.MemberwiseClone();
					k.gameObject = copy;
					copy.components.Add(k);
				}
			}
			foreach (Transform child in o.children) {
				Copy(child.gameObject, t);
			}
			foreach (Component c in copy.components.ToArray()) {
				// Awake runs on every copied component even when the copy is inactive, whereas
				// Unity holds Awake back until the object is first activated.
				MonoBehaviour.Call(c, "Awake");
			}
			return copy;
		}

		// Destroys at the end of the frame.
		public static void Destroy(Object o) {
			if (o != null) {
				o.dying = true;
				destroying.Add(o);
			}
		}

		public static void DestroyImmediate(Object o) {
			if (o == null) {
				return;
			}
			GameObject go = o as GameObject;
			if (go != null) {
				go.transform.parent = null;
				foreach (Transform child in go.transform.children.ToArray()) {
					DestroyImmediate(child.gameObject);
				}
				foreach (Component c in go.components.ToArray()) {
					DestroyImmediate(c);
				}
				scene.Remove(go);
			} else {
				MonoBehaviour.Call((Component)o, "OnDestroy");
				((Component)o).gameObject.components.Remove((Component)o);
			}
			o.destroyed = true;
		}

		internal static void DestroyPending() {
			Object[] list = destroying.ToArray();
			destroying.Clear();
			foreach (Object o in list) {
				DestroyImmediate(o);
			}
		}

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		// The array's element type is the asked type, so it casts to Bug[] and the like.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in scene) {
				if (go.active) {
					found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			Array.Copy(found.ToArray(), result, found.Count);
			return (Object[])result;
		}
	}

	public class GameObject : Object {
		public List<Component> components = new List<Component>();
		public Transform transform;
		public int layer;
		public string tag = "Untagged";
		public bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		// Takes the object and its children out of the scene: a template that only Instantiate copies.
		public GameObject AsPrefab() {
			foreach (Transform t in GetComponentsInChildren<Transform>()) {
				scene.Remove(t.gameObject);
			}
			return this;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour.Call(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return (T)components.Find(c => c is T && !c.destroyed);
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				// Components under inactive children are included too, while Unity's
				// GetComponentsInChildren without arguments skips inactive objects.
				if (c is T) {
					found.Add((T)c);
				}
			}
			foreach (Transform child in transform.children) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		// Calls the method of that name, private too, on each component that has it.
		public void SendMessage(string method, object value = null) {
			foreach (Component c in components.ToArray()) {
				// A message that no component handles passes silently here, whereas Unity by
				// default logs an error when SendMessage finds no receiver.
				MonoBehaviour.Call(c, method, value);
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// A tag that is not defined just yields an empty array here, whereas Unity throws for
			// it.
			return scene.FindAll(go => go.active && go.tag == tag).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return scene.Find(go => go.active && go.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public bool enabled = true;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	// Setting the parent keeps the world position and rotation, as in Unity.
	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		public List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position), scale = lossyScale;
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}
	}
}
