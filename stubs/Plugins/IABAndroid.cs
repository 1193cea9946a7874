// Stand-in for the Android billing plug-in: a purchase is answered a second later, unpaid, by
// purchaseFailedEvent. Only a test's own call to AnswerNextPaid makes it answer paid, once.
using System;
using UnityEngine;

public static class IABAndroid {
	public static void purchaseProduct(string sku) {
		IABAndroidManager manager = new GameObject("IABAndroidManager").AddComponent<IABAndroidManager>();
		manager.sku = sku;
		manager.answerTime = Time.realtimeSinceStartup + 1;
	}
}

public class IABAndroidManager : MonoBehaviour {
	public static event Action<string> purchaseSucceededEvent, purchaseCancelledEvent, purchaseFailedEvent;
	static bool answerPaid;
	public string sku;
	public float answerTime;

	public static void AnswerNextPaid() {
		answerPaid = true;
	}

	void Update() {
		if (Time.realtimeSinceStartup < answerTime) {
			return;
		}
		Destroy(gameObject);
		if (answerPaid) {
			answerPaid = false;
			purchaseSucceededEvent?.Invoke(sku);
		} else {
			purchaseFailedEvent?.Invoke("unpaid");
		}
	}
}
