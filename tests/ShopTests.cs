/*
 * Checks the pause menu and the shop: pausing stops time and drags; resume, restart and exit each
 * leave the right state; and buying the nuclear creature changes a NuclearBugs count kept in
 * PlayerPrefs. Pause and OpenShop tap fixed screen points, so each test calls them only from a
 * running level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest {
	static void Pause() {
		Run("tap 972 716");
		Wait(0.1f);
	}

	// Pause, shop, and the purchasable NewBugGUI grown in.
	static void OpenShop() {
		Pause();
		Run("tap 692 384");
		// Waits 3.5 s so the purchase window has finished growing before its buttons are tapped.
		Wait(3.5f);
	}

	[Fact]
	public void PauseStopsTimeAndTouchesThenResumeRestartAndExitWork() {
		StartFirstLevel();
		DragFromSlot(0, "200 400", "300 400");
		Pause();
		Assert.True(GameManager.Instance.paused);
		Assert.Equal(0, Time.timeScale);
		// A drag while paused places nothing.
		DragFromSlot(1, "200 500", "500 500");
		Assert.Single(Bugs());
		Run("tap 332 384");
		Assert.False(GameManager.Instance.paused);
		// Resuming unpauses the game, but the time scale stays 0 and drags work again.
		Assert.Equal(0, Time.timeScale);
		Assert.Null(Shown("icon_menu.png"));
		DragFromSlot(1, "200 500", "500 500");
		Assert.Equal(2, Bugs().Length);
		Pause();
		Run("tap 452 384");
		Wait(0.1f);
		Assert.Empty(Bugs());
		Assert.False(GameManager.Instance.paused);
		Assert.Null(Shown("icon_menu.png"));
		Assert.DoesNotContain("dimmed", Shown("bugbar_spiky.png"));
		Pause();
		Run("tap 572 384");
		Wait(0.1f);
		Assert.IsType<MenuGUI>(GUIManager.Instance.currentView);
		Assert.Empty(Object.FindObjectsOfType(typeof(PhysicsBlock)));
		// Exiting to the menu clears the blocks and puts the time scale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ShopCancelKeepsTheGameAndAnUnpaidPurchaseGrantsNothing() {
		StartFirstLevel();
		DragFromSlot(0, "200 400", "300 400");
		OpenShop();
		Assert.NotNull(Shown("Explod-A-Toad"));
		Tap("icon_cancel.png");
		Assert.IsType<InGameGUI>(GUIManager.Instance.currentView);
		Assert.False(GameManager.Instance.paused);
		Assert.Single(Bugs());
		OpenShop();
		Tap("icon_shop.png");
		Wait(0.1f);
		Assert.NotNull(Shown("loader_wheel.png"));
		Wait(1.7f);
		Assert.NotNull(Shown("Purchase failed"));
		Wait(1.5f);
		Tap("button_yellow.png");
		Wait(0.1f);
		Assert.IsType<InGameGUI>(GUIManager.Instance.currentView);
		Assert.False(PlayerPrefs.HasKey("NuclearBugs"));
		Assert.Null(Shown("bugbar_toad.png"));
	}

	[Fact]
	public void APaidPurchaseAddsThreeAndTheNuclearCreatureIsOutOneAtATime() {
		PlayerPrefs.SetInt("NuclearBugs", 2);
		StartFirstLevel();
		OpenShop();
		// Makes the next purchase answer as paid; without this call the purchase fails, as in the
		// test above.
		IABAndroidManager.AnswerNextPaid();
		Tap("icon_shop.png");
		Wait(1.7f);
		Assert.NotNull(Shown("Purchase Success!"));
		// The starting 2 plus the three bought gives 5.
		Assert.Equal(5, PlayerPrefs.GetInt("NuclearBugs"));
		Wait(1.5f);
		Tap("button_yellow.png");
		Wait(0.1f);
		Assert.NotNull(Shown("bugbar_toad.png"));
		Assert.NotNull(Shown("5"));
		Run("down 43 55", "move 200 400", "move 300 400", "up");
		Assert.Equal(LevelData.BugTypes.Nuclear, Bugs()[0].bugType);
		Assert.EndsWith("dimmed", Shown("bugbar_toad.png"));
		// With the one nuclear creature already out and its slot dimmed, a second drag places
		// nothing.
		Run("down 43 55", "move 200 300", "move 500 300", "up");
		Assert.Single(Bugs());
		Run("down 300 400", "wait 0.3", "move 60 400", "up");
		Assert.Empty(Bugs());
		Assert.DoesNotContain("dimmed", Shown("bugbar_toad.png"));
		Run("down 43 55", "move 200 614", "move 307 614", "up");
		Assert.Equal(200, Camera.main.WorldToScreenPoint(Bugs().Single().transform.position).x, 1);
		Assert.EndsWith("dimmed", Shown("bugbar_toad.png"));
		Pause();
		Run("tap 452 384");
		Wait(0.1f);
		Assert.Empty(Bugs());
		Assert.DoesNotContain("dimmed", Shown("bugbar_toad.png"));
		Run("down 43 55", "move 200 400", "move 300 400", "up", "tap 944 62");
		Wait(4);
		// Placing, putting back and restarting used none; only the explosion took one, leaving 4
		// of the 5.
		Assert.Equal(4, PlayerPrefs.GetInt("NuclearBugs"));
	}
}
