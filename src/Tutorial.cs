using UnityEngine;

// The level's tutorial steps, one at a time, shown while the game's view is up.
public class Tutorial : MonoBehaviour {
	int step;
	TextField text;
	
	void Update() {
		if (step < LevelData.Instance.tutorialSteps.Count && GUIManager.Instance.currentView is InGameGUI && !TextManager.Instance.texts.Contains(text)) {
			text = TextManager.Instance.AddAlignedText(1, LevelData.Instance.tutorialSteps[step], GUIManager.HAlign.Center, GUIManager.VAlign.Top, new Vector2(0, 110), -10, 0.8f);
		}
	}
	
	public void NextStep() {
		OnDestroy();
		step++;
	}
	
	void OnDestroy() {
		if (TextManager.Instance.texts.Contains(text)) {
			TextManager.Instance.RemoveText(text);
		}
	}
}
