/*
 * CreatePopUp turns a string into an aligned text and keeps it with its rise speed. Update moves
 * every letter up each frame in game time, and drops the text once it is a second old.
 */
using System.Collections.Generic;
using UnityEngine;

// Texts that rise for a second and go.
public class ScorePopUpManager : Singleton<ScorePopUpManager> {
	class PopUp {
		public TextField text;
		public float speed, age;
	}
	
	List<PopUp> popUps = new List<PopUp>();
	
	// The position is in sprite space; the popup rises that far.
	public void CreatePopUp(string text, bool large, Vector3 position, float rise) {
		PopUp popUp = new PopUp();
		// The sprite-space position becomes a top-left offset in design pixels: y negated, then
		// divided by resRatio.
		popUp.text = TextManager.Instance.AddAlignedText(large ? 0 : 1, text, GUIManager.HAlign.Left, GUIManager.VAlign.Top, new Vector2(position.x, -position.y) * (1 / GUIManager.resRatio), -30);
		popUp.speed = rise;
		popUps.Add(popUp);
	}
	
	void Update() {
		// Walked over a copy, as expired popups are removed inside the loop.
		foreach (PopUp popUp in popUps.ToArray()) {
			popUp.age += Time.deltaTime;
			foreach (GUISprite letter in popUp.text.sprites) {
				letter.clientTransform.position += new Vector3(0, popUp.speed * Time.deltaTime, 0);
				letter.transform();
			}
			if (popUp.age >= 1) {
				TextManager.Instance.RemoveText(popUp.text);
				popUps.Remove(popUp);
			}
		}
	}
	
	public void DestroyAll() {
		foreach (PopUp popUp in popUps) {
			TextManager.Instance.RemoveText(popUp.text);
		}
		popUps.Clear();
	}
}
