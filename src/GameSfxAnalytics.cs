/*
 * Forwards the SFX toggle's on and off notifications as analytics design events: each handler
 * builds a fresh table whose event key names the new state and sends it as GaDesignNoValue.
 * Listening lasts only while the component is enabled.
 */
using System.Collections;
using UnityEngine;

class GameSfxAnalytics : MonoBehaviour
{
	private void OnEnable()
	{
		NotificationCenter.instance.addListener("SFX" + ToggleButtonScript.OFF, sfxOff);
		NotificationCenter.instance.addListener("SFX" + ToggleButtonScript.ON, sfxOn);
	}

	private void OnDisable()
	{
		NotificationCenter.instance.removeListener("SFX" + ToggleButtonScript.OFF, sfxOff);
		NotificationCenter.instance.removeListener("SFX" + ToggleButtonScript.ON, sfxOn);
	}

	private void sfxOn(Hashtable data)
	{
		var args = new Hashtable();
		args.Add("event", "Settings:Sfx:On:Game");

		NotificationCenter.instance.sendNotify("GaDesignNoValue", args);
	}

	private void sfxOff(Hashtable data)
	{
		var args = new Hashtable();
		args.Add("event", "Settings:Sfx:Off:Game");

		NotificationCenter.instance.sendNotify("GaDesignNoValue", args);
	}
}
