using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Joins the game as the start does: loads Main, feeds the mouse, runs frames.
public class GameTest {
	public GameTest() {
		Player.Boot(null);
	}

	protected static string Run(params string[] commands) {
		return string.Concat(commands.Select(Player.Run));
	}

	protected static void Wait(float seconds) {
		Player.Run("wait " + seconds);
	}

	// The screen's line of the front-most visible sprite of that image, or of that text; null if none.
	protected static string Shown(string image) {
		return Player.Run("screen").Split('\n').FirstOrDefault(l => l.StartsWith("sprite " + image + " ") || l.StartsWith("text \"" + image + "\""));
	}

	protected static Vector2 Centre(string image) {
		string[] xy = Shown(image).Split(" centre ")[1].Split(' ')[0].Split(',');
		return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
	}

	protected static void Tap(string image) {
		Vector2 c = Centre(image);
		Run("tap " + c.x + " " + c.y);
	}

	// Menu, play, the first level, through the intros of its new bug types.
	protected static void StartFirstLevel() {
		Tap("playbutton.png");
		Wait(0.1f);
		Run("tap 452 384");
		for (int i = 0; i < 2; i++) {
			Wait(3.5f);
			Tap("button_yellow.png");
		}
		Wait(0.5f);
	}

	// A drag from a bar slot (0 or 1 of the first level) through the given screen points.
	protected static void DragFromSlot(int slot, params string[] points) {
		Run("down 43 " + (713 - 90 * slot));
		Run(points.Select(p => "move " + p).ToArray());
		Run("up");
	}

	protected static Bug[] Bugs() {
		return (Bug[])Object.FindObjectsOfType(typeof(Bug));
	}
}
