/*
 * Each mainPopupRecall notification received between OnEnable and OnDisable is logged as the
 * "QuitPopup:Opened" analytics event through GaDesignNoValue.
 */
using UnityEngine;
using System.Collections;
using MitaTro;

class QuitOpenedAnalytics : MonoBehaviour {
	void OnEnable() {
		NotificationCenter.instance.addListener( "mainPopupRecall", onEvents);
	}

	void OnDisable() {
		NotificationCenter.instance.removeListener( "mainPopupRecall", onEvents);
	}

	void onEvents(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","QuitPopup:Opened");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
