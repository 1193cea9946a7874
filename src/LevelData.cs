/*
 * Awake reads the level file once, grouping each line's fields under the latest level header.
 * LoadLevel turns one level's lines into the bar's slots and tutorial steps, then builds its
 * pieces. ReloadLevel rebuilds the pieces of the level that LoadLevel last set, and ClearLevel
 * takes them away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The levels of Resources/levels.txt: the current one's bar slots, tutorial steps and pieces.
public class LevelData : Singleton<LevelData> {
	/// <summary>
	/// The values serve as bit positions in bugsIntroduced and as indexes into Library.bugs.
	/// </summary>
	public enum BugTypes { Ladybug, Spiky, Snail, Caterpillar, Bee, Walker, WalkerRight, Wasp, Nuclear = 9 }
	
	public string currentLevelName;
	public BugTypes[] bugs = new BugTypes[0];
	public int[] bugCounts;
	public float[] bugTimers;
	public List<string> tutorialSteps = new List<string>();
	public List<string> levelNames = new List<string>();
	List<List<string[]>> levels = new List<List<string[]>>();
	int currentLevel;
	
	void Awake() {
		foreach (string line in ((TextAsset)Resources.Load("levels")).text.Split('\n')) {
			string[] f = line.Trim().Split(' ');
			if (f[0] == "level") {
				// The name is the trimmed line after its first six characters, "level ".
				levelNames.Add(line.Trim().Substring(6));
				levels.Add(new List<string[]>());
			} else if (f[0] != "" && f[0] != "#") {
				// Every other non-blank line that is not a "#" line joins the latest level, so the
				// file must open with a level header.
				levels[levels.Count - 1].Add(f);
			}
		}
	}
	
	public void LoadLevel(int level) {
		currentLevel = level;
		currentLevelName = levelNames[level];
		List<BugTypes> types = new List<BugTypes>();
		List<int> counts = new List<int>();
		List<float> timers = new List<float>();
		tutorialSteps.Clear();
		foreach (string[] f in levels[level]) {
			if (f[0] == "slot") {
				// A slot line is slot, type name, count and timer; the name must match a BugTypes
				// member exactly.
				types.Add((BugTypes)Enum.Parse(typeof(BugTypes), f[1]));
				counts.Add(int.Parse(f[2]));
				timers.Add(float.Parse(f[3]));
			} else if (f[0] == "tutorial") {
				tutorialSteps.Add(string.Join(" ", f, 1, f.Length - 1));
			}
		}
		bugs = types.ToArray();
		bugCounts = counts.ToArray();
		bugTimers = timers.ToArray();
		ReloadLevel();
	}
	
	// Builds the level's blocks and no-drop zones anew.
	public void ReloadLevel() {
		ClearLevel();
		foreach (string[] f in levels[currentLevel]) {
			// A block line gives x, y and points; a nodrop line gives x, y, width and height.
			if (f[0] == "block" || f[0] == "nodrop") {
				GameObject piece = new GameObject(f[0]);
				piece.transform.position = new Vector3(float.Parse(f[1]), float.Parse(f[2]), 0);
				if (f[0] == "block") {
					piece.AddComponent<MeshCollider>();
					piece.AddComponent<PhysicsBlock>().points = int.Parse(f[3]);
				} else {
					piece.AddComponent<BoxCollider>().size = new Vector3(float.Parse(f[3]), float.Parse(f[4]), 1);
					piece.AddComponent<NoDropZone>();
				}
			}
		}
	}
	
	public void ClearLevel() {
		// DestroyImmediate removes pieces at once, so a rebuild in the same frame does not find
		// the old ones.
		foreach (PhysicsBlock block in (PhysicsBlock[])FindObjectsOfType(typeof(PhysicsBlock))) {
			DestroyImmediate(block.gameObject);
		}
		foreach (NoDropZone zone in (NoDropZone[])FindObjectsOfType(typeof(NoDropZone))) {
			DestroyImmediate(zone.gameObject);
		}
	}
}
