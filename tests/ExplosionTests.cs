/*
 * Plays levels through scripted taps, drags and timed waits, then checks what an explosion does:
 * which blocks remain, how the score and bonuses add up, and when retry and the finish screen
 * appear. Each test reads the scene after fixed delays, so the Wait amounts mark moments that the
 * game's timers must already have passed or not yet reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExplosionTests : GameTest {
	static PhysicsBlock[] Blocks() {
		// Only components on active objects still in the scene are found, so blocks under inactive
		// objects or prefab templates are never counted.
		return (PhysicsBlock[])Object.FindObjectsOfType(typeof(PhysicsBlock));
	}

	[Fact]
	public void ExplodeBlastsTheBlocksWithinReachAndScoresThem() {
		StartFirstLevel();
		DragFromSlot(0, "200 250", "614 250");
		// After this tap the pause and explode icons are gone and the bug bar has slid off the
		// left edge, so this tap sets off the explosion.
		Run("tap 944 62");
		Wait(0.5f);
		Assert.Null(Shown("icon_pause.png"));
		Assert.Null(Shown("button_explode.png"));
		Assert.True(Centre("bugbar_ladybird.png").x < 0);
		Assert.NotNull(Shown("Score 0"));
		Assert.DoesNotContain("block", Player.Run("objects"));
		Assert.DoesNotContain("nodrop", Player.Run("objects"));
		// The restart icon is absent 1.0 s after the tap and present at 1.3 s, which pins down
		// when it appears.
		Wait(0.5f);
		Assert.Null(Shown("icon_restart.png"));
		Wait(0.3f);
		Assert.NotNull(Shown("icon_restart.png"));
		Assert.Equal(4, Blocks().Length);
		Wait(0.3f);
		Assert.Equal(12, Blocks().Single().transform.position.x);
		Assert.Equal(400, DataManager.Instance.currentScore);
		Assert.NotNull(Shown("200"));
		Assert.NotNull(Shown("Score 400"));
	}

	[Fact]
	public void RetryPutsBackTheLevelAndItsCreaturesForASecondExplosion() {
		StartFirstLevel();
		DragFromSlot(0, "200 250", "614 250");
		DragFromSlot(0, "200 400", "300 400");
		Run("tap 944 62");
		Wait(1.3f);
		// Tapped 1.3 s after the explosion, once retry is offered: the level returns with score 0,
		// four blocks, time stopped, and both creatures back at their placed screen x and timer.
		Run("tap 968 56");
		Wait(0.1f);
		Assert.Equal(0, DataManager.Instance.currentScore);
		Assert.Null(Shown("200"));
		Assert.Equal(4, Blocks().Length);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { 1.5f, 1.5f }, Bugs().Select(b => b.GetTimer()));
		Assert.Equal(new float[] { 614, 300 }, Bugs().Select(b => (float)System.Math.Round(Camera.main.WorldToScreenPoint(b.transform.position).x)));
		Assert.EndsWith("dimmed", Shown("bugbar_ladybird.png"));
		Assert.DoesNotContain("dimmed", Shown("bugbar_spiky.png"));
		Run("tap 944 62");
		Wait(2);
		Assert.Single(Blocks());
		Assert.Equal(400, DataManager.Instance.currentScore);
	}

	[Fact]
	public void EachUnusedSlotAddsItsBonusOnceThenTheLevelFinishes() {
		Tap("playbutton.png");
		Wait(0.1f);
		Run("tap 572 384");
		for (int i = 0; i < 3; i++) {
			Wait(3.5f);
			Tap("button_yellow.png");
		}
		Wait(0.5f);
		DragFromSlot(0, "200 250", "614 250");
		Assert.EndsWith("dimmed", Shown("bugbar_snail.png"));
		Run("tap 944 62");
		Wait(3.3f);
		Assert.NotNull(Shown("5000"));
		Assert.Contains("ACH_RESMANAGER", PlayerPrefs.GetString("achievements"));
		Assert.EndsWith("dimmed", Shown("bugbar_snail.png"));
		Wait(1.2f);
		Assert.Contains(SoundManager.Instance.winSound, SoundManager.Instance.audio.played);
		Assert.IsType<LevelFinishedGUI>(GUIManager.Instance.currentView);
		Wait(0.1f);
		Assert.NotNull(Shown("Score 10500"));
		Tap("button_yellow.png");
		Assert.IsType<EpisodeSelectGUI>(GUIManager.Instance.currentView);
		Assert.Empty(Blocks());
	}

	[Fact]
	public void WithEverySlotUsedTheLevelFinishesAtOnce() {
		StartFirstLevel();
		DragFromSlot(0, "200 250", "614 250");
		DragFromSlot(1, "200 400", "300 400");
		Run("tap 944 62");
		Wait(3.1f);
		Assert.IsType<LevelFinishedGUI>(GUIManager.Instance.currentView);
		// When every slot was used, no achievement is stored, unlike the bonus test above.
		Assert.Equal("", PlayerPrefs.GetString("achievements"));
	}
}
