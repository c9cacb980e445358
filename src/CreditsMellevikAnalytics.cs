/*
 * Turns each credits-link notification into a GaDesignNoValue analytics notification with a fixed
 * credits event name. It subscribes only while enabled, so a disabled object reports nothing.
 */
using System.Collections;
using UnityEngine;

internal class CreditsMellevikAnalytics : MonoBehaviour
{
	private void OnEnable()
	{
		NotificationCenter.instance.addListener("mellevikCredits", onEvents);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener("mellevikCredits", onEvents);
	}
	
	private void onEvents(Hashtable data)
	{
		Hashtable data2 = new Hashtable();
        data2.Add("event", "Credits:LinkMellevik");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", data2);		
	}
}
