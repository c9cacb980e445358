/*
 * Posts the Android version to a remote endpoint at start and stores whether an update exists
 * under updatePopupKey as 1 or 0. It then broadcasts checkDone through NotificationCenter.
 * MainScript waits for checkDone before it loads the title scene, so the notification is sent on
 * every path, including network or parse failure, which both store 0.
 */
using UnityEngine;
using System;
using System.Collections;

public class CheckUpdate : MonoBehaviour 
{
	static string url = "http://www.games-studio.example/treasuremaps/update.php";
	public static string updatePopupKey = "updateAvailable";
	public static string checkDone = "updateCheckDone";
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(checkAvailableUpdate());
	}
	
	IEnumerator checkAvailableUpdate()
	{
		WWWForm data = getDeviceVersionData();
		WWW bundleRequest = new WWW(url , data);
		bool updateAvailable = false;
		
		yield return bundleRequest;
		
		if (string.IsNullOrEmpty(bundleRequest.error))
		{
			try
			{
				// A nonzero integer reply means an update exists; non-numeric text throws and is
				// treated as no update.
				updateAvailable = Convert.ToBoolean(Convert.ToInt32(bundleRequest.text));
			}
			catch
			{
				Logger.debugLog("remote bundle version request failed 1");
				updateAvailable = false;
			}
		}
		else
		{	
			Logger.debugLog("remote bundle version request failed 2");
			updateAvailable = false;
		}
		
		if (updateAvailable) 
		{
			Logger.debugLog("Update Available");
			EncryptedPlayerPrefs.SetInt(updatePopupKey , 1 , EncryptedPlayerPrefs.SecurityLevel.basicEncryption) ;
		}
		else 
		{
			Logger.debugLog("Update Not Available");
			EncryptedPlayerPrefs.SetInt(updatePopupKey , 0 , EncryptedPlayerPrefs.SecurityLevel.basicEncryption) ;
		}
		// Sent after the flag is saved, so listeners reading updatePopupKey see the new value.
		NotificationCenter.instance.sendNotify(checkDone , null);
	}

	private WWWForm getDeviceVersionData()
	{
		WWWForm form = new WWWForm();
		form.AddField("android" , MainScript.androidVersion);
		
		return form;
	}
	
}
