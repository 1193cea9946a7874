using UnityEngine;

// A service's Instance: the one in the scene, or else a new object that holds it.
public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
	static T instance;
	
	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
			}
			if (instance == null) {
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
