/*
 * Turns the music toggle's on and off notifications into analytics design events, each sent as a
 * GaDesignNoValue notification whose event key names the new setting. Subscriptions follow the
 * component's enabled state, so toggles made while it is disabled are not reported.
 */
using System.Collections;
using UnityEngine;

class GameMusicAnalytics : MonoBehaviour
{
	private void OnEnable()
	{
		NotificationCenter.instance.addListener("Music" + ToggleButtonScript.OFF, musicOff);
		NotificationCenter.instance.addListener("Music" + ToggleButtonScript.ON, musicOn);
	}

	private void OnDisable()
	{
		NotificationCenter.instance.removeListener("Music" + ToggleButtonScript.OFF, musicOff);
		NotificationCenter.instance.removeListener("Music" + ToggleButtonScript.ON, musicOn);
	}

	private void musicOn(Hashtable data)
	{
		var args = new Hashtable();
		args.Add("event", "Settings:Music:On:Game");

		NotificationCenter.instance.sendNotify("GaDesignNoValue", args);
	}

	private void musicOff(Hashtable data)
	{
		var args = new Hashtable();
		args.Add("event", "Settings:Music:Off:Game");

		NotificationCenter.instance.sendNotify("GaDesignNoValue", args);
	}
}
