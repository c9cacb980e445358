/*
 * Turns the music toggle's on and off notifications into analytics events. Each one is sent as a
 * GaDesignNoValue notification whose "event" entry names the new music setting.
 */
using UnityEngine;
using System.Collections;
using MitaTro;

class MusicAnalytics : MonoBehaviour {
	void OnEnable() {
		// Listens only while the component is enabled, and OnDisable removes the same two names,
		// so the handlers do not linger.
		NotificationCenter.instance.addListener( "Music"+ToggleButtonScript.OFF, musicOff);
		NotificationCenter.instance.addListener( "Music"+ToggleButtonScript.ON, musicOn);
	}

	void OnDisable() {
		NotificationCenter.instance.removeListener( "Music"+ToggleButtonScript.OFF, musicOff);
		NotificationCenter.instance.removeListener( "Music"+ToggleButtonScript.ON, musicOn);
	}

	void musicOn(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Settings:Music:On:Title");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}

	void musicOff(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Settings:Music:Off:Title");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
