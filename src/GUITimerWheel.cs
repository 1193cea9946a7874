/*
 * Draws a circular timer picker that follows a target transform on screen. The picker has a
 * background, 15 segment sprites spaced 22.5° apart, a rotating handle, and a label frame taken
 * from a texture atlas. CreateWheel must run first: it parents every sprite to a holder, hides all
 * but the background and tweens the background in. When that tween ends, WheelInShowRest reveals
 * the rest and sets ready. Update moves the holder with the target each frame, and SelectPosition
 * turns a pointer position into a time in half-second steps.
 */
using UnityEngine;

public class GUITimerWheel : GUIComponent
{
	
	GUISprite[] pieces;
	GUISprite wheelBg;
	GUISprite timeTxt;
	GUISprite handle;
	bool ready = false;
	
	float initialTime, angle;
	Transform target, holder;
	
	public void CreateWheel(Transform bugTransform, float initTimer)
	{
		target = bugTransform;
		
		Vector3 pos = target.position;
		pos.z = 0;
		Vector3 bugPos = Camera.main.WorldToScreenPoint(pos);
		
		
		
		holder = new GameObject("Timer Wheel Container").transform;
		// The holder's y is stored as a negative distance from the top of the screen; GetBounds
		// adds Screen.height back to undo this.
		holder.position = new Vector3(bugPos.x, -(Screen.height - bugPos.y), 0);
		
		// One step per half second and per 22.5° segment, so an initTimer of 3.2 gives step 6.
		int timerStep = Mathf.FloorToInt(initTimer * 2f);
		
		Vector2 actualPos = new Vector2((Screen.width * 0.5f - bugPos.x) / GUIManager.resRatio, -(Screen.height * 0.5f - bugPos.y) / GUIManager.resRatio);
		
		handle = GUIManager.Instance.AddAlignedSprite(GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -actualPos + new Vector2(7, 40), 206, 184, 16, 87, 1);
		handle.SetOrigin(GUISprite.Origin.Bottom, false);
		handle.clientTransform.parent = holder;
		handle.clientTransform.localPosition = new Vector3(0, 0, -1);
		
		
		initialTime = initTimer;
		
		wheelBg = GUIManager.Instance.AddAlignedSprite(GUIManager.HAlign.Center, GUIManager.VAlign.Middle, -actualPos + new Vector2(89, 89), 3, 185, 178, 178, 5);
		// Zero scale lets the elastic tween grow the wheel from nothing; its oncomplete callback
		// calls WheelInShowRest.
		wheelBg.clientTransform.localScale = Vector3.zero;
		wheelBg.clientTransform.parent = holder;
		wheelBg.clientTransform.localPosition = new Vector3(2, -3, 0);
		wheelBg.SetOrigin(GUISprite.Origin.Center, false);
		
		iTween.ScaleTo(wheelBg.clientTransform.gameObject, iTween.Hash("ignoretimescale", true, "scale", Vector3.one, "sprite", wheelBg, "time", 0.6f, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", "WheelInShowRest", "oncompletetarget", gameObject));
		
		pieces = new GUISprite[15];
		for(int i = 0; i < pieces.Length; i ++)
		{
			
			pieces[i] = GUIManager.Instance.AddAlignedSprite(GUIManager.HAlign.Center, GUIManager.VAlign.Middle, new Vector2(37.5f, 13) - actualPos, 268, 201, 77, 30, 4);
			// Segment i is turned 22.5° clockwise per index, starting from a 90° offset.
			pieces[i].clientTransform.rotation = Quaternion.Euler(0, 0, -22.5f * i + 90);
			pieces[i].clientTransform.parent = holder;
			pieces[i].clientTransform.localPosition = Vector3.zero;
			pieces[i].transform();
			pieces[i].hidden = true;
			
		}
		
		
		timeTxt = GUIManager.Instance.AddAlignedSprite(GUIManager.HAlign.Center, GUIManager.VAlign.Middle, - actualPos - new Vector2(0, 125), 707, 0, 154, 66, 3);

		// Each atlas column is 154 px wide and holds 9 frames of 66 px. Step 10 gives column 1 and
		// row 1, so tx 861 and ty 66.
		int tx = 707 + Mathf.FloorToInt(timerStep/9f) * 154;
		int ty = 66 * (timerStep % 9);


		timeTxt.SetOrigin(GUISprite.Origin.Center, false);
		timeTxt.clientTransform.parent = holder;

		if(bugPos.y < -Screen.height * 0.5f)
			timeTxt.clientTransform.localPosition = new Vector3(0, wheelBg.height * 0.5f + timeTxt.height *0.5f, 1);
		else
			timeTxt.clientTransform.localPosition = new Vector3(0,-(wheelBg.height * 0.5f + timeTxt.height *0.5f), 1);

		timeTxt.uvFrame = new UVRect(tx, ty, 154, 66, GUIManager.Instance.textureSizes[0]);

		handle.clientTransform.rotation = Quaternion.Euler(0, 0, -22.5f * timerStep);
		
		handle.transform();
		handle.hidden = true;
		timeTxt.hidden = true;
	}
	
	void WheelInShowRest()
	{		
		if(wheelBg != null)
		{
			timeTxt.hidden = false;
			handle.hidden = false;
			
			ready = true;
			for(int i = 0; i < pieces.Length; i ++)
			{
				// Only the segments below the initial step count are shown.
				pieces[i].hidden = i >= Mathf.FloorToInt(initialTime * 2f);
			}
		}
	}
	
	public void Update()
	{
		Vector3 pos = target.position;
		pos.z = 0;
		Vector3 bugPos = Camera.main.WorldToScreenPoint(pos);
		
		// The label goes above the wheel when the target is in the lower half of the screen, and
		// below it otherwise.
		if(bugPos.y < Screen.height * 0.5f)		
			timeTxt.clientTransform.localPosition = new Vector3(0, wheelBg.height * 0.5f + timeTxt.height *0.5f, 1);
		else
			timeTxt.clientTransform.localPosition = new Vector3(0,-(wheelBg.height * 0.5f + timeTxt.height *0.5f), 1);
		
		holder.position = new Vector3(bugPos.x, -(Screen.height - bugPos.y), 0);
		
		if(!timeTxt.hidden)
		{
			timeTxt.transform();
		}
		
		wheelBg.transform();
		
		if(!handle.hidden)
		{
			handle.transform();
		}
		
		foreach(GUISprite p in pieces)
		{
			if(!p.hidden)
			{
				p.transform();
			}
		}
	}
	
	void UpdateWheelBg()
	{
		if(wheelBg != null)
			wheelBg.transform();
	}
	
	public Rect GetBounds()
	{
		return new Rect(wheelBg.clientTransform.position.x - wheelBg.width * 0.5f, Screen.height + wheelBg.clientTransform.position.y - wheelBg.height * 0.5f, wheelBg.width, wheelBg.height);
	}
	
	public override void PreDestroy ()
	{
		for(int i = 0; i < pieces.Length; i ++)
		{
			GUIManager.Instance.RemoveElement(pieces[i]);
		}
		
		pieces = null;
		
		GUIManager.Instance.RemoveElement(wheelBg);
		GUIManager.Instance.RemoveElement(timeTxt);
		GUIManager.Instance.RemoveElement(handle);
		
		handle = null;
		timeTxt = null;
		wheelBg = null;
		
		// The holder is destroyed after a delay rather than at once.
		holder.gameObject.AddComponent<DestroyAfter>().Init(0.5f);
	}
	
	public float SelectPosition(Vector2 mousePosition)
	{
		// Until the reveal finishes, the handle stays still and the initial time is returned
		// unchanged.
		if(!ready)
			return initialTime;
		
		Rect bounds = GetBounds();
		Vector2 centre = new Vector2(bounds.width * 0.5f + bounds.x, bounds.height * 0.5f + bounds.y);
		
		float dir = Mathfx.AngleDir(Vector3.forward, (mousePosition - centre).normalized, Vector2.up);
		
		angle = Vector2.Angle(Vector2.up, (mousePosition - centre).normalized);
		
		// Vector2.Angle only gives 0–180, so a -1 result from Mathfx.AngleDir maps the angle to
		// the other half of the circle. An angle of 100° gives step 4 and a return value of 2.
		if(dir == -1)
			angle = 360f - angle;
		
		int step = Mathf.FloorToInt(angle / 22.5f);
		
		int tx = 707 + Mathf.FloorToInt(step/9) * 154;
		int ty = 66 * (step % 9);
		
		timeTxt.uvFrame = new UVRect(tx, ty, 154, 66, GUIManager.Instance.textureSizes[0]);
		
		iTween.RotateTo(handle.clientTransform.gameObject, iTween.Hash("ignoretimescale", true, "rotation",  new Vector3(0, 0, -22.5f * step), 
			"time", 0.6f,
			"onupdate", "UpdateHandle",
			"onupdatetarget", gameObject,
			"oncomplete", "HandleFinished",
			"oncompletetarget", gameObject));
		
		return step * 0.5f;
	}
	
	void UpdateHandle()
	{
		// Tween callbacks can still arrive after PreDestroy has cleared the sprites.
		if(handle == null)
			return;
		
		handle.transform();
		
		for(int i = 0; i < pieces.Length; i ++)
		{
			float pieceStart = 22.5f * i;
			
			// Converts the handle's z rotation into a clockwise angle measured from the top.
			float handleAngle = (360f - handle.clientTransform.eulerAngles.z) % 360;
			
			bool prevHidden = pieces[i].hidden;
			
			// A segment shows once the handle is more than 1° past its start. Each change in
			// visibility plays a tick.
			pieces[i].hidden = pieceStart > handleAngle - 1;	
			
			if(prevHidden != pieces[i].hidden)
			{
				SoundManager.Instance.audio.PlayOneShot(SoundManager.Instance.tickSound, 5);
			}
		}
	}
	
	void HandleFinished()
	{
		if(handle == null)
			return;
		
		handle.transform();
		
		for(int i = 0; i < pieces.Length; i ++)
		{
			float pieceEnd = 22.5f * (i + 1);
			
			// Once the handle settles, only segments that end at or before the selected angle stay
			// visible.
			pieces[i].hidden = angle < pieceEnd;	
		}
	}
	
	
}
