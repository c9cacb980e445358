/*
 * Drives the rate popup. A callRatePopup notification pauses the game, counts the showing and
 * recalls the popup. Each of the three buttons reports its choice to analytics, stores a value
 * under "rateNoMoreShow" and dismisses the popup. When the dismissal completes the game resumes,
 * and a close with no button press is reported as a later choice. That one preference key holds
 * either the show count or the -1 and 0 markers set by the now and never buttons.
 */
using System;
using System.Collections;

using UnityEngine;
using Random = UnityEngine.Random;

public class RateManager : MonoBehaviour {
	/// <summary>
	/// Stored under "rateNoMoreShow" in place of the show count.
	/// </summary>
	private static readonly int RATE_VALUE_NOW = -1;
	private static readonly int RATE_VALUE_NEVER = 0;

// Editor properties
	public string marketUrl = "market://details?id=com.example.alberi2";
	public string nowEvent;
	public string laterEvent;
	public string neverEvent;

// Local properties
	private PopupScript popup;
	/// <summary>
	/// Set by any button so the dismiss handler can tell a button close from a close without a
	/// choice; cleared each time the popup is shown.
	/// </summary>
	private bool action;

// Events Management
	void OnEnable(){
		// Fetched first, because the dismiss-complete listener name is built from the popup's
		// name.
		popup = GetComponent<PopupScript>();
		NotificationCenter.instance.addListener(nowEvent, onNowClick);
		NotificationCenter.instance.addListener(laterEvent, onLaterClick);
		NotificationCenter.instance.addListener(neverEvent, onNeverClick);
		NotificationCenter.instance.addListener(NotificationCenter.callRatePopup, onPopupShow);
		
		NotificationCenter.instance.addListener(popup.popupName + PopupScript.DISMISSCOMPLETE, onPopupClosed);
	}
	
	void OnDisable(){
		NotificationCenter.instance.removeListener(nowEvent, onNowClick);
		NotificationCenter.instance.removeListener(laterEvent, onLaterClick);
		NotificationCenter.instance.removeListener(neverEvent, onNeverClick);
		NotificationCenter.instance.removeListener(NotificationCenter.callRatePopup, onPopupShow);
		
		NotificationCenter.instance.removeListener(popup.popupName + PopupScript.DISMISSCOMPLETE, onPopupClosed);
	}

	void onPopupShow(Hashtable data){
		action = false;
		Hashtable parameters = new Hashtable();
		parameters.Add("event", "Rate:Show");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", parameters);
		
	// Incrementa il numero di visualizzazioni del popup
		int nRates = EncryptedPlayerPrefs.GetInt("rateNoMoreShow");
		EncryptedPlayerPrefs.SetInt("rateNoMoreShow", nRates + 1);
		
	// Stoppa il gioco
		NotificationCenter.instance.sendNotify(NotificationCenter.pauseGame, null);
		
	// Visualizza il popup
		NotificationCenter.instance.sendNotify(popup.popupName + PopupScript.RECALL, null);
	}
	
	void onPopupClosed(Hashtable data){
		// action is still false when the popup closed without any of the three buttons, so that
		// close is reported as Rate:Later.
		if (!action){
			Hashtable parameters = new Hashtable();
			parameters.Add("event", "Rate:Later");
			NotificationCenter.instance.sendNotify("GaDesignNoValue", parameters);
		}
		
		// Resumes in every case, undoing the pause sent when the popup was shown.
		NotificationCenter.instance.sendNotify(NotificationCenter.resumeGame, null);
	}
	
	void onNowClick(Hashtable data){
		action = true;
		
		Hashtable parameters = new Hashtable();
		parameters.Add("event", "Rate:Now");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", parameters);
		
		// Opens marketUrl, then replaces the show count with the "now" marker.
		Application.OpenURL(marketUrl);
		EncryptedPlayerPrefs.SetInt ("rateNoMoreShow", RATE_VALUE_NOW);
		
		// Nascondi popup
		NotificationCenter.instance.sendNotify(popup.popupName + PopupScript.DISMISS, null);
	}
	
	void onLaterClick(Hashtable data){
		action = true;
		
		Hashtable parameters = new Hashtable();
		parameters.Add("event", "Rate:Later");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", parameters);
		
	// Nascondi popup
		NotificationCenter.instance.sendNotify(popup.popupName + PopupScript.DISMISS, null);
	}
	
	void onNeverClick(Hashtable data){
		action = true;
		
		Hashtable parameters = new Hashtable();
		parameters.Add("event", "Rate:Never");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", parameters);
		EncryptedPlayerPrefs.SetInt("rateNoMoreShow", RATE_VALUE_NEVER);
		
		// Nascondi popup
		NotificationCenter.instance.sendNotify(popup.popupName + PopupScript.DISMISS, null);
	}
}
