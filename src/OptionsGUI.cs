/*
 * Builds the options screen over a dimmed background: a row of wood tiles, a title and a
 * horizontal row of buttons for music, sound effects, clearing data, credits and returning to the
 * menu. The toggle handlers flip the stored setting, tell the matching player to refresh and save
 * at once. Clear data and credits open a GenericWindowGUI whose callback switches back to a new
 * OptionsGUI, which rebuilds this screen from the start.
 */
using UnityEngine;

public class OptionsGUI : GUIComponent {
	
	private GUISpriteButton playButton;
	private GUISprite blackout;
	private TextField title;
	
	private GUISpriteToggleButton musicButton;
	private GUISprite musicIcon;
	private GUISpriteToggleButton sfxButton;
	private GUISprite sfxIcon;
	
	private GUISpriteButton exitButton;
	private GUISprite exitIcon;
	private GUISprite playIcon;
	/// <summary>
	/// Buttons sit buttonSpacing apart, starting at buttonXStart from the centre; with these values
	/// they land at -300, -183, -66 and 51, and the play button skips one slot to land at 285.
	/// </summary>
	private int buttonSpacing = 117;
	private int buttonXStart = -300;
	
	private GUISprite[] bgWood;
	
	private GUISpriteButton restartButton;
	private GUISprite restartIcon;
	
	private GUISpriteButton shopButton;
	private GUISprite shopIcon;
	
	private GUISpriteButton clearButton;
	private GUISpriteButton creditsButton;
	private GUISprite creditsIcon;
	private GUISprite clearIcon;
	
	public OptionsGUI() {
	}
	
