/*
 * Checks the main menu, the options screen, the credits and clearing data, then the GUI framework
 * rules that every screen relies on. Tests drive the game with taps and timed waits and read the
 * result through Shown and Player.Run("screen"), the GUIManager's current view and the stored
 * PlayerPrefs. Two tests point the game at temporary files, one through an environment variable
 * and one through Player.Boot.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void MenuShowsPlayAndOptionsAndTheBoardButtonOnlyWithUnreadMessages() {
		Assert.NotNull(Shown("playbutton.png"));
		Assert.NotNull(Shown("icon_options.png"));
		Assert.Null(Shown("icon_miniclip.png"));
		// A two-line temporary file acts as the message board; the first 5 s wait lets the game
		// notice it, and tapping the button empties the file.
		string board = Path.GetTempFileName();
		File.WriteAllText(board, "one\ntwo\n");
		Environment.SetEnvironmentVariable("MESSAGE_BOARD", board);
		try {
			Wait(5);
			Tap("icon_miniclip.png");
			Assert.Equal("", File.ReadAllText(board));
			Wait(5);
			Assert.Null(Shown("icon_miniclip.png"));
		} finally {
			// The variable is cleared even when an assertion fails, so later tests start without a
			// board.
			Environment.SetEnvironmentVariable("MESSAGE_BOARD", null);
		}
	}

	[Fact]
	public void OptionsTogglesFlipSaveAndApplyTheSettings() {
		string prefs = Path.GetTempFileName();
		// Booting twice on the same prefs file shows that toggled settings are saved and read
		// back.
		Player.Boot(prefs);
		Tap("icon_options.png");
		Wait(0.1f);
		Assert.Contains("sprite button_blue_on.png centre 212,384", Player.Run("screen"));
		// The toggle at x 212 stops the music and the one at 329 mutes the sound, as the asserts
		// right after show.
		Run("tap 212 384", "tap 329 384");
		Assert.False(MusicPlayer.Instance.audio.isPlaying);
		Assert.True(SoundManager.Instance.audio.mute);
		Player.Boot(prefs);
		Assert.False(DataManager.Instance.music);
		Tap("icon_options.png");
		Wait(0.1f);
		string screen = Player.Run("screen");
		Assert.Contains("sprite button_blue_off.png centre 212,384", screen);
		Assert.Contains("sprite button_blue_off.png centre 329,384", screen);
		Run("tap 212 384");
		Assert.True(MusicPlayer.Instance.audio.isPlaying);
		Tap("icon_play.png");
		Wait(0.1f);
		Assert.NotNull(Shown("playbutton.png"));
	}

	[Fact]
	public void CreditsWindowGrowsInThenItsTextThenItsButtonThatReturnsToOptions() {
		Tap("icon_options.png");
		Wait(0.1f);
		Tap("icon_credits.png");
		Wait(0.2f);
		Assert.NotNull(Shown("generic_window.png"));
		// The text is matched with its line break written as backslash-n, the form the screen
		// listing uses.
		Assert.Null(Shown("Created by Northwind Studio\\n     & Copperleaf"));
		Wait(0.5f);
		Assert.NotNull(Shown("Created by Northwind Studio\\n     & Copperleaf"));
		Assert.Null(Shown("button_yellow.png"));
		Wait(1);
		Tap("button_yellow.png");
		Wait(0.1f);
		Assert.IsType<OptionsGUI>(GUIManager.Instance.currentView);
	}

	[Fact]
	public void ClearDataAsksFirstThenClearsProgressAndAchievementsButNotSettings() {
		DataManager.Instance.bugsIntroduced = 3;
		DataManager.Instance.sfx = false;
		AchievementManager.Instance.Achievement("ACH_MANTIS");
		Tap("icon_options.png");
		Wait(0.1f);
		Tap("icon_cleardata.png");
		// The confirmation needs two seconds to appear; cancelling leaves the progress as it was.
		Wait(2);
		Tap("icon_cancel.png");
		Wait(0.1f);
		Assert.Equal(3, DataManager.Instance.bugsIntroduced);
		Tap("icon_cleardata.png");
		Wait(2);
		Tap("icon_agree.png");
		Wait(0.1f);
		Assert.IsType<OptionsGUI>(GUIManager.Instance.currentView);
		Assert.Equal(0, DataManager.Instance.bugsIntroduced);
		// The sound setting turned off above survives the clear, while progress and achievements
		// are wiped.
		Assert.False(DataManager.Instance.sfx);
		Assert.Equal("", PlayerPrefs.GetString("achievements"));
	}
}

// The rules of the GUI framework that the screens rest on.
public class GUIRuleTests : GameTest {
	/// <summary>
	/// Adds a button centred on the screen, with no second image, and hooks the given action to its
	/// touch.
	/// </summary>
	static GUISpriteButton Button(string image, int depth, Vector2 offset, GUIButtonTouchUpInside action) {
		GUISpriteButton button = (GUISpriteButton)GUIManager.Instance.AddSprite(image, GUIManager.HAlign.Center, GUIManager.VAlign.Middle, depth, offset, GUIManager.SpriteType.Button, "");
		button.action = action;
		return button;
	}

	[Fact]
	public void AlignmentPlacesEdgesAndCentresByDesignOffsets() {
		GUIManager gui = GUIManager.Instance;
		Rect left = gui.AddSprite("button_yellow.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 1, new Vector2(10, 20)).screenRect;
		Rect right = gui.AddSprite("button_yellow.png", GUIManager.HAlign.Right, GUIManager.VAlign.Bottom, 1, new Vector2(-10, -20)).screenRect;
		Rect centre = gui.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(30, 40)).screenRect;
		// Rects are in 1024 by 768 screen pixels with y measured up from the bottom, and the
		// sprite is 96 square. A top-left offset of (10,20) gives y 768-20-96 = 652. A centre
		// offset of (30,40) gives x 494 and y 296, so a positive design y moves the sprite down.
		Assert.Equal(new Rect(10, 768 - 20 - 96, 96, 96), left);
		Assert.Equal(new Rect(1024 - 10 - 96, 20, 96, 96), right);
		Assert.Equal(new Rect(512 + 30 - 48, 384 - 40 - 48, 96, 96), centre);
	}

	[Fact]
	public void OnlyTheFrontMostVisibleButtonTakesATouchAndNoneWhileButtonsAreNotSafe() {
		string fired = "";
		// Both buttons share the screen centre; the one at depth 1 is in front and fires, while
		// the one at depth 2 never does.
		Button("button_yellow.png", 1, new Vector2(0, 0), s => fired += "front");
		GUISpriteButton back = Button("button_blue_on.png", 2, new Vector2(0, 0), s => fired += "back");
		Run("tap 512 384");
		Assert.Equal("front", fired);
		GUIManager.Instance.buttonSafe = false;
		Run("tap 512 384");
		Assert.Equal("front", fired);
		GUIManager.Instance.buttonSafe = true;
		// A press that moves off the button before release fires nothing.
		Run("down 512 384", "move 900 700", "up");
		Assert.Equal("front", fired);
	}

	[Fact]
	public void ToggleFlipsShowsItsSecondImageAndReportsTheState() {
		GUISpriteToggleButton toggle = (GUISpriteToggleButton)GUIManager.Instance.AddSprite("button_blue_off.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1, new Vector2(0, 0), GUIManager.SpriteType.ToggleButton, "button_blue_on.png");
		bool reported = false;
		toggle.action = (s, selected) => reported = selected;
		Run("tap 512 384");
		Assert.True(reported);
		Assert.NotNull(Shown("button_blue_on.png"));
		Run("tap 512 384");
		Assert.False(reported);
		Assert.NotNull(Shown("button_blue_off.png"));
	}

	[Fact]
	public void SwitchViewClearsSpritesTextsAndOverlays() {
		TextManager.Instance.AddAlignedText(0, "a b\nc", GUIManager.HAlign.Left, GUIManager.VAlign.Top, new Vector2(0, 0), 1);
		// The text "a b", a line break, then "c" makes three sprites, so neither the space nor the
		// line break gets one.
		Assert.Equal(3, TextManager.Instance.texts[0].sprites.Count);
		GUIManager.Instance.AddComponent(typeof(ScoreDisplay));
		Wait(0.1f);
		GUIManager.Instance.SwitchView(typeof(OptionsGUI), true);
		Wait(0.1f);
		Assert.Null(Shown("playbutton.png"));
		Assert.Null(Shown("a b\\nc"));
		Assert.Null(Shown("Score 0"));
		// SwitchView also destroys the added ScoreDisplay component, not just its score text.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(ScoreDisplay)));
	}
}
