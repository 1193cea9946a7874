/*
 * Shows a modal card that introduces a bug type, either as a notice about a newly met bug or as a
 * purchase offer. Init stores the type and mode, dims the screen and pops the background box in
 * with an elastic tween; when that tween completes it calls ShowDetails. ShowDetails fills in the
 * name, sprite and description from arrays indexed by the bug type and pops the buttons in after a
 * 2-second delay. The buttons' tween completion calls ReadyToClose, and CloseAndContinue ignores
 * presses until then. In purchase mode the shop button starts an Android in-app purchase, and the
 * result events lead to a message window and extra stored bugs.
 */
using UnityEngine;

public class NewBugGUI : GUIComponent
{
	private LevelData.BugTypes bugType;
	
	/// <summary>
	/// These three arrays are parallel and indexed by the integer value of LevelData.BugTypes, so
	/// their order must follow that enum; a slot holding an empty string has no name, sprite or
	/// description.
	/// </summary>
	private string[] bugNames = {"Ling", "Jonah" ,"Merlin" ,"Oz" ,"Fuzz", "Tempo", "Tempo", "Beans", string.Empty, "Explod-A-Toad"};
	private string[] bugSprites = {"bug_ladybird.png", "bug_spiky.png" ,"bug_snail.png" ,"bug_caterpillar.png" ,"bug_bee.png", "bug_walker.png", "bug_walker.png", "bug_wasp.png", string.Empty, "bug_toad.png"};
	private string[] bugDescriptions = {"looks innocent, but this is one\nangry bug ready to explode!", "on exploding, Jonah sends his\nspikes flying in all directions!" ,"Merlin creates a vortex\nsucking in anything nearby!" ,"Oz is sticky! Whatever he\ntouches, he will stick to." ,"Flies straight up! Has super\nstrength and lifts things.", "Tempo just keeps walking\nin the direction he's facing.", "Tempo just keeps walking\nin the direction he's facing.", "Beans has wings. He will float\nupwards... until he explodes.", string.Empty, "Devastate this area with an\nExploding Toad!"};
												
	private GUISprite box;
	
	private TextField titleText;
	
	public delegate void CloseCallback();
	/// <summary>
	/// Set through OnClose and called after the view has switched back to InGameGUI.
	/// </summary>
	private CloseCallback callback;
	
	/// <summary>
	/// Set only by ReadyToClose when a button's pop-in tween ends, about 2.5 seconds after
	/// ShowDetails; CloseAndContinue does nothing while it is false.
	/// </summary>
	private bool ready = false;
	
	private GUISprite sunburst;
	
	/// <summary>
	/// True for the shop offer opened by OptionsGUI.ShowShop, and false for a new-bug notice; it
	/// chooses the sound, the button layout and the cancel event.
	/// </summary>
	private bool purchasable;
	
	public NewBugGUI()
	{
		
	}
	
