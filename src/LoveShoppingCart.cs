/*
 * Switches a button between a heart look and a shopping-cart look, and routes its clicks. At Start
 * it uses the heart materials when everything is bought and the cart materials otherwise. A
 * successful purchase of the all product switches it to the heart at once. A shoppingCartClicked
 * notification opens the heart popup or the level purchase popup, using the same purchase test.
 */
using UnityEngine;
using System.Collections;

public class LoveShoppingCart : MonoBehaviour
{
	public Material love;
	public Material loveHighlight;
	public Material shoppingCart;
	public Material shoppingCartHighlight;
	
	void Start()
	{
		if (PurchaseManager.isPurchaseAll())
		{
			gameObject.renderer.material = love;
			// A ButtonScript must sit on the same object; both of its materials are replaced along
			// with the renderer's.
			gameObject.GetComponent<ButtonScript>().highlightMaterial = loveHighlight;
			gameObject.GetComponent<ButtonScript>().regularMaterial = love;
		}
		else
		{
			gameObject.renderer.material = shoppingCart;
			gameObject.GetComponent<ButtonScript>().highlightMaterial = shoppingCartHighlight;
			gameObject.GetComponent<ButtonScript>().regularMaterial = shoppingCart;
		}
	}

	void OnEnable()
	{
		// The event name is built from the purchase prefix plus the all product's name, so it must
		// match the name PurchaseManager sends.
		NotificationCenter.instance.addListener(PurchaseManager.PurchaseSuccessfulEventNamePrefix+PurchaseManager.ProductName.all.ToString(), setLoveIcon);
		NotificationCenter.instance.addListener(NotificationCenter.shoppingCartClicked, showPopup);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(PurchaseManager.PurchaseSuccessfulEventNamePrefix+PurchaseManager.ProductName.all.ToString(), setLoveIcon);
		NotificationCenter.instance.removeListener(NotificationCenter.shoppingCartClicked, showPopup);
	}
	
	private void setLoveIcon(Hashtable data)
	{
		gameObject.renderer.material = love;
		gameObject.GetComponent<ButtonScript>().highlightMaterial = loveHighlight;
		gameObject.GetComponent<ButtonScript>().regularMaterial = love;
	}

	private void showPopup(Hashtable data)
	{
		// heartPopupRecall is the event LoveOpenAnalytics logs.
		if (PurchaseManager.isPurchaseAll())
			NotificationCenter.instance.sendNotify("heartPopupRecall", null);
		else {
			// PurchaseOpenedAnalytics checks for this key to log the opening as coming from the
			// shopping button rather than a category button.
			Hashtable data2 = new Hashtable();
			data2.Add("shoppingCart", "1"); // just for analytics purposes, needs to be something other than null
			NotificationCenter.instance.sendNotify("levelPurchasePopupRecall", data2);
		}
	}
}
