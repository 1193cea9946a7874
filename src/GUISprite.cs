using UnityEngine;

public delegate void GUIButtonTouchUpInside(GUISpriteButton sender);
public delegate void GUIToggleButtonChanged(GUISpriteToggleButton sender, bool selected);
public delegate void GUIOnOffButtonOn(GUISpriteOnOffButton sender);

// A sprite of an atlas. Its clientTransform sits in sprite space: x from the left, y from the top of
// the screen and negative downward, z the depth (lower is in front).
public class GUISprite {
	public enum Origin { TopLeft, Center, Bottom }
	
	public string name = "";
	public Transform clientTransform = new GameObject("GUISprite").transform;
	public bool hidden;
	public float width, height;
	public UVRect uvFrame;
	public Color color = new Color(1, 1, 1, 1);
	public Origin origin;
	// What is drawn and touched: the sprite's bounds in screen pixels from the bottom-left.
	public Rect screenRect;
	
	// The origin's place from the sprite's top-left corner, at scale 1.
	Vector3 OriginOffset(Origin o) {
		return new Vector3(o == Origin.TopLeft ? 0 : width * 0.5f, o == Origin.TopLeft ? 0 : o == Origin.Center ? -height * 0.5f : -height);
	}
	
	// Keeping the position moves the transform to the new origin, so that the sprite stays put.
	public void SetOrigin(Origin newOrigin, bool keepPosition = true) {
		if (keepPosition) {
			clientTransform.position += OriginOffset(newOrigin) - OriginOffset(origin);
		}
		origin = newOrigin;
		transform();
	}
	
	public void transform() {
		Vector3 topLeft = -OriginOffset(origin);
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		for (int i = 0; i < 4; i++) {
			Vector3 corner = clientTransform.TransformPoint(topLeft + new Vector3(i % 2 * width, -(i / 2) * height));
			minX = Mathf.Min(minX, corner.x);
			maxX = Mathf.Max(maxX, corner.x);
			minY = Mathf.Min(minY, corner.y);
			maxY = Mathf.Max(maxY, corner.y);
		}
		screenRect = new Rect(minX, minY + Screen.height, maxX - minX, maxY - minY);
	}
}

public class GUISpriteButton : GUISprite {
	public GUIButtonTouchUpInside action;
}

// Shows its second image while selected.
public class GUISpriteToggleButton : GUISprite {
	public GUIToggleButtonChanged action;
	public string offImage, onImage;
	bool isSelected;
	
	public bool selected {
		get { return isSelected; }
		set {
			isSelected = value;
			name = value ? onImage : offImage;
			Rect frame = GUIManager.Instance.GetTextureInfo(name).frame;
			uvFrame = new UVRect((int)frame.x, (int)frame.y, (int)frame.width, (int)frame.height, uvFrame.textureSize);
		}
	}
}

public class GUISpriteOnOffButton : GUISprite {
	public GUIOnOffButtonOn actionOn;
}
