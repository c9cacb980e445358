/*
 * Runs the promo-code popup. A promoCodeRequest notification logs an analytics event, switches to
 * the input view and opens the on-screen keyboard, which Update polls. On confirm, a coroutine
 * posts the trimmed code with the device identifier. It then checks each returned pack with
 * EncryptedPlayerPrefs.CheckEncryption before storing unlock markers. The promoCode* methods keep
 * exactly one of five view objects active and set whether the popup may be dismissed. Recalling
 * the popup brings it back to the opening view.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MitaTro;
using NorvaBex.Utils;

public class PromoCode : MonoBehaviour {
	public const string promoCodeEvent = "promoCodeRequest";
	const string promoCodeUrl = "https://www.promo-host.example/treasuremaps/promocode.php";
	public const string couponUnlockedEvent = "couponUnlocked";
	
	/// <summary>
	/// Non-null only while a keyboard session is pending; Update clears it once the text is
	/// confirmed or cancelled, so each session is handled exactly once.
	/// </summary>
	TouchScreenKeyboard keyboard;
	
	public GameObject loading;
	public GameObject success;
	public GameObject fail;
	public GameObject insert;
	public GameObject open;
	public PopupScript popup;
	public TextMesh packs;
	
	
	/// <summary>
	/// Awake runs before OnEnable, so every view object and popup must already be assigned, because
	/// promoCodeOpen touches all of them.
	/// </summary>
	void Awake() {
		promoCodeOpen();
	}
	
	void OnEnable() {
		NotificationCenter.instance.addListener(promoCodeEvent,openKeyboard);
		NotificationCenter.instance.addListener(popup.popupName+PopupScript.RECALL,popupReset);
	}
	
	void OnDisable() {
		NotificationCenter.instance.removeListener(promoCodeEvent,openKeyboard);
		NotificationCenter.instance.removeListener(popup.popupName+PopupScript.RECALL,popupReset);
	}
	
	void openKeyboard(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Coupon:Opened:Yes");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
		
		promoCodeInsert();
		// Opens with empty text and the default layout, with autocorrection and multiline both
		// turned off.
		keyboard = TouchScreenKeyboard.Open (string.Empty, TouchScreenKeyboardType.Default, false, false);
	}
	
	void Update() {
		if(keyboard!=null) {
			// A confirmed entry moves to the loading view and starts validation; a cancel closes
			// the popup through the forced-dismiss notification instead.
			if(keyboard.done && !keyboard.wasCanceled) {
				promoCodeLoading();
				StartCoroutine(checkCode(keyboard.text));
				// Clearing the reference stops the next frame from seeing done again and starting
				// a second request for the same text.
				keyboard = null;
			} else if(keyboard.wasCanceled) {
				keyboard = null;
				NotificationCenter.instance.sendNotify(popup.popupName+PopupScript.FORCEDISMISS);
			}
		}
	}
	
	IEnumerator checkCode(string code) {
		// Input of only whitespace trims to empty and fails without a network call.
		code = code.Trim();
		if(string.IsNullOrEmpty(code)) {
			promoCodeFail();
			yield break;
		}
		
		WWWForm postData = new WWWForm();
		postData.AddField ("prc", code);
		postData.AddField("did", SystemInfo.deviceUniqueIdentifier);
		
		// Sends a form post; yielding the request suspends the coroutine until a response or an
		// error is available.
		WWW request = new WWW(promoCodeUrl, postData);
		yield return request;
		
		// Any transport error goes straight to the fail view.
		if(string.IsNullOrEmpty(request.error)) {
			try {
				var data = JSONAccess.instance.parseJSON(request.text);
				var error = Convert.ToInt32(data["error"]);
				// Expects a "packs" list of objects, each holding name, u, k and c. A missing key
				// or a wrong type throws, and the catch below turns that into the fail view.
				var packs = (List<object>) data["packs"];
				
				// Every pack must pass the check before any is unlocked. For example, with three
				// packs where the second fails, the loop breaks and nothing is stored.
				bool allright = true;
				for(int i = 0; i < packs.Count; i++) {
					var currentPack = (Dictionary<string, object>) packs[i];
					
					var name = (string) currentPack["name"];
					var u = (string) currentPack["u"];
					var k = Convert.ToInt32(currentPack["k"]);
					var c = (string) currentPack["c"];
					if(!EncryptedPlayerPrefs.CheckEncryption(name, u, k, c, EncryptedPlayerPrefs.DataType.dataString, EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption)) {
						allright = false;
						break;
					}
				}
				
				if(allright) {
					var unlockedPacks = string.Empty;
					for(int i = 0; i < packs.Count; i++) {
						var currentPack = (Dictionary<string, object>) packs[i];
						
						var name = (string) currentPack["name"];
						// Only packs not yet unlocked on this device get marker keys and appear in
						// the list, so redeeming the same code again writes nothing new.
						if(string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("unl_"+name, EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption))) {
							// Both keys hold a random 10-character string; only whether the value
							// is empty is tested here.
							EncryptedPlayerPrefs.SetString("unl_"+name, Utils.randomString(10), EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption);
							EncryptedPlayerPrefs.SetString("prmunl_"+name, Utils.randomString(10), EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption);
							
							// The pack named "all" is listed bare, while others get a suffix. For
							// example, packs "forest" and "all" give "forest (+32 levels)
							// \nall\n".
							if(name == "all") {
								unlockedPacks += name +"\n";
							} else {
								unlockedPacks += name +" (+32 levels) \n";
							}
						}
					}
					// An accepted code that unlocks nothing new still shows success, with "-" as
					// the list.
					if(string.IsNullOrEmpty(unlockedPacks)) unlockedPacks = "-";
					promoCodeWin(unlockedPacks);
				} else {
					promoCodeFail();
				}
			} catch {
				promoCodeFail();
				Logger.debugLog("remote promo code validation request failed 1");
			}
		} else {
			promoCodeFail();
			Logger.debugLog("remote promo code validation request failed 2");
		}
	}
	
	void promoCodeLoading() {
		loading.SetActive(true);
		fail.SetActive(false);
		success.SetActive(false);
		open.SetActive(false);
		insert.SetActive(false);
		// The popup cannot be dismissed while a request is in flight.
		popup.dismissable = false;
	}
	
	void promoCodeFail() {
		loading.SetActive(false);
		fail.SetActive(true);
		success.SetActive(false);
		open.SetActive(false);
		insert.SetActive(false);
		popup.dismissable = true;
	}
	
	void promoCodeOpen() {
		loading.SetActive(false);
		fail.SetActive(false);
		success.SetActive(false);
		open.SetActive(true);
		insert.SetActive(false);
		popup.dismissable = true;
	}
	
	/// <summary>
	/// Broadcasts couponUnlocked first and then writes the pack list into the packs TextMesh.
	/// </summary>
	void promoCodeWin(string unlockedPacks) {
		loading.SetActive(false);
		fail.SetActive(false);
		success.SetActive(true);
		open.SetActive(false);
		insert.SetActive(false);
		popup.dismissable = true;
		
		NotificationCenter.instance.sendNotify(couponUnlockedEvent);
		this.packs.text = unlockedPacks;
	}
	
	void promoCodeInsert() {
		loading.SetActive(false);
		fail.SetActive(false);
		success.SetActive(false);
		open.SetActive(false);
		insert.SetActive(true);
		// The popup cannot be dismissed while the keyboard is open; only cancel or confirm leaves
		// this view.
		popup.dismissable = false;
	}
	
	/// <summary>
	/// Runs when the popup is recalled. It logs "Coupon:Opened" and resets to the opening view, so
	/// a reopened popup never shows the previous result.
	/// </summary>
	void popupReset(Hashtable data) {
		Hashtable postData = new Hashtable();
		postData.Add("event","Coupon:Opened");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", postData);
		
		promoCodeOpen();
	}
}
