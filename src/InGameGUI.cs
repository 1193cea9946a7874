/*
 * Runs the in-game HUD and the touch handling used to place creatures before a level runs. Start
 * builds the pause, explode and retry buttons and a left-hand bar of creature slots. Update then
 * turns touches into dragging new creatures out of that bar, moving or returning placed ones, and
 * setting a selected one's timer through a GUITimerWheel. Slot stock lives in bugCounters, bugsOut
 * and specialBugOut, which AddBug, Update's drop branches, ReturnBug and Reset adjust and
 * RefreshCounters redraws. A creature is tied back to its slot by its GameObject name: the slot
 * index as text, or "-1" for the nuclear one. Pressing explode calls GameManager.Explode and
 * slides the bar away; afterwards CheckBugsLeft scores unused slots and switches to
 * LevelFinishedGUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each frame, the flags spawningABug, bugInHand, bugUnderTouch and selectedBug decide which blocks
/// of Update handle the current touch.
/// </summary>
public class InGameGUI : GUIComponent {	
	/// <summary>
	/// World-unit radius of the overlap sphere tested at a drag position; any collider inside it on
	/// a layer that is not excluded marks the spot as blocked.
	/// </summary>
	float collisionCheckRadius = 0.2f;
	/// <summary>
	/// Seconds of real time a touch must stay on a placed creature before dragging moves it; a
	/// shorter press selects it instead.
	/// </summary>
	float timeThresholdForMove = 0.2f;
	/// <summary>
	/// World distance the touch must move away from the creature's start position before the press
	/// counts as a drag.
	/// </summary>
	float distanceThresholdForMove = 0.1f;
	/// <summary>
	/// Dragged creatures are clamped into the world box x in [bugXMin, bugXMax], y in [bugYMin,
	/// bugYMax].
	/// </summary>
	public float bugXMax = 18.7f;
	public float bugXMin = 1.33f;
	public float bugYMin = 0.73f;
	public float bugYMax = 9.5f;
	/// <summary>
	/// Design-pixel step between slots: slot i sits at y 10 + 90*i, so slot 2 is at 190.
	/// </summary>
	int distanceBetweenBugs = 90;
	/// <summary>
	/// Screen x, in design pixels scaled by resRatio, left of which a drop returns a creature to
	/// the bar; at resRatio 2 that is 180 px.
	/// </summary>
	float returnXPos = 90.0f;
	/// <summary>
	/// Width of the edge band where a drag scrolls the camera; at resRatio 2 it is 70 px.
	/// </summary>
	public float distanceFromEdgeToScroll = 35.0f;
	
	GUISprite[] bugCounts;
	bool bugInHand = false;
	GameObject currentBugInHand;
	GUISpriteButton explodeButton;	
	GameObject selectedBug;	
	GUITimerWheel timerWheel;
	/// <summary>
	/// True while a touch that began inside the timer wheel is held; each frame it sends the
	/// wheel's value to the selected creature.
	/// </summary>
	bool changingTimerWheel;	
	/// <summary>
	/// Placed creature picked by the last touch-down; cleared on release.
	/// </summary>
	GameObject bugUnderTouch;
	bool bugMoving;
	Vector3 bugStartPosition;	
	float movementDeadZoneSquared;	
	/// <summary>
	/// Real time of the previous Update, so timeBugPressed and inActiveTimer advance while
	/// Time.timeScale is 0. It is reset together with inActiveTimer so that an old gap is not added
	/// later.
	/// </summary>
	float prevTime;
	float timeBugPressed;	
	
	/// <summary>
	/// Type that gets instantiated once the spawning touch leaves the bar.
	/// </summary>
	LevelData.BugTypes bugTypeToSpawn;
	bool spawningABug;
	
	/// <summary>
	/// Layout: background tiles first, then for slot i the button at bugBarBgTiles + 2i and its
	/// icon at +1. If nuclear creatures exist, its digits count back from Length-3, its button is
	/// at Length-2 and its icon at Length-1.
	/// </summary>
	GUISprite[] bugBarSprites;
	/// <summary>
	/// Bar clock for each slot; null where the slot's timer is 0.
	/// </summary>
	GameObject[] timers;
	GUISprite noEntrySign;
	
	/// <summary>
	/// Creatures left for each slot: LevelData.bugCounts minus those already in the scene.
	/// </summary>
	int[] bugCounters;
	/// <summary>
	/// Slot the current spawn came from, -1 for the nuclear button; it also becomes the spawned
	/// object's name.
	/// </summary>
	int bugSelectedId;
	
	/// <summary>
	/// Home positions recorded at the end of Start. The show and hide tweens target these, or 95 px
	/// left of them, so an interrupted slide still ends in place.
	/// </summary>
	Vector3[] bugBarSpritePos;
	Vector3[] bugCounterPositions;
	
	GUISprite pauseIcon;
	GUISpriteButton pauseButton;
	GUISpriteButton restartButton;
	GUISprite returnBugArrow;
	
	float yTouchOffset;
	/// <summary>
	/// Last unblocked drag position; Vector3.zero means none yet. Clamping keeps x at least 1.33,
	/// so a real drag position never equals zero.
	/// </summary>
	Vector3 lastSafeMovePosition;
	
	/// <summary>
	/// Set by ToExploding so that the next Reset asks GameManager to put the creatures back.
	/// </summary>
	bool putBackBugs = false;
	/// <summary>
	/// Creatures in the scene, the nuclear one included; compared with the slot count to decide
	/// whether the bar shows.
	/// </summary>
	int bugsOut = 0;
	Vector3[] bugTimerPositions;
	
	GUISpriteButton feedbackButton;
	GUISprite explodeIcon;
	int bugBarBgTiles;
	/// <summary>
	/// True while the nuclear creature is in the scene or in hand; it blocks a second one and dims
	/// its button.
	/// </summary>
	bool specialBugOut = false;
	
	/// <summary>
	/// Real seconds since the last interaction; past 120 it unlocks an achievement.
	/// </summary>
	float inActiveTimer;
	
	GUISpriteButton retryButton;
	GUISprite retryIcon;
	
	/// <summary>
	/// Set by AddLeftoverBugs so that Update ignores input while leftover slots are scored.
	/// </summary>
	bool countingBugs;
	
	/// <summary>
	/// Makes HideBugBar and ShowBugBar no-ops when repeated, so Update's per-frame calls don't
	/// restart the tweens.
	/// </summary>
	bool bugBarHidden = false;
	
	/// <summary>
	/// Builds every HUD element and the bar, then matches the slot counts to the creatures already
	/// in the scene. The arrays it fills are indexed by RefreshCounters, Update and the show and
	/// hide methods.
	/// </summary>
	void Start() {
		inActiveTimer = 0.0f;
		prevTime = Time.realtimeSinceStartup;
		
		// Pause button
		pauseButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Right, GUIManager.VAlign.Top, 10, new Vector2(-4.0f, 4.0f), GUIManager.SpriteType.Button);
		pauseButton.action = Pause;		
		pauseIcon = GUIManager.Instance.AddSprite("icon_pause.png", GUIManager.HAlign.Right, GUIManager.VAlign.Top, 9, new Vector2(-31.0f, 29.0f));
		
		// Explode button
		explodeButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_explode.png", GUIManager.HAlign.Right, GUIManager.VAlign.Bottom, 10, new Vector2(0.0f, -2.0f), GUIManager.SpriteType.Button);
		explodeButton.action = OnExplodePressed;

		// Retry
		retryButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Right, GUIManager.VAlign.Bottom, 10, new Vector3(-8.0f, -8.0f), GUIManager.SpriteType.Button);
		retryButton.action = Reset;
		retryIcon = GUIManager.Instance.AddSprite("icon_restart.png", GUIManager.HAlign.Right, GUIManager.VAlign.Bottom, 9, new Vector2(-30.0f, -26.0f));
		// Retry starts hidden; OnExplodePressed reveals it 1.2 s after exploding.
		HideRetryButton(true);
		
		// NoEntry
		noEntrySign = GUIManager.Instance.AddSprite("icon_no_entry.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12);
		// A centre origin lets Update put these markers directly at the touch point.
		noEntrySign.SetOrigin(GUISprite.Origin.Center, false);
		noEntrySign.hidden = true;
		returnBugArrow = GUIManager.Instance.AddSprite("icon_put_back.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12);
		returnBugArrow.SetOrigin(GUISprite.Origin.Center, false);
		returnBugArrow.hidden = true;		
		
		// Level label
		if (GameManager.Instance.showLevelNameLabel) {
			TextManager.Instance.AddAlignedText(1, LevelData.Instance.currentLevelName, GUIManager.HAlign.Center, GUIManager.VAlign.Bottom, new Vector2(0, -6.0f), 12, 0.6f, 1.0f, 1.0f);
		}
		
		// Bugbar
		UITextureInfo bgInfo = GUIManager.Instance.GetTextureInfo("bugbar_bg.png");
		Rect bgFrame = bgInfo.frame;
		// Enough background tiles to cover the taller of the screen and the design height:
		// max(768, 640) / 256 rounds up to 3.
		bugBarBgTiles = Mathf.CeilToInt(Mathf.Max(Screen.height, GUIManager.Instance.designResolution.y) / bgFrame.height);
		// Two sprites per slot. The nuclear extras are its button, its icon and one sprite per
		// digit of its count, so NuclearBugs = 12 adds 2 + 2.
		int spriteCount = bugBarBgTiles + LevelData.Instance.bugs.Length * 2;
		if (PlayerPrefs.GetInt("NuclearBugs") > 0) {
			spriteCount += 2;
			spriteCount += PlayerPrefs.GetInt("NuclearBugs").ToString().Length;
		}
		bugBarSprites = new GUISprite[spriteCount];
		for (int i = 0; i < bugBarBgTiles; i++) {
			bugBarSprites[i] = GUIManager.Instance.AddAlignedSprite(GUIManager.HAlign.Left, GUIManager.VAlign.Top, new Vector2(0.0f, bgFrame.height * i), (int)bgFrame.x, (int)bgFrame.y, (int)bgFrame.width, (int)bgFrame.height);
		}
		bugCounts = new GUISprite[0];
		bugCounters = new int[LevelData.Instance.bugs.Length];
		for (int i = 0; i < LevelData.Instance.bugs.Length; i++) {
			bugCounters[i] = LevelData.Instance.bugCounts[i];
		}
		bugTimerPositions = new Vector3[ LevelData.Instance.bugs.Length ];
		// Creatures already in the scene carry their slot index as their name; int.Parse throws on
		// any other name. "-1" is the nuclear creature, which has no counter.
		Bug[] bugsOnLevel = (Bug[])FindObjectsOfType(typeof(Bug));
		foreach (Bug bug in bugsOnLevel) {
			int id = int.Parse(bug.name);
			if (id == -1) {
				specialBugOut = true;
			} else {
				bugCounters[id]--;
				bugsOut++;
			}
		}
		explodeButton.hidden = (bugsOut == 0);
		// Add Bug Buttons
		timers = new GameObject[LevelData.Instance.bugs.Length];
		// pos is the slot's design-space y, advanced by distanceBetweenBugs on each pass.
		int pos = 10;
		for (int i = 0; i < LevelData.Instance.bugs.Length; i++) {		
			// The blank button is the touch target; its name is the slot index, which AddBug
			// parses back.
			GUISpriteOnOffButton button = (GUISpriteOnOffButton)GUIManager.Instance.AddSprite("blank.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 13, new Vector2(3, pos), new Vector2(80.0f, 90.0f), GUIManager.SpriteType.OnOffButton);
			button.actionOn = AddBug;
			button.name = i.ToString();
			bugBarSprites[bugBarBgTiles + i * 2] = button;			
			switch (LevelData.Instance.bugs[i]) {
				case LevelData.BugTypes.Ladybug:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_ladybird.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(6, pos));
					break;
				case LevelData.BugTypes.Snail:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_snail.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(3, pos + 6));
					break;
				case LevelData.BugTypes.Caterpillar:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_caterpillar.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(17, pos));
					break;
				case LevelData.BugTypes.Spiky:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_spiky.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(5, pos - 4));
					break;		
				case LevelData.BugTypes.Bee:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_bee.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(7, pos));
					break;
				case LevelData.BugTypes.Walker:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_walkerleft.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(7, pos));
					break;
				case LevelData.BugTypes.WalkerRight:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_walkerright.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(3, pos));
					break;
				case LevelData.BugTypes.Wasp:
					bugBarSprites[bugBarBgTiles + 1 + i * 2] = GUIManager.Instance.AddSprite("bugbar_wasp.png", GUIManager.HAlign.Left, GUIManager.VAlign.Top, 12, new Vector2(3, pos));
					break;
			}	
			// Only slots with a nonzero timer get a clock. Clocks are scene objects placed in
			// resRatio-scaled pixels, so slot 0 (pos 10) sits at x 75r, y -68r.
			if (LevelData.Instance.bugTimers[i] != 0.0f) {					
				timers[i] = (GameObject)Instantiate(Library.Instance.timer, new Vector3(75.0f * GUIManager.resRatio, -pos * GUIManager.resRatio - 58.0f * GUIManager.resRatio, 4), Quaternion.identity);
				bugTimerPositions[i] = timers[i].transform.position;
				timers[i].transform.localScale = new Vector3(28.0f * GUIManager.resRatio, 28.0f * GUIManager.resRatio, 1);
				timers[i].layer = LayerMask.NameToLayer("GUILayer");
				// Setting the layer on the root does not change its children, so each child is set
				// as well.
				foreach (Transform child in timers[i].GetComponentsInChildren<Transform>()) {
					child.gameObject.layer = LayerMask.NameToLayer("GUILayer");
				}
				timers[i].GetComponent<TimerSprite>().startTime = LevelData.Instance.bugTimers[i];
				timers[i].renderer.material = Library.Instance.timerMaterial;
				timers[i].GetComponent<TimerSprite>().passiveTimer = true;
			}
			pos += distanceBetweenBugs;
		}

		// Nuclear Bugs
		if (PlayerPrefs.GetInt("NuclearBugs") > 0) {
			GUISpriteOnOffButton nuclearButton = (GUISpriteOnOffButton)GUIManager.Instance.AddSprite("blank.png", GUIManager.HAlign.Left, GUIManager.VAlign.Bottom, 12, new Vector2(3, -10.0f), new Vector2(80.0f, 90.0f), GUIManager.SpriteType.OnOffButton);
			nuclearButton.actionOn = AddBug;
			nuclearButton.name = "nuclear";
			bugBarSprites[bugBarSprites.Length - 2] = nuclearButton;			
			bugBarSprites[bugBarSprites.Length - 1] = GUIManager.Instance.AddSprite("bugbar_toad.png", GUIManager.HAlign.Left, GUIManager.VAlign.Bottom, 11, new Vector2(3, -10.0f));
			TextField counter = TextManager.Instance.AddAlignedText(1, PlayerPrefs.GetInt("NuclearBugs").ToString(), GUIManager.HAlign.Left, GUIManager.VAlign.Bottom, new Vector2(75.0f, -60), 10, 0.7f);
			int j = 0;
			// Digits fill indices downward from Length-3: for a count of 12, the first sprite goes
			// to Length-3 and the second to Length-4.
			foreach (GUISprite sprite in counter.sprites) {
				bugBarSprites[bugBarSprites.Length - 3 - j] = sprite;
				j++;
			}
		}
		
		
		// Record the position of every sprite
		bugBarSpritePos = new Vector3[bugBarSprites.Length];
		for (int i = 0; i < bugBarSprites.Length; i++) {
			bugBarSpritePos[i] = bugBarSprites[i].clientTransform.position;
		}
		bugCounterPositions = new Vector3[ bugCounts.Length ];
		for (int i = 0; i < bugCounts.Length; i++) {
			bugCounterPositions[i] = bugCounts[i].clientTransform.position;
		}
		// Applies the initial greying and hides the bar if every slot is already used.
		RefreshCounters();
	}
	
	/// <summary>
	/// Ignored when already paused; otherwise stops time and opens the pause view.
	/// </summary>
	void Pause(GUISpriteButton sender) {
		if (GameManager.Instance.paused) {
			return;
		}
		Time.timeScale = 0.0f;
		GameManager.Instance.paused = true;
		GUIManager.Instance.AddComponent(typeof(PauseGameGUI));
	}
	
	/// <summary>
	/// Redraws the bar from the counters. An empty slot's icon is greyed to alpha 0.2 and its clock
	/// deactivated. While the nuclear creature is out, its icon dims and its digits turn
	/// transparent.
	/// </summary>
	void RefreshCounters() {
		for (int i = 0; i < bugCounters.Length; i++) {
			if (bugCounters[i] == 0) {
				bugBarSprites[bugBarBgTiles + 1 + i * 2].color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
				if (timers[i] != null) {
					timers[i].SetActiveRecursively(false);
				}
			} else {
				bugBarSprites[bugBarBgTiles + 1 + i * 2].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				if (timers[i] != null) {
					timers[i].SetActiveRecursively(true);
				}
			}
		}
		if (PlayerPrefs.GetInt("NuclearBugs") > 0) {
			bugBarSprites[bugBarSprites.Length - 1].color = specialBugOut ? new Color(0.5f, 0.5f, 0.5f, 0.36f) : new Color(1f, 1f, 1f, 1f);		
			for (int i = 0; i < PlayerPrefs.GetInt("NuclearBugs").ToString().Length; i++) {
				bugBarSprites[bugBarSprites.Length - 3 - i].color = specialBugOut ? new Color(1f, 1f, 1f, 0) : new Color(1f, 1f, 1f, 1f);
			}
		}
		// bugsOut includes the nuclear creature, so with 3 slots, two slot creatures plus the
		// nuclear one already hide the bar.
		if (bugsOut >= LevelData.Instance.bugs.Length) {
			HideBugBar();
		}
		explodeButton.hidden = (bugsOut == 0);
	}
	
	/// <summary>
	/// Retry handler. It clears the score, counts every creature tagged "Bug" back into its slot,
	/// resets the pools and reloads the level, then switches to a new InGameGUI view. In
	/// straightIntoGame mode it only loads the Main scene.
	/// </summary>
	public void Reset(GUISpriteButton sender) {
		if (GameManager.Instance.paused) {
			return;
		}
		if (GameManager.Instance.straightIntoGame) {
			Application.LoadLevel("Main");
			return;
		}
		
		Flurry.logEvent("retry_ingame_pressed");
		Time.timeScale = 0.0f;
		if (GameManager.Instance.runningSim) {
			// Receives the number of creatures present before they are destroyed.
			AchievementManager.Instance.ResetLevel(GameObject.FindGameObjectsWithTag("Bug").Length);
		}
		GameManager.Instance.runningSim = false;		
		
		DataManager.Instance.currentScore = 0;
		GUIManager.Instance.RemoveComponent(typeof(ScoreDisplay));
		ScorePopUpManager.Instance.DestroyAll();
		
		GameObject[] bugs = GameObject.FindGameObjectsWithTag("Bug");
		// Each tagged creature but the nuclear one ("-1") is returned to its slot count. Only root
		// objects are destroyed here, and the object pools are reset afterwards.
		foreach (GameObject bug in bugs) {
			int id = int.Parse(bug.name);
			if (id != -1) {
				bugCounters[id]++;
			}
			bugsOut--;		
			if (bug.transform.parent == null) {
				DestroyImmediate(bug);			
			}
		}
		ObjectPoolManager.Instance.ResetAllPools();
		LevelData.Instance.ReloadLevel();					
		// Set only after an explosion, so a retry during placement leaves the scene as reloaded.
		if (putBackBugs) {
			GameManager.Instance.ReplaceBugs();
			putBackBugs = false;
		}
		GUIManager.Instance.SwitchView(typeof(InGameGUI), true);
		inActiveTimer = 0.0f;
		prevTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Clocks are separate scene objects, so they are destroyed here; the null check covers
	/// teardown before Start has filled the array.
	/// </summary>
	public override void PreDestroy() {
		if (timers == null) {
			return;
		}
		for (int i = 0; i < timers.Length; i++) {
			if (timers[i] != null) {
				Destroy(timers[i]);
			}
		}
	}
	
	/// <summary>
	/// Leaves placement mode: removes every PhysicsBlock's MeshCollider and, unless
	/// straightIntoGame, every NoDropZone, then hides the explode button and the bar.
	/// </summary>
	void ToExploding() {
		putBackBugs = true;				
		GUIManager.Instance.AddComponent(typeof(ScoreDisplay));		
		PhysicsBlock[] blocks = (PhysicsBlock[])FindObjectsOfType(typeof(PhysicsBlock));
		foreach (PhysicsBlock block in blocks) {
			Destroy(block.GetComponent<MeshCollider>());
		}
		if (!GameManager.Instance.straightIntoGame) {
			NoDropZone[] zones = (NoDropZone[])FindObjectsOfType(typeof(NoDropZone));
			foreach (NoDropZone zone in zones) {
				Destroy(zone.gameObject);
			}
		}		
		explodeButton.hidden = true;
		HideBugBar();
	}
	
	/// <summary>
	/// Slides every bar sprite and clock 95 px left of its home position over 0.4 s;
	/// ignoretimescale keeps the tween moving while Time.timeScale is 0.
	/// </summary>
	void HideBugBar() {
		if (!bugBarHidden) {
			bugBarHidden = true;
			for (int i = 0; i < bugBarSprites.Length; i++) {
				iTween.MoveTo(bugBarSprites[i].clientTransform.gameObject, iTween.Hash("easetype", iTween.EaseType.easeInOutExpo,  "x", bugBarSpritePos[i].x - 95.0f,  "time", 0.4f, "sprite", bugBarSprites[i], "ignoretimescale", true));
			}
			for (int i = 0; i < bugCounts.Length; i++) {			
				iTween.MoveTo(bugCounts[i].clientTransform.gameObject, iTween.Hash("easetype", iTween.EaseType.easeInOutExpo,  "x", bugCounterPositions[i].x - 95.0f,  "time", 0.4f, "ignoretimescale", true, "sprite", bugCounts[i]));
			}
			for (int i = 0; i < timers.Length; i++) {
				if (timers[i] != null) {
					iTween.MoveTo(timers[i], iTween.Hash("easetype", iTween.EaseType.easeInOutExpo,  "x", bugTimerPositions[i].x - 95.0f,  "time", 0.4f, "ignoretimescale", true));
				}
			}
		}
	}
	/// <summary>
	/// Tweens back to the home positions recorded in Start; null sprite entries are skipped.
	/// </summary>
	void ShowBugBar() {
		if (bugBarHidden) {
			bugBarHidden = false;
			for (int i = 0; i < bugBarSprites.Length; i++) {
				if (bugBarSprites[i] != null) {
					iTween.MoveTo(bugBarSprites[i].clientTransform.gameObject, iTween.Hash("easetype", iTween.EaseType.easeInOutExpo,  "x", bugBarSpritePos[i].x,  "time", 0.4f, "sprite", bugBarSprites[i], "ignoretimescale", true));
				}
			}
			for (int i = 0; i < bugCounts.Length; i++) {
				iTween.MoveTo(bugCounts[i].clientTransform.gameObject, iTween.Hash("easetype", iTween.EaseType.easeInOutExpo,  "x", bugCounterPositions[i].x,  "time", 0.4f, "ignoretimescale", true, "sprite", bugCounts[i]));
			}
			for (int i = 0; i < timers.Length; i++) {
				if (timers[i] != null) {
					iTween.MoveTo(timers[i], iTween.Hash("easetype", iTween.EaseType.easeInOutExpo,  "x", bugTimerPositions[i].x,  "time", 0.4f, "ignoretimescale", true));
				}
			}
		}
	}
	
	public void SpriteTransform(GUISprite sprite) {
		sprite.transform();
	}
	
	void OnExplodePressed(GUISpriteButton sender) {
		if (GameManager.Instance.paused) {
			return;
		}
		HidePauseButton(true);
		// WaitForSeconds counts scaled time, so this delay follows Time.timeScale.
		StartCoroutine(HideRetryButtonAfter(1.2f));
		GameManager.Instance.Explode();
		ToExploding();
		Flurry.logEvent("explode_pressed");
		// Leaving the tutorial removes its object and resets the camera.
		if (GameManager.Instance.tutorialMode) {
			Destroy (GameObject.FindGameObjectWithTag("Tutorial"));
			CameraControl.Instance.Zero();
			GameManager.Instance.tutorialMode = false;
		}
	}
	
	IEnumerator HideRetryButtonAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		HideRetryButton(false);
	}
	
	/// <summary>
	/// Skipped while paused, during the simulation run, or while leftovers are counted. The blocks
	/// run in order: spawn from bar, place the new creature, drag a placed one, then the selected
	/// one's timer wheel. A later block can take over in the same frame; a spawn sets bugInHand,
	/// which is handled straight away.
	/// </summary>
	public void Update() {
		if (GameManager.Instance.paused) {
			return;
		}
		if (GameManager.Instance.runningSim) {
			return;
		}
		if (countingBugs) {
			return;
		}
		
		// The creature is only created once the touch passes x = 100 * resRatio, beyond the bar.
		if (spawningABug) {
			Vector3 dragPos = Camera.main.ScreenToWorldPoint( DualInput.GetPosition(0) + new Vector2(0.0f, yTouchOffset));	
			dragPos.z = 0.0f;
			if (DualInput.GetPosition(0).x > 100.0f * GUIManager.resRatio) {
				HideBugBar();
				SoundManager.Instance.ClickSound();
				SoundManager.Instance.BugIntro(bugTypeToSpawn);
				if (bugTypeToSpawn == LevelData.BugTypes.Nuclear) {
					specialBugOut = true;
				}
				// Library.bugs is indexed by the BugTypes value.
				currentBugInHand = (GameObject)Instantiate (Library.Instance.bugs[(int)bugTypeToSpawn]);
				// A nuclear spawn (-1) has no slot timer.
				if (bugSelectedId != -1) {
					if (LevelData.Instance.bugTimers[bugSelectedId] != 0.0f) {
						GameObject timer = (GameObject)Instantiate(Library.Instance.timer, currentBugInHand.transform.position + Vector3.forward * 0.02f, Quaternion.identity);
						timer.GetComponent<TimerSprite>().startTime = LevelData.Instance.bugTimers[bugSelectedId];
						timer.transform.parent = currentBugInHand.transform;
					}
					currentBugInHand.GetComponent<Bug>().SetTimer(LevelData.Instance.bugTimers[bugSelectedId]);
				}
				// The slot index in the name is how ReturnBug, Reset and Start find the counter
				// again.
				currentBugInHand.name = bugSelectedId.ToString();
				PIPCam.Instance.SetTarget(currentBugInHand.transform);				
				HidePauseButton(true);
				SetLayerRecursively(currentBugInHand, LayerMask.NameToLayer("CurrentSelection"));					
				iTween.ScaleFrom(currentBugInHand, iTween.Hash("overridephysics", false, "scale", new Vector3(0.1f, 0.1f, 0.1f), "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic, "elasticamplitude", 2.0f, "ignoretimescale", true));
				bugInHand = true;
				spawningABug = false;
			}
			// Releasing before leaving the bar cancels the spawn without creating anything.
			if (DualInput.GetInputUp(0)) {
				GUIManager.Instance.buttonSafe = true;
				spawningABug = false;
				CameraControl.Instance.locked = false;
			}
		}		
		if (bugInHand) {			
			Vector3 touchPosition = DualInput.GetPosition(0);
			Vector2 orgDragPos = DualInput.GetPosition(0) + new Vector2(0.0f, yTouchOffset);
			Vector3 dragPos = Camera.main.ScreenToWorldPoint(orgDragPos);
			
			// Bug Scrolling			
			if (touchPosition.x < distanceFromEdgeToScroll * GUIManager.resRatio) {
				CameraControl.Instance.Scroll(-1, 0);
			}
			if (touchPosition.x > Screen.width - distanceFromEdgeToScroll * GUIManager.resRatio) {
				CameraControl.Instance.Scroll(1, 0);
			}
			if (touchPosition.y < distanceFromEdgeToScroll * GUIManager.resRatio) {
				CameraControl.Instance.Scroll(0, -1);
			}
			if (touchPosition.y > Screen.height - distanceFromEdgeToScroll * GUIManager.resRatio) {
				CameraControl.Instance.Scroll(0, 1);
			}
			
			
			// Clamped before the collision test, so a touch outside the box tests the nearest
			// point on its edge.
			dragPos.z = -0.1f;
			dragPos.x = Mathf.Clamp(dragPos.x, bugXMin, bugXMax);
			dragPos.y = Mathf.Clamp(dragPos.y, bugYMin, bugYMax);
			// Colliders on layers 14, 16 and 22 are ignored; a collider on any other layer within
			// the radius blocks the spot.
			if (Physics.CheckSphere(dragPos, collisionCheckRadius, ~((1 << 14) | (1 << 16) | (1 << 22)))) {	
				// Sprite y is screen y minus Screen.height: a touch at y 500 on a 768 px screen is
				// drawn at -268.
				noEntrySign.clientTransform.position = new Vector3(orgDragPos.x, orgDragPos.y - Screen.height, 0.0f);
				noEntrySign.transform();
				noEntrySign.hidden = false;
				PIPCam.Instance.HideNoEntry(false);
			} else {
				lastSafeMovePosition = dragPos;
				PIPCam.Instance.HideNoEntry(true);
				noEntrySign.hidden = true;
			}
			currentBugInHand.transform.position = dragPos;
			if (touchPosition.x < returnXPos * GUIManager.resRatio) {
				ShowBugBar();
			} else {
				HideBugBar();
			}
			
			if (DualInput.GetInputUp(0)) {
				GUIManager.Instance.buttonSafe = true;
				PIPCam.Instance.Deactivate();
				HidePauseButton(false);
				
				// Dropped over the bar: destroyed with no counter change, because counters only
				// change when a creature is placed.
				if (touchPosition.x < returnXPos * GUIManager.resRatio) {
					noEntrySign.hidden = true;
					PIPCam.Instance.HideNoEntry(true);
					if (currentBugInHand.name == "-1") {
						specialBugOut = false;
					}
					Destroy(currentBugInHand);
					ShowBugBar();
					CameraControl.Instance.locked = false;
					bugInHand = false;
				} else {
					if (Physics.CheckSphere(dragPos, collisionCheckRadius, ~((1 << 14) | (1 << 16) | (1 << 22)))) {
						// A blocked drop snaps back to the last free spot if one was seen since
						// AddBug cleared it; otherwise the new creature is discarded.
						if (lastSafeMovePosition != Vector3.zero) {
							noEntrySign.hidden = true;
							currentBugInHand.transform.position = lastSafeMovePosition;					
							bugInHand = false;							
							// The nuclear creature ("-1") is not counted in bugCounters.
							if (bugSelectedId == -1) {
								specialBugOut = true;
							} else {
								bugCounters[bugSelectedId]--;
							}
							bugsOut++;
							RefreshCounters();
							SetLayerRecursively(currentBugInHand, LayerMask.NameToLayer("Default"));
							LetGoOfBug();
						} else {
							noEntrySign.hidden = true;
							PIPCam.Instance.HideNoEntry(true);					
							Destroy(currentBugInHand);
							if (bugsOut < LevelData.Instance.bugs.Length) {
								ShowBugBar();
							}
							CameraControl.Instance.locked = false;
							bugInHand = false;
						}					
					} else {			
						bugInHand = false;						
						if (bugSelectedId == -1) {
							specialBugOut = true;
						} else {
							bugCounters[bugSelectedId]--;
						}
						bugsOut++;
						RefreshCounters();
						SetLayerRecursively(currentBugInHand, LayerMask.NameToLayer("Default"));				
						LetGoOfBug();
					}
					// Moves the tutorial forward once anything is placed.
					if (GameManager.Instance.tutorialMode && bugsOut > 0) {
						GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().NextStep();					
					}
				}
				explodeButton.hidden = (bugsOut == 0);
			}			
		}			
		
		// Bugs not selected
		if (selectedBug == null && !bugInHand) {
			if (DualInput.GetInputDown(0)) {
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				Physics.Raycast(ray, out hit);
				if (hit.collider != null) {
					if (hit.collider.tag == "Bug" || hit.collider.tag == "TouchTrigger") {						
						timeBugPressed = 0.0f;
						CameraControl.Instance.locked = true;
						// A collider on a child counts as its parent creature; only in that case
						// is lastSafeMovePosition seeded with the creature's current spot.
						if (hit.collider.transform.parent != null) {
							bugUnderTouch = hit.collider.transform.parent.gameObject;
							lastSafeMovePosition = bugUnderTouch.transform.position;
						} else {
							bugUnderTouch = hit.collider.gameObject;
						}
						bugStartPosition = bugUnderTouch.transform.position;										
						SoundManager.Instance.BugIntro(bugUnderTouch.GetComponent<Bug>().bugType);
						SoundManager.Instance.ClickSound();						
						inActiveTimer = 0.0f;
						AchievementManager.Instance.ResetLevelFailCount();
						
						PIPCam.Instance.SetTarget(bugUnderTouch.transform);				
						HidePauseButton(true);
					}
				}
			}
			
			if (bugUnderTouch != null) {				
				Vector3 touchPosition = DualInput.GetPosition(0);
				Vector3 dragPos = Camera.main.ScreenToWorldPoint(touchPosition);
							
				dragPos.z = -0.1f;
				if (DualInput.GetInput(0)) {
					// Press time builds up in real seconds from prevTime.
					timeBugPressed += Time.realtimeSinceStartup - prevTime;
					if (!bugMoving) {
						if ((dragPos - bugStartPosition).magnitude > distanceThresholdForMove) {
							GUIManager.Instance.buttonSafe = false;
							CameraControl.Instance.locked = true;
							bugMoving = true;
							HideBugBar();
						}
					}
					// The creature only follows the touch once both the distance and the time
					// thresholds are passed.
					if (bugMoving && bugUnderTouch != null && timeBugPressed > timeThresholdForMove) {
						// Bug Scrolling
						if (touchPosition.x < distanceFromEdgeToScroll * GUIManager.resRatio) {
							CameraControl.Instance.Scroll(-1, 0);
						}
						if (touchPosition.x > Screen.width - distanceFromEdgeToScroll * GUIManager.resRatio) {
							CameraControl.Instance.Scroll(1, 0);
						}
						if (touchPosition.y < distanceFromEdgeToScroll * GUIManager.resRatio) {
							CameraControl.Instance.Scroll(0, -1);
						}
						if (touchPosition.y > Screen.height - distanceFromEdgeToScroll * GUIManager.resRatio) {
							CameraControl.Instance.Scroll(0, 1);
						}
						if (touchPosition.x < returnXPos * GUIManager.resRatio) {
							returnBugArrow.clientTransform.position = new Vector3(touchPosition.x, touchPosition.y - Screen.height, 0.0f);
							returnBugArrow.transform();
							returnBugArrow.hidden = false;
							PIPCam.Instance.HideReturnBug(false);
							noEntrySign.hidden = true;
							PIPCam.Instance.HideNoEntry(true);
							ShowBugBar();
						} else if (Physics.CheckSphere(dragPos, collisionCheckRadius, ~((1 << 14) | (1 << 16)))) {
							HideBugBar();
							noEntrySign.clientTransform.position = new Vector3(touchPosition.x, touchPosition.y - Screen.height, 0.0f);
							noEntrySign.transform();
							noEntrySign.hidden = false;
							PIPCam.Instance.HideNoEntry(false);
							returnBugArrow.hidden = true;
							PIPCam.Instance.HideReturnBug(true);
						} else {
							lastSafeMovePosition = dragPos;
							returnBugArrow.hidden = true;
							noEntrySign.hidden = true;
							PIPCam.Instance.HideNoEntry(true);
							PIPCam.Instance.HideReturnBug(true);
						}
						dragPos.x = Mathf.Clamp(dragPos.x, bugXMin, bugXMax);
				 		dragPos.y = Mathf.Clamp(dragPos.y, bugYMin, bugYMax);
						bugUnderTouch.transform.position = dragPos;
						SetLayerRecursively(bugUnderTouch, LayerMask.NameToLayer("CurrentSelection"));
					}
				}
				// The release position is clamped first, so the block test uses the same point the
				// creature was dragged to.
				if (DualInput.GetInputUp(0)) {
					SoundManager.Instance.BugDrop(bugUnderTouch.GetComponent<Bug>().bugType);
					SoundManager.Instance.ClickSound();
					returnBugArrow.hidden = true;
					noEntrySign.hidden = true;
					dragPos.x = Mathf.Clamp(dragPos.x, bugXMin, bugXMax);
			 		dragPos.y = Mathf.Clamp(dragPos.y, bugYMin, bugYMax);
					PIPCam.Instance.Deactivate();
					HidePauseButton(false);
					if (bugsOut < LevelData.Instance.bugs.Length) {
						ShowBugBar();
					}
					CameraControl.Instance.Zero();
					CameraControl.Instance.locked = false;
					GUIManager.Instance.buttonSafe = true;
					// A short or still press leaves the creature where it was and selects it.
					if (!bugMoving || timeBugPressed < timeThresholdForMove) {
						SelectBug(bugUnderTouch);
					} else {
						// Released over the bar: the creature goes back to its slot, and the
						// return also skips the inactivity update for this frame.
						if (touchPosition.x < returnXPos * GUIManager.resRatio) {
							returnBugArrow.hidden = true;
							ReturnBug(bugUnderTouch);
							bugUnderTouch = null;
							bugMoving = false;
							return;
						}	else if (Physics.CheckSphere(dragPos, collisionCheckRadius, ~((1 << 14) | (1 << 16)))) {
							noEntrySign.hidden = true;
							PIPCam.Instance.HideNoEntry(true);
							// A blocked drop moves the creature back to the last free spot seen
							// during the drag.
							bugUnderTouch.transform.position = lastSafeMovePosition;
						}
					}
					SetLayerRecursively(bugUnderTouch, LayerMask.NameToLayer("Default"));
					bugUnderTouch = null;
					bugMoving = false;
				}
			}	
		}
		
		// Bug selected
		if (selectedBug != null) {
			Vector3 touchPosition = DualInput.GetPosition(0);
			if (DualInput.GetInputDown(0)) {
				// A touch inside the wheel adjusts the timer; a touch anywhere else deselects.
				if (timerWheel.GetBounds().Contains(touchPosition)) {
					changingTimerWheel = true;
					CameraControl.Instance.locked = true;
				} else {				
					DeselectBug();
				}
			}
			if (DualInput.GetInputUp(0)) {
				changingTimerWheel = false;
				CameraControl.Instance.locked = false;
				GUIManager.Instance.buttonSafe = true;
			}
			if (changingTimerWheel) {
				// SendMessage calls SetTimer on every component of the creature that defines it.
				selectedBug.SendMessage("SetTimer", timerWheel.SelectPosition(touchPosition));
			}
			
		}
		// Any earlier interaction this frame has already reset inActiveTimer.
		inActiveTimer += Time.realtimeSinceStartup - prevTime;
		if (inActiveTimer > 120.0f) {
			AchievementManager.Instance.Achievement("ACH_MANTIS");
		}
		prevTime = Time.realtimeSinceStartup;
	}
	
	void HidePauseButton(bool hidden) {
		pauseButton.hidden = hidden;
		pauseIcon.hidden = hidden;		
	}
	
	void HideRetryButton(bool hidden) {	
		retryIcon.hidden = hidden;
		retryButton.hidden = hidden;
	}
	
	/// <summary>
	/// Undoes a placement. A slot creature goes back to its counter, the nuclear one clears
	/// specialBugOut. The creature is then destroyed and the bar redrawn, and the inactivity timer
	/// restarts.
	/// </summary>
	void ReturnBug(GameObject bugToReturn) {
		AchievementManager.Instance.ResetLevelFailCount();
		prevTime = Time.realtimeSinceStartup;
		inActiveTimer = 0.0f;
		if (bugToReturn.name == "-1") {
			specialBugOut = false;
			bugsOut--;
			if (bugsOut == 0) {
				explodeButton.hidden = true;
			}
		} else {
			bugsOut--;
			if (bugsOut == 0) {
				explodeButton.hidden = true;
			}
			bugCounters[int.Parse(bugToReturn.name)]++;
		}
		ShowBugBar();
		Destroy(bugToReturn);
		RefreshCounters();
	}
	
	/// <summary>
	/// Objects on the TouchTrigger layer keep it, so their touch colliders stay where the raycast
	/// in Update finds them.
	/// </summary>
	void SetLayerRecursively(GameObject target, int layer) {
		foreach (Transform child in target.GetComponentsInChildren<Transform>()) {
			if (child.gameObject.layer == LayerMask.NameToLayer("TouchTrigger")) {
				 continue;
			}
			child.gameObject.layer = layer;
		} 
	}
	
	/// <summary>
	/// Handler for bar buttons. A refused press (no stock left, or nuclear already out) unlocks the
	/// camera and buttons it just locked.
	/// </summary>
	void AddBug(GUISpriteOnOffButton sender) {	
		if (GameManager.Instance.runningSim) {
			return;
		}
		AchievementManager.Instance.ResetLevelFailCount();
		inActiveTimer = 0.0f;
		prevTime = Time.realtimeSinceStartup;
		if (GameManager.Instance.paused) {
			return;
		}
		GUIManager.Instance.buttonSafe = false;		
		CameraControl.Instance.locked = true;
		// Slot buttons are named by their index, which is at most two characters for up to 100
		// slots; a longer name means the nuclear button.
		if (sender.name.Length > 2) {
			bugSelectedId = -1;
			if (specialBugOut) {
				GUIManager.Instance.buttonSafe = true;
				CameraControl.Instance.locked = false;				
				return;
			}
			switch (sender.name) {
				case "nuclear":
					bugTypeToSpawn = LevelData.BugTypes.Nuclear;
					break;
			}
		} else {
			bugSelectedId = int.Parse(sender.name);
			if (bugCounters[ bugSelectedId ] == 0) {
				GUIManager.Instance.buttonSafe = true;
				CameraControl.Instance.locked = false;
				return;
			}
			bugTypeToSpawn = LevelData.Instance.bugs[int.Parse(sender.name)];
		}			
		// Clears the free-spot memory, so a blocked first drop of the new creature discards it.
		lastSafeMovePosition = Vector3.zero;				
		if (selectedBug) {
			DeselectBug();
		}
		spawningABug = true;
	}
	
	/// <summary>
	/// Removing the wheel component hides the timer UI.
	/// </summary>
	public void DeselectBug() {
		if (selectedBug != null) {	
			GUIManager.Instance.RemoveComponent(typeof(GUITimerWheel));
			selectedBug = null;
		}
	}
	
	/// <summary>
	/// Opens the timer wheel on a creature. The camera zooms out until it covers the creature's
	/// height: at y 9.5, (9.5 + 1) / 2 = 5.25, so a size of 5 grows to 5.25.
	/// </summary>
	void SelectBug(GameObject bug) {
		SoundManager.Instance.ClickSound();
		if ((bug.transform.position.y + 1.0f) / 2.0f > Camera.main.orthographicSize) {
			CameraControl.Instance.targetOrthographicSize = (bug.transform.position.y + 1.0f) / 2.0f;
		}			
		timerWheel = (GUITimerWheel)GUIManager.Instance.AddComponent(typeof(GUITimerWheel));
		timerWheel.CreateWheel(bug.transform, bug.GetComponent<Bug>().GetTimer());			
		selectedBug = bug;
		SoundManager.Instance.BugIntro(bug.GetComponent<Bug>().bugType);
	}
	
	/// <summary>
	/// Ends a successful placement: restores the HUD and unlocks the camera. The bar returns only
	/// if slots remain.
	/// </summary>
	void LetGoOfBug() {
		if (bugsOut < LevelData.Instance.bugs.Length) {
			ShowBugBar();
		}
		SoundManager.Instance.BugDrop(bugTypeToSpawn);
		PIPCam.Instance.Deactivate();
		HidePauseButton(false);
		CameraControl.Instance.locked = false;		
		if (explodeButton.hidden) {
			explodeButton.hidden = false;	
		}
		bugInHand = false;
	}	
	
	// Award points for the bugs left unused, if any remain
	public bool CheckBugsLeft() {
		// The nuclear creature counts in bugsOut, so with 3 slots, two slot creatures plus the
		// nuclear one make this return false.
		if (bugsOut == LevelData.Instance.bugs.Length) {
			return false;
		}
		StartCoroutine(AddLeftoverBugs());
		return true;
	}
	
	/// <summary>
	/// Scores leftover slots one at a time, then plays the win sound and opens the finished view.
	/// Every wait counts scaled time.
	/// </summary>
	IEnumerator AddLeftoverBugs() {
		countingBugs = true;
		ShowBugBar();	
		HidePauseButton(true);
		yield return new WaitForSeconds(0.8f);
		for (int i = 0; i < bugCounters.Length; i++) {
			// Scores 5000 per slot that has any left, not per creature: counters {2, 0, 1} give
			// 10000.
			if (bugCounters[i] > 0) {
				Vector3 pos = bugBarSprites[bugBarBgTiles + i * 2].clientTransform.position;
				SoundManager.Instance.PlaySound(SoundManager.Instance.extraBugSound, 1.0f);
				// The pop-up appears 150 px right of and 30 px below the slot button, scaled by
				// resRatio.
				pos.y -= 30.0f * GUIManager.resRatio;
				pos.x += 150.0f * GUIManager.resRatio;
				DataManager.Instance.currentScore += 5000;
				ScorePopUpManager.Instance.CreatePopUp("5000", true, pos, 160 * GUIManager.resRatio);
				bugBarSprites[bugBarBgTiles + 1 + i * 2].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				if (timers[ i ] != null) {
					timers[ i ].renderer.material = Library.Instance.timerMaterial;
				}
				yield return new WaitForSeconds(0.4f);	
				AchievementManager.Instance.Achievement("ACH_RESMANAGER");		
			}		
		}
		yield return new WaitForSeconds(0.8f);
		SoundManager.Instance.PlaySound(SoundManager.Instance.winSound, 1.0f);
		GUIManager.Instance.SwitchView(typeof(LevelFinishedGUI), true);		
	}
}
