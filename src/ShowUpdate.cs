/*
 * Shows its object only when the stored update flag is positive. In that case it points its
 * LinkOnClick at the store page and logs "Update:Shown"; otherwise it hides itself. Clicks,
 * received as the updateButton notification, log "Update:Click".
 */
using System.Collections;
using UnityEngine;
using MitaTro;

public class ShowUpdate : MonoBehaviour {
	void OnEnable() {
		NotificationCenter.instance.addListener("updateButton", updateClicked);
	}
	
	void OnDisable() {
		NotificationCenter.instance.removeListener("updateButton", updateClicked);
	}
	
	void Start() {
		// A missing key reads as the default 0, which hides the object.
		int updateAvailable = EncryptedPlayerPrefs.GetInt(CheckUpdate.updatePopupKey, 0, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
		if(updateAvailable > 0) {
			gameObject.SetActive(true);
			
			// Needs a LinkOnClick on the same object; the link set here replaces whatever the
			// inspector held.
			gameObject.GetComponent<LinkOnClick>().link = "market://details?id=com.mitatro.alberi2";
			
			//GAnalytics
			Hashtable postData = new Hashtable();
			postData.Add("event","Update:Shown");
			NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
		} else {
			gameObject.SetActive(false);
		}
	}
	
	void updateClicked(Hashtable data) {
		//GAnalytics
		Hashtable postData = new Hashtable();
		postData.Add("event","Update:Click");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
	}
}
