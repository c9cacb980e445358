/*
 * Each leavingPopupDismiss notification received while enabled is logged as the "QuitPopup:Stay"
 * analytics event through a GaDesignNoValue notification.
 */
using UnityEngine;
using System.Collections;
using MitaTro;

class QuitNoAnalytics : MonoBehaviour {
	void OnEnable() {
		NotificationCenter.instance.addListener( "leavingPopupDismiss", onEvents);
	}

	void OnDisable() {
		NotificationCenter.instance.removeListener( "leavingPopupDismiss", onEvents);
	}

	void onEvents(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","QuitPopup:Stay");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
