/*
 * Builds the main menu: on Start it places a logo object scaled to the resolution and adds sprite
 * buttons through GUIManager, wires each button's touch-up handler, and starts a coroutine that
 * shows or hides the MiniClip button and icon from the unread message count. Button handlers log a
 * Flurry event and ask GUIManager to switch views. The logo is made with Instantiate rather than
 * through GUIManager, so PreDestroy destroys it itself before the base cleanup runs.
 */
using UnityEngine;
using System.Collections;

public class MenuGUI : GUIComponent {
	
	private GUISpriteToggleButton musicButton;
	private GUISpriteToggleButton sfxButton;
	private GameObject logo;
	private GUISpriteButton miniclipButton;
	private GUISpriteButton optionsButton;
	
	/// <summary>
	/// Last unread count fetched; it is kept between polls, so while the device is offline the
	/// button keeps the visibility from the last successful check.
	/// </summary>
	private int miniClipMessages;
	
	private GUISprite miniclipIcon;
	
	public MenuGUI() {
	}
	
	private void Start() {
		// Y is negative for downward, so this is the horizontal centre, 100 scaled pixels above
		// the vertical middle; for example, a 1024x768 screen with resRatio 1 gives (512, -284,
		// 2).
		logo = (GameObject)Instantiate(Library.Instance.logo, new Vector3(Screen.width * 0.5f, -Screen.height * 0.5f + 100 * GUIManager.resRatio, 2), Quaternion.identity);
		logo.transform.localScale = new Vector3(GUIManager.resRatio, GUIManager.resRatio);

		miniclipButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_blue_on.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 2, new Vector2(10,2), GUIManager.SpriteType.Button, string.Empty);
		miniclipButton.action = new GUIButtonTouchUpInside(LoadMiniClip);
		miniclipIcon = GUIManager.Instance.AddSprite("icon_miniclip.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 1, new Vector2(28, 27));
		// Both start visible, but StartCoroutine runs the first pass of MiniClipCheck at once, and
		// that pass hides them again unless messages are waiting.
		miniclipButton.hidden = false;
		miniclipIcon.hidden = false;
		
		StartCoroutine(MiniClipCheck());
		
		GUISpriteButton playButton = (GUISpriteButton)GUIManager.Instance.AddSprite("playbutton.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 2, new Vector2(0,170), GUIManager.SpriteType.Button, string.Empty);
		playButton.action = new GUIButtonTouchUpInside(OnPlayPressed);
		
		optionsButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_blue_on.png", GUIManager.HAlign.Left, GUIManager.VAlign.Bottom, 2, new Vector2(10,-2), GUIManager.SpriteType.Button, string.Empty);
		optionsButton.action = new GUIButtonTouchUpInside(ShowOptions);
		
		GUIManager.Instance.AddSprite("icon_options.png", GUIManager.HAlign.Left, GUIManager.VAlign.Bottom, 1, new Vector2(29, -23));

	}
	
	IEnumerator MiniClipCheck() {
		while (true) {
			// The count is refreshed only when some network is reachable; otherwise the stored
			// value is used again.
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				miniClipMessages = MiniClipAPI.GetUnreadMessages();
			}
			// A count of zero or less hides both the button and its icon.
			miniclipButton.hidden = miniClipMessages <= 0;
			miniclipIcon.hidden = miniClipMessages <= 0;
			
			// Polls every 5 seconds for as long as this component runs.
			yield return new WaitForSeconds(5f);
		}
	}
	
	private void ShowOptions(GUISpriteButton sender) {
		GUIManager.Instance.SwitchView(typeof(OptionsGUI), true);
	}
	
	private void LoadMiniClip(GUISpriteButton sender) {
		Flurry.logEvent("miniclip_pressed");
		MiniClipAPI.ShowBoard();
	}
	
	private void GameCenterAchievements(GUISpriteButton sender) {
		Flurry.logEvent("achievements_pressed");
		
		// This counter is shared with GameCenterScores, so a visit to either screen adds one, and
		// the achievement call is made on the 11th combined visit and on every visit after it.
		int viewed = PlayerPrefs.GetInt("gameCenterCount") + 1;
		PlayerPrefs.SetInt("gameCenterCount", viewed);
		
		if (viewed > 10) {
			AchievementManager.Instance.Achievement("ACH_AREWE");
		}
		
		GameCenterBinding.showAchievements();
	}
	
	private void GameCenterScores(GUISpriteButton sender) {
		Flurry.logEvent("leaderboards_pressed");
		
		int viewed = PlayerPrefs.GetInt("gameCenterCount") + 1;
		PlayerPrefs.SetInt("gameCenterCount", viewed);
		
		if (viewed > 10) {
			AchievementManager.Instance.Achievement("ACH_AREWE");
		}
		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}
	
	/// <summary>
	/// Destroys the separately instantiated logo before the base class runs its own teardown.
	/// </summary>
	public override void PreDestroy() {
		Destroy(logo);
		base.PreDestroy();
	}
	
	private void OnPlayPressed(GUISpriteButton sender) {
		Flurry.logEvent("play_pressed");
		SoundManager.Instance.ClickSound();
		GUIManager.Instance.SwitchView(typeof(EpisodeSelectGUI), true);
	}
}
