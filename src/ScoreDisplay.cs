/*
 * Rebuilds the score text whenever currentScore differs from the shown value. The starting -1
 * forces a text on the first frame, and PreDestroy removes the old text before each rebuild.
 */
using UnityEngine;

// The current score, shown from the explosion to the retry.
public class ScoreDisplay : GUIComponent {
	TextField text;
	int shown = -1;
	
	void Update() {
		if (shown != DataManager.Instance.currentScore) {
			PreDestroy();
			shown = DataManager.Instance.currentScore;
			text = TextManager.Instance.AddAlignedText(0, "Score " + shown, GUIManager.HAlign.Center, GUIManager.VAlign.Top, new Vector2(0, 10), 5, 0.8f);
		}
	}
	
	public override void PreDestroy() {
		if (text != null) {
			TextManager.Instance.RemoveText(text);
		}
	}
}
