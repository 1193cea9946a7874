/*
 * Adds a full-screen dark layer and four buttons in a row, each with its icon. Every added sprite
 * is kept so that PreDestroy can remove them when the overlay goes. Resume and restart take the
 * overlay off; exit and shop replace the whole view.
 */
using System.Collections.Generic;
using UnityEngine;

// The overlay of InGameGUI's pause: resume, restart, exit to the menu, and the shop.
public class PauseGameGUI : GUIComponent {
	List<GUISprite> sprites = new List<GUISprite>();
	
	void Start() {
		UITextureInfo info = GUIManager.Instance.GetTextureInfo("transparent_black.png");
		// One pixel, one in from the frame's corner, is stretched over the screen at depth 8,
		// behind the buttons at 2 and icons at 1.
		sprites.Add(GUIManager.Instance.spriteUIs[info.uiIndex].addSprite(new Rect(0, 0, Screen.width, Screen.height), new UVRect((int)info.frame.x + 1, (int)info.frame.y + 1, 1, 1, GUIManager.Instance.spriteUIs[info.uiIndex].textureSize), 8));
		// Buttons sit at -180, -60, 60 and 180 design pixels from the centre, 120 apart.
		AddButton("icon_play.png", -180, Resume);
		AddButton("icon_restart.png", -60, Reset);
		AddButton("icon_menu.png", 60, ExitGame);
		AddButton("icon_shop.png", 180, ShowShop);
	}
	
	void AddButton(string icon, float x, GUIButtonTouchUpInside action) {
		GUISpriteButton button = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(x, 0), GUIManager.SpriteType.Button, string.Empty);
		button.action = action;
		sprites.Add(button);
		sprites.Add(GUIManager.Instance.AddSprite(icon, GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(x, 0)));
	}
	
	// Time runs again only where the explosion was running.
	void Resume(GUISpriteButton sender) {
		GameManager.Instance.paused = false;
		Time.timeScale = GameManager.Instance.runningSim ? 1 : 0;
		GUIManager.Instance.RemoveComponent(typeof(PauseGameGUI));
	}
	
	void Reset(GUISpriteButton sender) {
		GameManager.Instance.paused = false;
		InGameGUI gui = (InGameGUI)FindObjectOfType(typeof(InGameGUI));
		// The reset itself is left to the InGameGUI found in the scene.
		gui.Reset(sender);
		GUIManager.Instance.RemoveComponent(typeof(PauseGameGUI));
	}
	
	void ExitGame(GUISpriteButton sender) {
		GameManager.Instance.BackToMenu(false);
	}
	
	void ShowShop(GUISpriteButton sender) {
		// The shop replaces every view, this overlay included.
		GUIManager.Instance.SwitchView(typeof(NewBugGUI), true);
		NewBugGUI gui = (GUIManager.Instance.currentView as NewBugGUI);
		gui.Init(LevelData.BugTypes.Nuclear, true);
	}
	
	public override void PreDestroy() {
		foreach (GUISprite sprite in sprites) {
			GUIManager.Instance.RemoveElement(sprite);
		}
	}
}
