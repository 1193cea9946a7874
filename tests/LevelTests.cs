/*
 * Checks placing creatures from the bug bar into the first level: new-creature introductions,
 * drops on blocked spots or over the bar, moving and scrolling, the fuse wheel, the tutorial text
 * and the idle achievement. Screen positions come from Camera.main.WorldToScreenPoint and are
 * compared to one decimal place through the precision argument of Assert.Equal.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	static int PassiveClocks() {
		// The count drops from 2 to 1 when one of the two slots is used, so it follows the slots
		// still waiting in the bar.
		return ((TimerSprite[])Object.FindObjectsOfType(typeof(TimerSprite))).Count(t => t.passiveTimer);
	}

	[Fact]
	public void NewBugTypesAreIntroducedOnceAndClearDataBringsTheIntroBack() {
		Tap("playbutton.png");
		Wait(0.1f);
		Run("tap 452 384");
		Assert.Contains(MessageManager.Instance.messageSound, SoundManager.Instance.audio.played);
		Wait(1);
		Assert.NotNull(Shown("Ling"));
		Assert.NotNull(Shown("bug_ladybird.png"));
		Wait(1.8f);
		Tap("button_yellow.png");
		Assert.IsType<NewBugGUI>(GUIManager.Instance.currentView);
		Wait(1);
		Tap("button_yellow.png");
		Wait(1);
		Assert.NotNull(Shown("Jonah"));
		Wait(3);
		Tap("button_yellow.png");
		Assert.IsType<InGameGUI>(GUIManager.Instance.currentView);
		// On the second visit the same level opens straight into play, because the creature was
		// already introduced; ClearData makes the intro screen come back.
		GameManager.Instance.BackToMenu(true);
		Wait(0.1f);
		Run("tap 452 384");
		Assert.IsType<InGameGUI>(GUIManager.Instance.currentView);
		DataManager.Instance.ClearData();
		GameManager.Instance.BackToMenu(true);
		Wait(0.1f);
		Run("tap 452 384");
		Assert.IsType<NewBugGUI>(GUIManager.Instance.currentView);
	}

	[Fact]
	public void DragFromTheBarPlacesACreatureWithItsSlotsTimerAndEmptySlotsDim() {
		StartFirstLevel();
		Assert.NotNull(Shown("bugbar_ladybird.png"));
		Assert.Equal(2, PassiveClocks());
		DragFromSlot(1, "200 400", "300 400");
		Bug spiky = Bugs().Single();
		Assert.Equal(LevelData.BugTypes.Spiky, spiky.bugType);
		Assert.Equal(3, spiky.GetTimer());
		Assert.Equal(300, Camera.main.WorldToScreenPoint(spiky.transform.position).x, 1);
		Assert.EndsWith("dimmed", Shown("bugbar_spiky.png"));
		Assert.Equal(1, PassiveClocks());
		Assert.NotNull(Shown("button_explode.png"));
		DragFromSlot(0, "200 300", "500 300");
		Wait(0.5f);
		Assert.True(Centre("bugbar_ladybird.png").x < 0);
	}

	[Fact]
	public void ABlockedDropFallsBackToTheLastFreeSpotOrIsDiscarded() {
		StartFirstLevel();
		DragFromSlot(0, "307 614");
		Assert.Empty(Bugs());
		// The drag passes the free spot at x 200 before stopping on the blocked one at 307, where
		// the no-entry icon shows; on release the creature lands at 200.
		Run("down 43 713", "move 200 614", "move 307 614");
		Assert.NotNull(Shown("icon_no_entry.png"));
		Run("up");
		Assert.Equal(200, Camera.main.WorldToScreenPoint(Bugs().Single().transform.position).x, 1);
		Assert.Null(Shown("icon_no_entry.png"));
	}

	[Fact]
	public void ReleasedOverTheBarTheDragIsCancelled() {
		StartFirstLevel();
		DragFromSlot(1, "200 400", "50 400");
		Assert.Empty(Bugs());
		Assert.DoesNotContain("dimmed", Shown("bugbar_spiky.png"));
	}

	[Fact]
	public void APlacedCreatureIsDraggedElsewhereAndTheCameraScrollsAtTheEdge() {
		StartFirstLevel();
		DragFromSlot(0, "200 400", "300 400");
		float cameraX = Camera.main.transform.position.x;
		// Holding for 0.3 s before moving picks up a creature that is already placed; the move to
		// x 1010, near the right edge, then scrolls the camera by more than one unit.
		Run("down 300 400", "wait 0.3", "move 500 400");
		Assert.Equal(500, Camera.main.WorldToScreenPoint(Bugs().Single().transform.position).x, 1);
		Run("move 1010 400", "wait 0.5", "up");
		Assert.True(Camera.main.transform.position.x > cameraX + 1);
	}

	[Fact]
	public void ACreatureDraggedBackOverTheBarReturnsToItsSlot() {
		StartFirstLevel();
		DragFromSlot(1, "200 400", "300 400");
		Run("down 300 400", "wait 0.3", "move 60 400");
		Assert.NotNull(Shown("icon_put_back.png"));
		Run("up");
		Wait(0.1f);
		Assert.Empty(Bugs());
		Assert.DoesNotContain("dimmed", Shown("bugbar_spiky.png"));
		Assert.Null(Shown("button_explode.png"));
	}

	[Fact]
	public void ATapOpensTheTimerWheelWhoseTurnSetsTheTimerInHalfSecondSteps() {
		StartFirstLevel();
		DragFromSlot(0, "200 400", "300 400");
		Run("tap 300 400");
		Wait(1);
		Assert.NotNull(Shown("frame 707,198"));
		// Split leaves one more piece than there are matches, so subtracting one counts the
		// frames; the count rises from 3 to 4 as the wheel turns.
		Assert.Equal(3, Player.Run("screen").Split("frame 268,201").Length - 1);
		// Dragging round the wheel gives timer 2 at one point and 6 at another, both whole
		// multiples of the half-second step.
		Run("down 302 480", "move 380 397");
		Assert.Equal(2, Bugs().Single().GetTimer());
		Wait(1);
		Assert.NotNull(Shown("frame 707,264"));
		Assert.Equal(4, Player.Run("screen").Split("frame 268,201").Length - 1);
		Assert.Contains(SoundManager.Instance.tickSound, SoundManager.Instance.audio.played);
		Run("move 222 397", "up");
		Assert.Equal(6, Bugs().Single().GetTimer());
		// A tap away from the creature closes the wheel.
		Run("tap 700 600");
		Assert.Null(Shown("frame 3,185"));
	}

	[Fact]
	public void TheTutorialShowsItsStepsAndPlacingACreatureMovesOn() {
		StartFirstLevel();
		Assert.NotNull(Shown("Drag a bug from the bar into the level"));
		DragFromSlot(0, "200 400", "300 400");
		Wait(0.1f);
		Assert.Null(Shown("Drag a bug from the bar into the level"));
		Assert.NotNull(Shown("Tap a bug to set its fuse"));
	}

	[Fact]
	public void TwoMinutesWithoutATouchUnlockTheMantis() {
		StartFirstLevel();
		// The idle achievement is not yet given at 115 s but is given by 121 s.
		Wait(115);
		Assert.DoesNotContain("ACH_MANTIS", PlayerPrefs.GetString("achievements"));
		Wait(6);
		Assert.Contains("ACH_MANTIS", PlayerPrefs.GetString("achievements"));
	}
}
