/*
 * Adds a centred wheel, moves its origin to its centre so it turns in place, and spins it one turn
 * each second, even while time is frozen.
 */
using UnityEngine;

// A turning wheel while a purchase is asked.
public class LoaderWheelGUI : GUIComponent {
	void Start() {
		GUISprite wheel = GUIManager.Instance.AddSprite("loader_wheel.png", GUIManager.HAlign.Center, GUIManager.VAlign.Middle, 1);
		wheel.SetOrigin(GUISprite.Origin.Center);
		iTween.RotateBy(wheel.clientTransform.gameObject, iTween.Hash("z", -1.0f, "looptype", iTween.LoopType.loop, "sprite", wheel, "easetype", iTween.EaseType.linear, "time", 1.0f, "ignoretimescale", true));
	}
}
