/*
 * Reports "Tutorial:Completed" through the "GaDesignNoValue" notification whenever
 * TutorialManager.CONFIRM_WIN is sent, listening only while enabled.
 */
using UnityEngine;
using System.Collections;

class TutorialWinAnalytics : MonoBehaviour
{
	void OnEnable()
	{
		NotificationCenter.instance.addListener(TutorialManager.CONFIRM_WIN, onEvents);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(TutorialManager.CONFIRM_WIN, onEvents);
	}

	/// <summary>
	/// Builds a fresh Hashtable for each event; the incoming data is not read.
	/// </summary>
	private void onEvents(System.Collections.Hashtable data)
	{
		System.Collections.Hashtable analyticsData = new System.Collections.Hashtable();
		analyticsData.Add("event", "Tutorial:Completed");
		
		NotificationCenter.instance.sendNotify("GaDesignNoValue", analyticsData);
	}		
}
