using System;
using System.Collections.Generic;
using UnityEngine;

// Texts in the fixed-width fonts of the atlas data: one sprite per visible character.
public class TextManager : Singleton<TextManager> {
	public List<TextField> texts = new List<TextField>();
	GUISpriteUI letters = new GUISpriteUI();
	
	// The block is placed as a sprite is; its lines start at its left edge.
	public TextField AddAlignedText(int font, string text, GUIManager.HAlign h, GUIManager.VAlign v, Vector2 offset, int depth, float scale = 1, float lineSpacing = 1, float letterSpacing = 1) {
		UITextureInfo glyphs = GUIManager.Instance.GetTextureInfo("font" + font);
		float width = glyphs.frame.width * scale * GUIManager.resRatio, height = glyphs.frame.height * scale * GUIManager.resRatio;
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines) {
			longest = Math.Max(longest, line.Length);
		}
		Vector3 corner = GUIManager.Instance.Place(h, v, offset, longest * width * letterSpacing, lines.Length * height * lineSpacing, depth);
		TextField field = new TextField();
		field.text = text;
		for (int row = 0; row < lines.Length; row++) {
			for (int column = 0; column < lines[row].Length; column++) {
				// The glyphs run from "!" in rows of 16; a space draws nothing.
				int glyph = lines[row][column] - 32;
				if (glyph > 0 && glyph < 96) {
					Rect frame = new Rect(corner.x + column * width * letterSpacing, -corner.y + row * height * lineSpacing, width, height);
					UVRect uv = new UVRect((int)(glyphs.frame.x + glyph % 16 * glyphs.frame.width), (int)(glyphs.frame.y + glyph / 16 * glyphs.frame.height), (int)glyphs.frame.width, (int)glyphs.frame.height, GUIManager.Instance.textureSizes[glyphs.uiIndex]);
					field.sprites.Add(letters.addSprite(frame, uv, depth));
				}
			}
		}
		texts.Add(field);
		return field;
	}
	
	public void RemoveText(TextField field) {
		foreach (GUISprite letter in field.sprites) {
			letters.sprites.Remove(letter);
			Destroy(letter.clientTransform.gameObject);
		}
		texts.Remove(field);
	}
}

public class TextField {
	public string text;
	public List<GUISprite> sprites = new List<GUISprite>();
}