	/// <summary>
	/// The caller must call this right after switching to this view, as ShowShop does, because
	/// nothing is built until Init runs.
	/// </summary>
	public void Init(LevelData.BugTypes bugType, bool inAppPurchase = false)
	{
		this.bugType = bugType;
				
		purchasable = inAppPurchase;
		
		// The message sound plays only for the new-bug notice.
		if (!purchasable){
			SoundManager.Instance.PlaySound(MessageManager.Instance.messageSound, 1);
		}
		
		UITextureInfo info = GUIManager.Instance.GetTextureInfo("transparent_black.png");
		// Stretches a single 1x1 texel, taken one pixel inside the transparent black frame, over
		// the whole screen at depth 400 to dim everything behind the card.
		GUIManager.Instance.spriteUIs[info.uiIndex].addSprite(new Rect(0,0, Screen.width, Screen.height), new UVRect((int)info.frame.x + 1, (int)info.frame.y + 1, 1,1, GUIManager.Instance.spriteUIs[info.uiIndex].textureSize), 400);
		box = GUIManager.Instance.AddSprite("newbug_bg.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 390);
		
		box.SetOrigin(GUISprite.Origin.Center, true);
		// The position is set again because the origin has just been moved to the centre; negative
		// y puts the box at the screen centre, at depth 390.
		box.clientTransform.position = new Vector3(Screen.width * 0.5f, -Screen.height * 0.5f, 390);
		
		// Scale starts at zero and transform() applies it at once, so the box starts invisible
		// before it grows.
		box.clientTransform.localScale = Vector3.zero;
		box.transform();
		
		// Grows elastically to full size over 0.7 seconds, regardless of Time.timeScale. On
		// completion iTween calls ShowDetails by name on this object, so the method name must stay
		// in step with this string.
		iTween.ScaleTo(box.clientTransform.gameObject,
			iTween.Hash(
			"overridephysics", false, "scale", Vector3.one, "time", 0.7f, "easetype", iTween.EaseType.easeOutElastic, "elasticamplitude", 0.1f, "ignoretimescale", true, "sprite", box, "oncomplete", "ShowDetails", "oncompletetarget", gameObject
			));
	}
	
	private void ShowDetails()
	{
		// The sunburst sits behind the title at depth 300 and turns once every 10 seconds in an
		// endless loop.
		sunburst = GUIManager.Instance.AddSprite("sunburst.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 300, new Vector2(0,-170));
		sunburst.SetOrigin(GUISprite.Origin.Center, true);
		
		iTween.RotateBy(sunburst.clientTransform.gameObject, iTween.Hash("z", 1.0f, "looptype", iTween.LoopType.loop, "sprite", sunburst, "easetype", iTween.EaseType.linear, "time", 10.0f, "ignoretimescale", true));
		
		GUIManager.Instance.AddSprite("newbug_title.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 290, new Vector2(0,-170));
		
		// The title, sprite and description are looked up with the bug type cast to int as the
		// index.
		TextField title = TextManager.Instance.AddAlignedText(0, bugNames[(int)bugType], GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(0, -50), 2, 0.9f, 0.9f, 1);
		
		GUISprite bugSprite = GUIManager.Instance.AddSprite(bugSprites[(int)bugType], GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(0,-155));
		
		TextField description = TextManager.Instance.AddAlignedText(1, bugDescriptions[(int)bugType], GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(0, 95), 2, 0.9f, 0.85f, 1.1f);
				
		
		// When a sprite was created, it bounces from 0.7 scale up to its normal size.
		if (bugSprite != null) {
			bugSprite.SetOrigin(GUISprite.Origin.Center, true);
			
			iTween.ScaleFrom(bugSprite.clientTransform.gameObject, iTween.Hash("sprite", bugSprite, "time", 0.6f, 
				"easetype", iTween.EaseType.easeOutElastic, 
				"elasticamplitude", 1.0f,
				"scale", new Vector3(0.7f, 0.7f, 0.7f), "ignoretimescale", true));
		}
		
		// Each letter sprite starts at zero scale and pops in 0.03 seconds after the one before
		// it. For example, in a 10-letter name the last letter starts at 0.27 seconds.
		float delayInc = 0;
		if (title != null) {
			foreach (GUISprite sprite in title.sprites)  {
				sprite.clientTransform.localScale = Vector3.zero;
				sprite.SetOrigin(GUISprite.Origin.Center, true);
				
				iTween.ScaleTo(sprite.clientTransform.gameObject, 
					iTween.Hash("sprite", sprite, "scale", Vector3.one, "time", 0.6f, "easetype", 
					iTween.EaseType.easeOutElastic, "delay", delayInc, "ignoretimescale", true));
				delayInc += 0.03f;
			}
		}
				
		// The delay restarts at zero, so the description pops in at the same time as the title
		// rather than after it.
		delayInc = 0;
		foreach (GUISprite sprite in description.sprites) {
			sprite.clientTransform.localScale = Vector3.zero;
			sprite.SetOrigin(GUISprite.Origin.Center, true);
			
			iTween.ScaleTo(sprite.clientTransform.gameObject, 
				iTween.Hash("sprite", sprite, "scale", Vector3.one, "time", 0.6f, "easetype", 
				iTween.EaseType.easeOutElastic, "delay", delayInc, "ignoretimescale", true));
			delayInc += 0.03f;
		}
		
		// Notice mode uses one centred continue button and its play icon, both popping in after 2
		// seconds; the button's tween ends by calling ReadyToClose.
		if (!purchasable) {
			GUISpriteButton okButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(0, 185), GUIManager.SpriteType.Button, string.Empty);
			okButton.action = new GUIButtonTouchUpInside(CloseAndContinue);
			
			okButton.SetOrigin(GUISprite.Origin.Center, true);
			okButton.clientTransform.localScale = Vector3.zero;
			okButton.transform();
			
			iTween.ScaleTo(okButton.clientTransform.gameObject, 
				iTween.Hash("sprite", okButton, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, 
				"delay", 2.0f, "ignoretimescale", true, "oncomplete", "ReadyToClose", "oncompletetarget", gameObject));
			
			GUISprite playIcon = GUIManager.Instance.AddSprite("icon_play.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(0, 185));
			
			playIcon.SetOrigin(GUISprite.Origin.Center, true);
			playIcon.clientTransform.localScale = Vector3.zero;
			playIcon.transform();
			
			iTween.ScaleTo(playIcon.clientTransform.gameObject, 
				iTween.Hash("sprite", playIcon, "scale", Vector3.one, "time", 0.5f, "easetype", 
				iTween.EaseType.easeOutElastic, "delay", 2.0f, "ignoretimescale", true));
		} else {
			// Purchase mode puts a cancel button on the left at x -70 that closes the card, and a
			// shop button on the right at x 70 that buys. Both button tweens call ReadyToClose,
			// which only sets the flag.
			GUISpriteButton backButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(-70, 185), GUIManager.SpriteType.Button, string.Empty);
			backButton.action = new GUIButtonTouchUpInside(CloseAndContinue);
			
			backButton.SetOrigin(GUISprite.Origin.Center, true);
			backButton.clientTransform.localScale = Vector3.zero;
			backButton.transform();
			
			GUISprite backIcon = GUIManager.Instance.AddSprite("icon_cancel.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(-70, 185));
			
			backIcon.SetOrigin(GUISprite.Origin.Center, true);
			backIcon.clientTransform.localScale = Vector3.zero;
			backIcon.transform();
			
			iTween.ScaleTo(backButton.clientTransform.gameObject, 
				iTween.Hash("sprite", backButton, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, 
				"delay", 2.0f, "ignoretimescale", true, "oncomplete", "ReadyToClose", "oncompletetarget", gameObject));
			
			iTween.ScaleTo(backIcon.clientTransform.gameObject, 
				iTween.Hash("sprite", backIcon, "scale", Vector3.one, "time", 0.5f, "easetype", 
				iTween.EaseType.easeOutElastic, "delay", 2.0f, "ignoretimescale", true));
			
			
			GUISpriteButton okButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2( 70, 185), GUIManager.SpriteType.Button, string.Empty);
			okButton.action = new GUIButtonTouchUpInside(PurchaseBug);
			
			okButton.SetOrigin(GUISprite.Origin.Center, true);
			okButton.clientTransform.localScale = Vector3.zero;
			okButton.transform();
			
			GUISprite okIcon = GUIManager.Instance.AddSprite("icon_shop.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(70, 185));
			
			okIcon.SetOrigin(GUISprite.Origin.Center, true);
			okIcon.clientTransform.localScale = Vector3.zero;
			okIcon.transform();
			
			iTween.ScaleTo(okButton.clientTransform.gameObject, 
				iTween.Hash("sprite", okButton, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, 
				"delay", 2.0f, "ignoretimescale", true, "oncomplete", "ReadyToClose", "oncompletetarget", gameObject));
			
			iTween.ScaleTo(okIcon.clientTransform.gameObject, 
				iTween.Hash("sprite", okIcon, "scale", Vector3.one, "time", 0.5f, "easetype", 
				iTween.EaseType.easeOutElastic, "delay", 2.0f, "ignoretimescale", true));
		}
		
	}
	
	/// <summary>
	/// Switches to the loader wheel, starts the purchase of the product id, and then subscribes to
	/// the three result events. Every result handler unsubscribes through RemoveIAPListeners, so
	/// the subscriptions do not pile up across repeated purchases.
	/// </summary>
	private void PurchaseBug(GUISpriteButton sender) {
		GUIManager.Instance.SwitchView(typeof(LoaderWheelGUI), true);
		
		IABAndroid.purchaseProduct("nuclearbugs3");
					  
		IABAndroidManager.purchaseSucceededEvent += PurchaseSuccess;
		IABAndroidManager.purchaseCancelledEvent += PurchaseFailed;
		IABAndroidManager.purchaseFailedEvent += PurchaseFailed;
	}
	
	/// <summary>
	/// The success event carries only a message, so this forwards to the three-argument overload
	/// with a fixed identifier, the message as the receipt and a quantity of 1.
	/// </summary>
	private void PurchaseSuccess(string msg) {
		PurchaseSuccess("nb3", msg, 1);
	}
	
	private void RemoveIAPListeners() {
		IABAndroidManager.purchaseSucceededEvent -= PurchaseSuccess;
		IABAndroidManager.purchaseCancelledEvent -= PurchaseFailed;
		IABAndroidManager.purchaseFailedEvent -= PurchaseFailed;
	}
	
	/// <summary>
	/// Callback for the result window: the button choice is ignored and CloseAndContinue runs with
	/// no sender.
	/// </summary>
	private void BackToGame(bool agree) {
		CloseAndContinue(null);
	}
	
	private void PurchaseFailed(string error) {
		RemoveIAPListeners();
		
		Flurry.logEvent("purchase_failed");
		
		// currentView is read right after SwitchView, so this depends on the switch taking effect
		// at once.
		GUIManager.Instance.SwitchView(typeof(GenericWindowGUI), true);
		GenericWindowGUI gui = (GUIManager.Instance.currentView as GenericWindowGUI);
		gui.Init("Purchase failed", BackToGame, false ,true);
	}
	
	private void PurchaseSuccess(string productidentifier, string receipt, int quantity) {
		RemoveIAPListeners();
		
		Flurry.logEvent("purchase_success");
		
		GUIManager.Instance.SwitchView(typeof(GenericWindowGUI), true);
		GenericWindowGUI gui = (GUIManager.Instance.currentView as GenericWindowGUI);
		gui.Init("Purchase Success!", BackToGame, false , true);
		
		// Adds 3 to the stored NuclearBugs count, or stores 3 when the key is absent; for example,
		// a stored 2 becomes 5.
		int extra = 0;
		if (PlayerPrefs.HasKey("NuclearBugs")){
			extra = PlayerPrefs.GetInt("NuclearBugs") + 3;
		} else {
			extra = 3;
		}
		PlayerPrefs.SetInt("NuclearBugs", extra);
	}
	
	public void ReadyToClose() {
		ready = true;
	}
	
	/// <summary>
	/// Switches back to InGameGUI first, then runs the registered callback, and then clears the
	/// game's paused flag.
	/// </summary>
	private void CloseAndContinue(GUISpriteButton sender)
	{
		if (!ready)
			return;
		
		if (purchasable) {
			Flurry.logEvent("cancel_toad");
		}
		
		GUIManager.Instance.SwitchView(typeof(InGameGUI), true);
		
		if (callback != null)
			callback();
		
		GameManager.Instance.paused = false;
	}
	
	/// <summary>
	/// Register the callback after Init; a later call replaces the earlier one.
	/// </summary>
	public void OnClose(CloseCallback closeCallback)
	{
		callback = closeCallback;
	}
}
