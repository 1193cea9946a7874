// The start: it does the Unity player's part. It registers the scene "Main" (one object with the
// GameManager), loads it and runs frames of 1/30 s, one for each mouse command read from standard input.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Player {
	const float Frame = 1 / 30f;

	static void Main() {
		Boot(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "touchgame", "prefs.txt"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.Write(Run(line));
		}
		PlayerPrefs.Save();
	}

	// The PlayerPrefs are kept in the file, or in memory without one.
	public static void Boot(string prefsFile) {
		Screen.width = 1024;
		Screen.height = 768;
		PlayerPrefs.Open(prefsFile);
		Input.SetMouse(Vector3.zero, false);
		Application.scenes["Main"] = () => new GameObject("GameManager").AddComponent<GameManager>();
		Application.LoadLevel("Main");
		// The game's start shows the menu, whose own Start runs on the frame after.
		Application.RunFrame(Frame);
		Application.RunFrame(Frame);
	}

	// Runs one command; what it prints comes back.
	public static string Run(string line) {
		string[] f = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (f.Length == 0) {
			return "";
		}
		switch (f[0]) {
			case "down":
			case "move":
				Input.SetMouse(new Vector3(float.Parse(f[1]), float.Parse(f[2])), true);
				Application.RunFrame(Frame);
				return "";
			case "up":
				Input.SetMouse(Input.mousePosition, false);
				Application.RunFrame(Frame);
				return "";
			case "tap":
				Run("down " + f[1] + " " + f[2]);
				return Run("up");
			case "wait":
				for (int i = 0; i < Math.Round(float.Parse(f[1]) / Frame); i++) {
					Application.RunFrame(Frame);
				}
				return "";
			case "screen":
				return Shown();
			case "objects":
				return Objects();
		}
		return "unknown command: " + line + "\n";
	}

	// Each visible sprite, front to back, then each text, with rectangles in screen pixels from the
	// bottom-left.
	static string Shown() {
		StringBuilder shown = new StringBuilder();
		var sprites = GUIManager.Instance.spriteUIs.SelectMany(ui => ui.sprites).Select((sprite, order) => (sprite, order))
			.Where(s => !s.sprite.hidden && s.sprite.color.a > 0 && s.sprite.screenRect.width >= 1 && s.sprite.screenRect.height >= 1)
			.OrderBy(s => s.sprite.clientTransform.position.z).ThenByDescending(s => s.order);
		foreach (var (sprite, order) in sprites) {
			string image = sprite.name != "" ? sprite.name : "frame " + sprite.uvFrame.frame.x + "," + sprite.uvFrame.frame.y;
			shown.AppendLine("sprite " + image + Place(sprite.screenRect) + (sprite.color.a < 1 ? " dimmed" : ""));
		}
		foreach (TextField text in TextManager.Instance.texts.Where(t => t.sprites.Count > 0)) {
			float left = text.sprites.Min(s => s.screenRect.x), bottom = text.sprites.Min(s => s.screenRect.y);
			Rect bounds = new Rect(left, bottom, text.sprites.Max(s => s.screenRect.x + s.screenRect.width) - left, text.sprites.Max(s => s.screenRect.y + s.screenRect.height) - bottom);
			shown.AppendLine("text \"" + text.text.Replace("\n", "\\n") + "\"" + Place(bounds));
		}
		return shown.ToString();
	}

	static string Place(Rect r) {
		return " centre " + Math.Round(r.x + r.width / 2) + "," + Math.Round(r.y + r.height / 2) + " size " + Math.Round(r.width) + "x" + Math.Round(r.height);
	}

	// Each active scene object with a collider.
	static string Objects() {
		StringBuilder shown = new StringBuilder();
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider))) {
			Vector3 screen = Camera.main.WorldToScreenPoint(c.transform.position);
			shown.AppendLine(c.name + " tag " + c.tag + " world " + c.transform.position + " screen " + Math.Round(screen.x) + "," + Math.Round(screen.y));
		}
		return shown.ToString();
	}
}
