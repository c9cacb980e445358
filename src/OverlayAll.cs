/*
 * At start, shows soldOut and hides sale when everything is bought. Otherwise it shows sale when
 * the stored purchaseAllSale value is above zero. Either object may be unset.
 */
using UnityEngine;

public class OverlayAll : MonoBehaviour
{
	public GameObject soldOut;
	public GameObject sale;
	
	void Start()
	{
		if (soldOut != null && PurchaseManager.isPurchaseAll())
		{
			soldOut.SetActive(true);
			if (sale != null)
				sale.SetActive(false);
		}
		else if (sale != null && EncryptedPlayerPrefs.GetInt("purchaseAllSale")>0)
		{
			if (soldOut != null)
				soldOut.SetActive(false);
			sale.SetActive(true);
		}
	}
}