	private void Start() {
		UITextureInfo info = GUIManager.Instance.GetTextureInfo("transparent_black.png");
		// A single 1x1 texel of the transparent black texture is stretched over the whole screen
		// at depth 3 to dim what lies behind.
		blackout = GUIManager.Instance.spriteUIs[info.uiIndex].addSprite(new Rect(0,0, Screen.width, Screen.height),
			new UVRect((int) info.frame.x + 1, (int)info.frame.y + 1, 1,1, GUIManager.Instance.spriteUIs[info.uiIndex].textureSize), 3);
		
		// Enough 256-pixel tiles to cover the wider of the screen and the design width, plus one.
		// For example, a width of 1024 gives ceil(4) + 1 = 5 tiles, at x 0, 256, 512, 768 and
		// 1024.
		int numSprites = Mathf.CeilToInt( Mathf.Max(Screen.width, GUIManager.Instance.designResolution.x) / 256.0f ) + 1;
		bgWood = new GUISprite[numSprites];
		for (int i = 0; i < numSprites; i++) {
			bgWood[i] = GUIManager.Instance.AddSprite("paused_bg.png", GUIManager.HAlign.Left, GUIManager.VAlign.Middle, 2, new Vector2(256 * i, 0));
		}
		title = TextManager.Instance.AddAlignedText(0, "Game Options", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(0, -110), -20, 0.9f, 1, 1);
		
		int currX = buttonXStart;
		musicButton = (GUISpriteToggleButton)GUIManager.Instance.AddSprite("button_blue_off.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(currX, 0), GUIManager.SpriteType.ToggleButton, "button_blue_on.png");
		musicButton.action = new GUIToggleButtonChanged(ToggleMusic);
		// Each toggle starts from its saved setting, which keeps the button and DataManager in
		// step.
		musicButton.selected = DataManager.Instance.music;
		
		musicIcon = GUIManager.Instance.AddSprite("icon_music.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(currX - 1,-3));
		
		currX += buttonSpacing;
		sfxButton = (GUISpriteToggleButton)GUIManager.Instance.AddSprite("button_blue_off.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(currX,0), GUIManager.SpriteType.ToggleButton, "button_blue_on.png");
		sfxButton.action = new GUIToggleButtonChanged(ToggleSFX);
		sfxButton.selected = DataManager.Instance.sfx;
		
		sfxIcon = GUIManager.Instance.AddSprite("icon_sfx.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(currX,-1));
		
		currX += buttonSpacing;
		clearButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_blue_on.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(currX, 0), GUIManager.SpriteType.Button, string.Empty);
		clearButton.action = new GUIButtonTouchUpInside(ClearData);
		
		clearIcon = GUIManager.Instance.AddSprite("icon_cleardata.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(currX - 1,-3));
		
		currX += buttonSpacing;
		creditsButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_blue_on.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(currX, 0), GUIManager.SpriteType.Button, string.Empty);
		creditsButton.action = new GUIButtonTouchUpInside(Credits);
		
		creditsIcon = GUIManager.Instance.AddSprite("icon_credits.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(currX,-1));
		
		// Skips one slot so the play button stands apart at the right end of the row.
		currX += (buttonSpacing * 2);
		
		playButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(currX, 0), GUIManager.SpriteType.Button, string.Empty);
		playButton.action = new GUIButtonTouchUpInside(Play);
		
		playIcon = GUIManager.Instance.AddSprite("icon_play.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(currX + 4,-1));
	}
	
	private void Credits(GUISpriteButton sender) {
		GUIManager.Instance.SwitchView(typeof(GenericWindowGUI), true);
		GenericWindowGUI gui = (GUIManager.Instance.currentView as GenericWindowGUI);
		gui.Init("Created by Northwind Studio\n     & Copperleaf", BackToOptions, false, false);
	}
	
	/// <summary>
	/// Switching to OptionsGUI creates a new instance, so Start rebuilds every sprite and reads the
	/// settings again.
	/// </summary>
	private void BackToOptions(bool result) {
		GUIManager.Instance.SwitchView(typeof(OptionsGUI), true);
	}
	
	private void ClearData(GUISpriteButton sender) {
		GUIManager.Instance.SwitchView(typeof(GenericWindowGUI), true);
		GenericWindowGUI gui = (GUIManager.Instance.currentView as GenericWindowGUI);
		gui.Init("Clear All Game Data\n   ARE YOU SURE?", ClearDataCallback, true, false);
	}
	
	/// <summary>
	/// Only a true result wipes saved data and achievements; in either case the screen is rebuilt,
	/// so the toggles are read again from DataManager.
	/// </summary>
	private void ClearDataCallback(bool result) {
		if (result) {
			Debug.Log("Clearing data!");
			DataManager.Instance.ClearData();
			AchievementManager.Instance.ClearAchievements();
		}
		
		BackToOptions(result);
	}
	
	/// <summary>
	/// Opens NewBugGUI in purchase mode for the Nuclear type; Init must follow the switch because
	/// it builds the whole view.
	/// </summary>
	private void ShowShop(GUISpriteButton sender) {
		GUIManager.Instance.SwitchView(typeof(NewBugGUI), true);
		NewBugGUI gui = (GUIManager.Instance.currentView as NewBugGUI);
		gui.Init(LevelData.BugTypes.Nuclear, true);
	}
	
	/// <summary>
	/// Clears the paused flag, finds the InGameGUI in the scene and resets it, and then removes the
	/// pause view.
	/// </summary>
	private void Reset(GUISpriteButton sender) {
		GameManager.Instance.paused = false;
		InGameGUI gui = (InGameGUI)FindObjectOfType(typeof(InGameGUI));
		gui.Reset(sender);
		GUIManager.Instance.RemoveComponent(typeof(PauseGameGUI));
	}
	
	private void ToggleMusic(GUISpriteToggleButton sender, bool selected) {
		// Flips the stored flag rather than using selected, so it relies on the button and the
		// setting staying in step, which Start ensures by seeding selected from the setting.
		DataManager.Instance.music = !DataManager.Instance.music;
		MusicPlayer.Instance.UpdateStatus();
		// Saves right after each change, so the setting persists even if the screen is left at
		// once.
		DataManager.Instance.SaveData(true);
	}
	
	private void ToggleSFX(GUISpriteToggleButton sender, bool selected) {
		// Works the same way as ToggleMusic, but for the sound-effects setting and SoundManager.
		DataManager.Instance.sfx = !DataManager.Instance.sfx;		
		SoundManager.Instance.UpdateStatus();
		DataManager.Instance.SaveData(true);
	}
	
	private void Play(GUISpriteButton sender) {
		GUIManager.Instance.SwitchView(typeof(MenuGUI), true);
	}
	
	private void ExitGame(GUISpriteButton sender) {
		GameManager.Instance.BackToMenu(false);
		
	}
	
	private void Update() {
	}
}
