/*
 * Each tutorialButtonLetsgo notification received while enabled is logged as the
 * "Tutorial:TryGame:LetsgoButton" analytics event through a GaDesignNoValue notification.
 */
using UnityEngine;
using System.Collections;
using MitaTro;

class TutorialLetsGoAnalytics : MonoBehaviour {
	void OnEnable() {
		NotificationCenter.instance.addListener("tutorialButtonLetsgo", onEvents);
	}

	void OnDisable() {
		NotificationCenter.instance.removeListener("tutorialButtonLetsgo", onEvents);
	}

	void onEvents(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Tutorial:TryGame:LetsgoButton");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
