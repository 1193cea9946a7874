using System.Collections.Generic;
using UnityEngine;

// The sprites of one atlas.
public class GUISpriteUI {
	public Vector2 textureSize;
	public List<GUISprite> sprites = new List<GUISprite>();
	
	// The frame is in screen pixels from the top-left.
	public GUISprite addSprite(Rect frame, UVRect uv, int depth, GUISprite sprite = null) {
		if (sprite == null) {
			sprite = new GUISprite();
		}
		sprite.clientTransform.position = new Vector3(frame.x, -frame.y, depth);
		sprite.width = frame.width;
		sprite.height = frame.height;
		sprite.uvFrame = uv;
		sprite.transform();
		sprites.Add(sprite);
		return sprite;
	}
}

// A frame of an atlas, in pixels.
public struct UVRect {
	public Rect frame;
	public Vector2 textureSize;
	
	public UVRect(int x, int y, int width, int height, Vector2 textureSize) {
		frame = new Rect(x, y, width, height);
		this.textureSize = textureSize;
	}
}

public class UITextureInfo {
	public int uiIndex;
	public Rect frame;
}
