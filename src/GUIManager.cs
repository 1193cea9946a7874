/*
 * Reads the atlas text into a name-to-frame table and keeps one sprite list per atlas. Sprites are
 * placed through Place and Add, in design pixels scaled by resRatio. SwitchView clears every
 * component, sprite and text before adding the new view, while AddComponent and RemoveComponent
 * add or take off overlays. Update picks a button on press and fires it on release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Holds the views and overlays as its components, places the atlases' sprites and hands touches to
// the buttons.
public class GUIManager : Singleton<GUIManager> {
	public enum HAlign { Left, Center, Right }
	public enum VAlign { Top, Middle, Bottom }
	public enum SpriteType { Sprite, Button, ToggleButton, OnOffButton }
	
	/// <summary>
	/// Screen height over design height, set in Awake: 768 / 768 = 1 on the player's screen.
	/// </summary>
	public static float resRatio = 1;
	public Vector2 designResolution = new Vector2(1024, 768);
	/// <summary>
	/// One entry per atlas: Awake makes that many sprite lists, and the atlas file's index selects
	/// among them.
	/// </summary>
	public Vector2[] textureSizes = { new Vector2(1024, 1024), new Vector2(1024, 1024), new Vector2(1024, 1024) };
	public GUISpriteUI[] spriteUIs;
	public GUIComponent currentView;
	public bool buttonSafe = true;
	Dictionary<string, UITextureInfo> textures = new Dictionary<string, UITextureInfo>();
	/// <summary>
	/// The button picked on press and awaiting release; each press, release and view switch clears
	/// it.
	/// </summary>
	GUISprite pressed;
	
	void Awake() {
		resRatio = Screen.height / designResolution.y;
		spriteUIs = new GUISpriteUI[textureSizes.Length];
		for (int i = 0; i < spriteUIs.Length; i++) {
			spriteUIs[i] = new GUISpriteUI();
			spriteUIs[i].textureSize = textureSizes[i];
		}
		// Each used line is name, atlas index, then the frame's x, y, width and height; lines with
		// another field count are skipped.
		foreach (string line in ((TextAsset)Resources.Load("atlas")).text.Split('\n')) {
			string[] f = line.Split(' ');
			if (f.Length == 6) {
				UITextureInfo info = new UITextureInfo();
				info.uiIndex = int.Parse(f[1]);
				info.frame = new Rect(int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5]));
				textures[f[0]] = info;
			}
		}
	}
	
	public UITextureInfo GetTextureInfo(string name) {
		return textures[name];
	}
	
	// The top-left corner, in sprite space, of a block of that pixel size placed by alignment and an
	// offset in design pixels.
	public Vector3 Place(HAlign h, VAlign v, Vector2 offset, float width, float height, int depth) {
		// Example at resRatio 1 on 1024x768: a 200x100 block centred with offset (0, 115) gets x =
		// (1024 - 200) * 0.5 = 412 and y = 115 + (768 - 100) * 0.5 = 449, returned as (412, -449).
		// A positive offset y moves the block down.
		float x = offset.x * resRatio, y = offset.y * resRatio;
		if (h != HAlign.Left) {
			x += (Screen.width - width) * (h == HAlign.Center ? 0.5f : 1);
		}
		if (v != VAlign.Top) {
			y += (Screen.height - height) * (v == VAlign.Middle ? 0.5f : 1);
		}
		return new Vector3(x, -y, depth);
	}
	
	public GUISprite AddSprite(string name, HAlign h, VAlign v, int depth, Vector2 offset = default(Vector2), SpriteType type = SpriteType.Sprite, string secondImage = "") {
		Rect frame = GetTextureInfo(name).frame;
		GUISprite sprite = AddSprite(name, h, v, depth, offset, new Vector2(frame.width, frame.height), type);
		if (type == SpriteType.ToggleButton) {
			((GUISpriteToggleButton)sprite).offImage = name;
			((GUISpriteToggleButton)sprite).onImage = secondImage;
		}
		return sprite;
	}
	
	// The size, in design pixels, is what a button takes touches over.
	public GUISprite AddSprite(string name, HAlign h, VAlign v, int depth, Vector2 offset, Vector2 size, SpriteType type) {
		// The class chosen here decides later whether Update treats the sprite as a button.
		GUISprite sprite = type == SpriteType.Button ? new GUISpriteButton() : type == SpriteType.ToggleButton ? new GUISpriteToggleButton() : type == SpriteType.OnOffButton ? new GUISpriteOnOffButton() : new GUISprite();
		UITextureInfo info = GetTextureInfo(name);
		sprite.name = name;
		return Add(sprite, info.uiIndex, info.frame, h, v, offset, size, depth);
	}
	
	// A pixel frame of atlas 0.
	public GUISprite AddAlignedSprite(HAlign h, VAlign v, Vector2 offset, int x, int y, int width, int height, int depth = 20) {
		return Add(new GUISprite(), 0, new Rect(x, y, width, height), h, v, offset, new Vector2(width, height), depth);
	}
	
	GUISprite Add(GUISprite sprite, int ui, Rect uv, HAlign h, VAlign v, Vector2 offset, Vector2 size, int depth) {
		Vector3 corner = Place(h, v, offset, size.x * resRatio, size.y * resRatio, depth);
		// Place's corner is turned back into a top-left frame, and addSprite negates y again, so
		// the transform lands at (x, -y, depth).
		return spriteUIs[ui].addSprite(new Rect(corner.x, -corner.y, size.x * resRatio, size.y * resRatio), new UVRect((int)uv.x, (int)uv.y, (int)uv.width, (int)uv.height, textureSizes[ui]), depth, sprite);
	}
	
	public void RemoveElement(GUISprite sprite) {
		foreach (GUISpriteUI ui in spriteUIs) {
			ui.sprites.Remove(sprite);
		}
		Destroy(sprite.clientTransform.gameObject);
	}
	
	// Every view and overlay goes, with every sprite and text, and the new view takes their place.
	public void SwitchView(Type view, bool removeAll) {
		// Each PreDestroy runs first, so an overlay can remove its own sprites from the lists.
		foreach (GUIComponent component in gameObject.GetComponentsInChildren<GUIComponent>()) {
			component.PreDestroy();
			Destroy(component);
		}
		foreach (GUISpriteUI ui in spriteUIs) {
			foreach (GUISprite sprite in ui.sprites) {
				Destroy(sprite.clientTransform.gameObject);
			}
			ui.sprites.Clear();
		}
		// Walked over a copy, so the loop holds if RemoveText changes the list.
		foreach (TextField text in TextManager.Instance.texts.ToArray()) {
			TextManager.Instance.RemoveText(text);
		}
		pressed = null;
		currentView = AddComponent(view);
	}
	
	public GUIComponent AddComponent(Type overlay) {
		return (GUIComponent)gameObject.AddComponent(overlay);
	}
	
	public void RemoveComponent(Type overlay) {
		foreach (GUIComponent component in gameObject.GetComponentsInChildren<GUIComponent>()) {
			if (component.GetType() == overlay) {
				component.PreDestroy();
				Destroy(component);
			}
		}
	}
	
	// The front-most visible button under the finger takes the touch, unless buttons are not safe.
	void Update() {
		Vector2 touch = Input.mousePosition;
		if (Input.GetMouseButtonDown(0) && buttonSafe) {
			pressed = null;
			foreach (GUISpriteUI ui in spriteUIs) {
				foreach (GUISprite sprite in ui.sprites) {
					// The lowest z wins, being in front; on an equal z, the sprite met later wins.
					if (sprite.GetType() != typeof(GUISprite) && !sprite.hidden && sprite.screenRect.Contains(touch) && (pressed == null || sprite.clientTransform.position.z <= pressed.clientTransform.position.z)) {
						pressed = sprite;
					}
				}
			}
			// An on/off button fires on the press itself and is not kept for the release.
			GUISpriteOnOffButton onOff = pressed as GUISpriteOnOffButton;
			if (onOff != null) {
				pressed = null;
				onOff.actionOn(onOff);
			}
		}
		if (Input.GetMouseButtonUp(0) && pressed != null) {
			GUISprite released = pressed;
			pressed = null;
			// Fires only while buttons are safe, the sprite is shown, the finger is still inside
			// it and its transform remains; the press is dropped either way.
			if (!buttonSafe || released.hidden || !released.screenRect.Contains(touch) || released.clientTransform == null) {
				return;
			}
			if (released is GUISpriteButton) {
				((GUISpriteButton)released).action((GUISpriteButton)released);
			} else {
				GUISpriteToggleButton toggle = (GUISpriteToggleButton)released;
				toggle.selected = !toggle.selected;
				toggle.action(toggle, toggle.selected);
			}
		}
	}
}
