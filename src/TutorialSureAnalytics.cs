/*
 * Reports "Tutorial:FindTreasure:SureButton" through the "GaDesignNoValue" notification whenever
 * "tutorialButtonSure" is sent, listening only while enabled.
 */
using UnityEngine;
using System.Collections;

class TutorialSureAnalytics : MonoBehaviour
{
	void OnEnable()
	{
		NotificationCenter.instance.addListener("tutorialButtonSure", onEvents);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener("tutorialButtonSure", onEvents);
	}

	/// <summary>
	/// Builds a fresh Hashtable for each event; the incoming data is not read.
	/// </summary>
	private void onEvents(System.Collections.Hashtable data)
	{
		System.Collections.Hashtable analyticsData = new System.Collections.Hashtable();
		analyticsData.Add("event", "Tutorial:FindTreasure:SureButton");
		
		NotificationCenter.instance.sendNotify("GaDesignNoValue", analyticsData);
	}	
}
