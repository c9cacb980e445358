/*
 * Reports sound-effect toggle changes as analytics. The SFX toggle's ON and OFF notifications each
 * send a GaDesignNoValue notification whose "event" names the new setting.
 */
using UnityEngine;
using System.Collections;
using MitaTro;

class SfxAnalytics : MonoBehaviour {
	void OnEnable() {
		// Subscribed only while enabled; OnDisable removes the same two names so no handler
		// outlives the component.
		NotificationCenter.instance.addListener( "SFX"+ToggleButtonScript.OFF, sfxOff);
		NotificationCenter.instance.addListener( "SFX"+ToggleButtonScript.ON, sfxOn);
	}

	void OnDisable() {
		NotificationCenter.instance.removeListener( "SFX"+ToggleButtonScript.OFF, sfxOff);
		NotificationCenter.instance.removeListener( "SFX"+ToggleButtonScript.ON, sfxOn);
	}

	void sfxOn(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Settings:Sfx:On:Title");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}

	void sfxOff(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Settings:Sfx:Off:Title");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
