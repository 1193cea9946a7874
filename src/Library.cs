/*
 * Awake makes the templates: a logo, a timer with its sprite and renderer, and one Bug template
 * per creature type, each tagged Bug with a collider.
 */
using System;
using UnityEngine;

// The templates that the game copies, with blank placeholder art.
public class Library : Singleton<Library> {
	public GameObject logo, timer;
	public Material timerMaterial = new Material();
	// Indexed by LevelData.BugTypes.
	public GameObject[] bugs = new GameObject[10];
	
	void Awake() {
		logo = new GameObject("Logo").AsPrefab();
		timer = new GameObject("Timer");
		timer.AddComponent<TimerSprite>();
		timer.AddComponent<Renderer>();
		timer.AsPrefab();
		foreach (LevelData.BugTypes type in Enum.GetValues(typeof(LevelData.BugTypes))) {
			GameObject bug = new GameObject(type.ToString());
			bug.tag = "Bug";
			bug.AddComponent<BoxCollider>();
			bug.AddComponent<Bug>().bugType = type;
			bugs[(int)type] = bug.AsPrefab();
		}
		// The nuclear template's blast reaches 6 instead of the default 2.5.
		bugs[(int)LevelData.BugTypes.Nuclear].GetComponent<Bug>().blastRadius = 6;
	}
}
