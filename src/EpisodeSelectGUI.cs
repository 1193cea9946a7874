/*
 * At start, lays out one centred row of level buttons, each with its number text on top.
 */
using UnityEngine;

// One button per level; a tap starts it.
public class EpisodeSelectGUI : GUIComponent {
	void Start() {
		int count = LevelData.Instance.levelNames.Count;
		for (int i = 0; i < count; i++) {
			// Copied on each pass, so each button's action keeps its own level.
			int level = i;
			// Buttons sit 120 design pixels apart about the centre: with 3 levels the offsets are
			// -120, 0 and 120.
			Vector2 offset = new Vector2((i - (count - 1) * 0.5f) * 120, 0);
			GUISpriteButton button = (GUISpriteButton)GUIManager.Instance.AddSprite("button_blue_on.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, offset, GUIManager.SpriteType.Button, string.Empty);
			button.action = sender => GameManager.Instance.StartLevel(level);
			TextManager.Instance.AddAlignedText(0, (i + 1).ToString(), GUIManager.HAlign.Center, GUIManager.VAlign.Middle, offset, 1);
		}
	}
}
