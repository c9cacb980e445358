/*
 * Listens for sceneLoaded. When the data carries a purchaseSuccess flag, it shows the success or
 * the failed group and recalls the purchase-complete popup. A PurchasePopupClose notification
 * dismisses the popup by sending purchaseCompletePopupDismiss.
 */
using UnityEngine;
using System.Collections;

public class PurchaseCompletePopupScript : MonoBehaviour
{
	public GameObject successGroup = null;
	public GameObject failedGroup = null;
	
	void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoaded, checkPurchase);
		NotificationCenter.instance.addListener("PurchasePopupClose", closePopup);
	}
	void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoaded, checkPurchase);
		NotificationCenter.instance.removeListener("PurchasePopupClose", closePopup);
	}
	
    void checkPurchase(Hashtable data)
	{
		// A sceneLoaded without data, or without the flag, leaves both groups and the popup
		// untouched.
		if (data == null)
			return;
		
		if (data.ContainsKey("purchaseSuccess")) 
		{
			// The value is cast to bool, so the sender must store a bool under this key.
			if (!(bool)data["purchaseSuccess"]) 
			{
				successGroup.SetActive(false);
				failedGroup.SetActive(true);
			}
			else 
			{
				successGroup.SetActive(true);
				failedGroup.SetActive(false);
	        }
			
			NotificationCenter.instance.sendNotify("purchaseCompletePopupRecall", null);
		}
	}
	
    void closePopup(Hashtable data)
	{
		NotificationCenter.instance.sendNotify("purchaseCompletePopupDismiss", null);
	}
}
