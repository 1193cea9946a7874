/*
 * Spawn reuses the first inactive blast, or makes a new one when all are active, then moves it to
 * the position. ResetAllPools deactivates every blast.
 */
using System.Collections.Generic;
using UnityEngine;

// The blasts' effects, used again once put back.
public class ObjectPoolManager : Singleton<ObjectPoolManager> {
	List<GameObject> blasts = new List<GameObject>();
	
	public GameObject Spawn(Vector3 position) {
		GameObject blast = blasts.Find(b => !b.active);
		if (blast == null) {
			blast = new GameObject("Blast");
			blasts.Add(blast);
		}
		blast.SetActiveRecursively(true);
		blast.transform.position = position;
		return blast;
	}
	
	public void ResetAllPools() {
		foreach (GameObject blast in blasts) {
			blast.SetActiveRecursively(false);
		}
	}
}
