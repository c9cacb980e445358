/*
 * Whenever the leave-game notification arrives while this component is enabled, logs
 * "QuitPopup:Leave" through a GaDesignNoValue notification. The incoming data is ignored.
 */
using UnityEngine;
using System.Collections;
using MitaTro;

class QuitOkAnalytics : MonoBehaviour {
	void OnEnable() {
		NotificationCenter.instance.addListener( NotificationCenter.leaveGame, onEvents);
	}

	void OnDisable() {
		NotificationCenter.instance.removeListener( NotificationCenter.leaveGame, onEvents);
	}

	void onEvents(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","QuitPopup:Leave");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
