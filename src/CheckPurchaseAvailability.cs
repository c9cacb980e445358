/*
 * At start, shows soldOut when everything is already bought, or when PurchaseManager reports that
 * no more levels of category diff can be bought.
 */
using UnityEngine;

public class CheckPurchaseAvailability : MonoBehaviour
{
	public Level.Categories diff;
	public GameObject soldOut;
	
	void Start()
	{
		if (PurchaseManager.isPurchaseAll())
		{
			soldOut.SetActive(true);
			return;
		}
		
		if (!PurchaseManager.isPurchasePossible(diff))
		{
			Logger.debugLog("it's not possible to purchase more "+diff+" levels, setting out of stock icon");
			soldOut.SetActive(true);
		}
	}
}
