/*
 * At start, builds a centred window with a title, the score from DataManager, and a yellow button
 * topped by a play icon.
 */
using UnityEngine;

// The level's end: its score, and on to level select.
public class LevelFinishedGUI : GUIComponent {
	void Start() {
		GUIManager.Instance.AddSprite("generic_window.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 200);
		TextManager.Instance.AddAlignedText(0, "Level Complete", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(0, -80), 2, 0.8f);
		TextManager.Instance.AddAlignedText(1, "Score " + DataManager.Instance.currentScore, GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(0, 0), 2);
		// Depth -1 puts the button in front of the window at 200, and the icon at -2 in front of
		// the button. A touch on the icon still reaches the button, as plain sprites are never
		// picked.
		GUISpriteButton button = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(0, 115), GUIManager.SpriteType.Button, string.Empty);
		button.action = LevelSelect;
		GUIManager.Instance.AddSprite("icon_play.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(0, 115));
	}
	
	void LevelSelect(GUISpriteButton sender) {
		GameManager.Instance.BackToMenu(true);
	}
}
