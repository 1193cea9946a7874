/*
 * Shows a modal message window over a dimmed screen. Init draws the backdrop and the window, then
 * scales the window up from zero; when that tween ends, iTween sends ShowDetails to this
 * component's GameObject. ShowDetails adds the message text and then either one button or a pair
 * of buttons, all scaled in from zero. Pressing a button passes false (Close) or true (Agree) to
 * the stored callback. ShowDetails reads message, confirmation and animateTextIn, so Init must set
 * them before the window tween completes.
 */
using UnityEngine;

public class GenericWindowGUI : GUIComponent
{
	/// <summary>
	/// The result is true only from the agree button of a confirmation box; every other button
	/// passes false.
	/// </summary>
	public delegate void OnClose(bool result);
	
	public string message;
	public OnClose callback;
	public GUISprite box;
	/// <summary>
	/// When true, ShowDetails builds a cancel/agree pair instead of a single button.
	/// </summary>
	private bool confirmation;
	private bool animateTextIn;
	
	
	/// <summary>
	/// confirmBox picks two buttons or one, and animateText picks whether the letters pop in one by
	/// one or appear at once.
	/// </summary>
	public void Init(string msg, OnClose closeCallback, bool confirmBox = false, bool animateText = true)
	{
		message = msg;
		callback = closeCallback;
		confirmation = confirmBox;
		animateTextIn = animateText;
		
		//have the background be a big square
		UITextureInfo texInfo = GUIManager.Instance.GetTextureInfo("transparent_black.png");
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		
		// Takes a 1x1 texel one pixel inside the atlas frame and stretches it over the whole
		// screen, at depth 300 against the window's 200.
		GUIManager.Instance.spriteUIs[texInfo.uiIndex].addSprite(rect, new UVRect((int)texInfo.frame.x + 1, (int)texInfo.frame.y + 1, 1, 1, GUIManager.Instance.spriteUIs[texInfo.uiIndex].textureSize), 300);
		
		box = GUIManager.Instance.AddSprite("generic_window.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 200);
		box.SetOrigin(GUISprite.Origin.Center);
		box.clientTransform.position = new Vector3(Screen.width * 0.5f, -Screen.height * 0.5f, 200);
		// Starting at zero scale lets the tween below grow the window to full size.
		box.clientTransform.localScale = Vector3.zero;
		box.transform();
		// Setting ignoretimescale keeps the tween running when Time.timeScale is zero. Its
		// oncomplete calls ShowDetails, so the text and buttons appear only after the window has
		// grown.
		iTween.ScaleTo(box.clientTransform.gameObject, iTween.Hash("overridephysics", false, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "elasticamplitude", 0.1f, "ignoretimescale", true, "sprite", box, "oncomplete", "ShowDetails", "oncompletetarget", this.gameObject));
	}
	
	
	
	void ShowDetails()
	{
		TextField tf = TextManager.Instance.AddAlignedText(1, message, GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(0, 0), 2);
		
		//animate each popping in or skip to the buttons
		float delay = 0;
		if (animateTextIn)
		{	
			foreach (GUISprite letter in tf.sprites)
			{
				letter.clientTransform.localScale = Vector3.zero;
				letter.SetOrigin (GUISprite.Origin.Center);
				iTween.ScaleTo(letter.clientTransform.gameObject, iTween.Hash("sprite", letter, "scale", Vector3.one, "time", 0.6f, "easetype", iTween.EaseType.easeOutElastic, "delay", delay, "ignoretimescale", true));
				delay += 0.03f;
			}
		}
		
		if (confirmation)
		{
			// The pair sits 100 units left and right of centre, 115 units off the middle: cancel
			// on the left, agree on the right.
			float buttonOffset = 100;
			
			GUISpriteButton sButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(-buttonOffset, 115), GUIManager.SpriteType.Button, string.Empty);
			sButton.action = new GUIButtonTouchUpInside(Close);
			sButton.SetOrigin(GUISprite.Origin.Center);
			sButton.clientTransform.localScale = Vector3.zero;
			sButton.transform();

			// The icon uses the same offset as its button, with depth -2 against the button's -1.
			GUISprite icon = GUIManager.Instance.AddSprite("icon_cancel.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(-buttonOffset, 115));
			icon.SetOrigin(GUISprite.Origin.Center);
			icon.clientTransform.localScale = Vector3.zero;
			icon.transform();

			// The 0.6 s delay holds the buttons back until the window text has begun appearing.
			iTween.ScaleTo(sButton.clientTransform.gameObject, iTween.Hash("sprite", sButton, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.6f, "ignoretimescale", true, "oncomplete", "ReadyToClose", "oncompletetarget", this.gameObject));
			iTween.ScaleTo(icon.clientTransform.gameObject, iTween.Hash("sprite", icon, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.6f, "ignoretimescale", true));
			
			
			GUISpriteButton sButton2 = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(buttonOffset, 115), GUIManager.SpriteType.Button, string.Empty);
			sButton2.action = new GUIButtonTouchUpInside(Agree);
			sButton2.SetOrigin(GUISprite.Origin.Center);
			sButton2.clientTransform.localScale = Vector3.zero;
			sButton2.transform();

			GUISprite icon2 = GUIManager.Instance.AddSprite("icon_agree.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(buttonOffset, 115));
			icon2.SetOrigin(GUISprite.Origin.Center);
			icon2.clientTransform.localScale = Vector3.zero;
			icon2.transform();

			iTween.ScaleTo(sButton2.clientTransform.gameObject, iTween.Hash("sprite", sButton2, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.6f, "ignoretimescale", true, "oncomplete", "ReadyToClose", "oncompletetarget", this.gameObject));
			iTween.ScaleTo(icon2.clientTransform.gameObject, iTween.Hash("sprite", icon2, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.6f, "ignoretimescale", true));
		
		}
		else
		{
			// The single button sits centred at offset 115 and, like cancel, calls Close.
			GUISpriteButton sButton = (GUISpriteButton)GUIManager.Instance.AddSprite("button_yellow.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -1, new Vector2(0, 115), GUIManager.SpriteType.Button, string.Empty);
			sButton.action = new GUIButtonTouchUpInside(Close);
			sButton.SetOrigin(GUISprite.Origin.Center);
			sButton.clientTransform.localScale = Vector3.zero;
			sButton.transform();

			GUISprite icon = GUIManager.Instance.AddSprite("icon_play.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -2, new Vector2(0, 115));
			icon.SetOrigin(GUISprite.Origin.Center);
			icon.clientTransform.localScale = Vector3.zero;
			icon.transform();

			iTween.ScaleTo(sButton.clientTransform.gameObject, iTween.Hash("sprite", sButton, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.6f, "ignoretimescale", true, "oncomplete", "ReadyToClose", "oncompletetarget", this.gameObject));
			iTween.ScaleTo(icon.clientTransform.gameObject, iTween.Hash("sprite", icon, "scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic, "delay", 0.6f, "ignoretimescale", true));
		}
		
		
		
	}
	
	/// <summary>
	/// Runs when the agree button is pressed, after the callback was set by Init.
	/// </summary>
	void Agree(GUISpriteButton sender)
	{
		callback(true);
	}
	
	/// <summary>
	/// Wired to both the cancel button and the single button, so each of them reports false.
	/// </summary>
	void Close(GUISpriteButton sender)
	{
		callback(false);
	}
}
