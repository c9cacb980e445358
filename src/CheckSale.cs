/*
 * Asks a remote endpoint when the component starts whether a sale is running. It stores the answer
 * under saleKey as 1 or 0 through EncryptedPlayerPrefs with basic encryption, so other code can
 * read it later. A network error or a reply that cannot be parsed stores 0.
 */
using UnityEngine;
using System;
using System.Collections;

public class CheckSale : MonoBehaviour 
{
	public const string saleKey = "purchaseAllSale";
	static string url = "http://www.games-studio.example/treasuremaps/sale.php";
	bool workOnEditor = false;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(checkAvailableSale());
	}
	
	IEnumerator checkAvailableSale()
	{
		WWWForm data = new WWWForm();
		data.AddField("fuck" , 1);
		WWW bundleRequest = new WWW(url , data);
		bool saleAvailable = false;
		
		yield return bundleRequest;
		
		if (string.IsNullOrEmpty(bundleRequest.error))
		{
			try
			{
				// The reply must parse as an integer. Any nonzero number such as "2" counts as a
				// sale and "0" does not, while text like "yes" throws and lands in the catch.
				saleAvailable = Convert.ToBoolean(Convert.ToInt32(bundleRequest.text));
			}
			catch
			{
				Logger.debugLog("remote bundle sale request failed 1");
				saleAvailable = false;
			}
		}
		else
		{	
			Logger.debugLog("remote bundle sale request failed 2");
			saleAvailable = false;
		}
		
		if (saleAvailable) 
		{
			Logger.debugLog("Sale Available");
			EncryptedPlayerPrefs.SetInt(saleKey , 1 , EncryptedPlayerPrefs.SecurityLevel.basicEncryption) ;
		}
		else 
		{
			Logger.debugLog("Sale Not Available");
			EncryptedPlayerPrefs.SetInt(saleKey , 0 , EncryptedPlayerPrefs.SecurityLevel.basicEncryption) ;
		}
	}

	
	
}
