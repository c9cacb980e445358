/*
 * Reports "Tutorial:Leaved" through the "GaDesignNoValue" notification whenever
 * TutorialManager.QUIT_OK is sent, listening only while enabled.
 */
using UnityEngine;
using System.Collections;

class TutorialQuitAnalytics : MonoBehaviour
{
	void OnEnable()
	{
		NotificationCenter.instance.addListener(TutorialManager.QUIT_OK, onEvents);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(TutorialManager.QUIT_OK, onEvents);
	}

	/// <summary>
	/// Builds a fresh Hashtable for each event; the incoming data is not read.
	/// </summary>
	private void onEvents(System.Collections.Hashtable data)
	{
		System.Collections.Hashtable analyticsData = new System.Collections.Hashtable();
		analyticsData.Add("event", "Tutorial:Leaved");
		
		NotificationCenter.instance.sendNotify("GaDesignNoValue", analyticsData);
	}		
}
