/*
 * Turns each creditsPopupRecall notification into a GaDesignNoValue analytics notification with
 * the event Credits:Opened. It subscribes only while enabled, so a disabled object reports
 * nothing.
 */
using System.Collections;
using UnityEngine;

internal class CreditsOpenedAnalytics : MonoBehaviour
{
	private void OnEnable()
	{
		NotificationCenter.instance.addListener("creditsPopupRecall", onEvents);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener("creditsPopupRecall", onEvents);
	}
	
	private void onEvents(Hashtable data)
	{
		Hashtable data2 = new Hashtable();
        data2.Add("event", "Credits:Opened");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", data2);		
	}
}
