/*
 * Tests buying packs on the level picker and redeeming promo codes. shopScene builds the cart
 * button, the purchase popup with its buy button, the result popup with success and failed groups,
 * and a sold-out marker for the Normal category. GoogleIAB.markOwned chooses which products the
 * store reports before start runs. The tests cover a purchase that fails, the stored records that
 * open packs, and the promo popup driven through the simulated keyboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Cat = Level.Categories;
using Product = PurchaseManager.ProductName;

public class ShopTests : PickerScene
{
	/// <summary>
	/// Reassigned each time shopScene builds the picker, so after a reload they point at the new
	/// scene's objects.
	/// </summary>
	ButtonScript cart, buy;
	GameObject bought, failed, soldOut;
	Transform shop, done;

	/// The picker with the cart, the purchase popup and its buy button, and the purchase result popup.
	void shopScene()
	{
		picker();
		cart = button(NotificationCenter.shoppingCartClicked, new Vector3(300, 200));
		// The test tells cart from heart by sharedMaterial.name: "cart" while packs can be bought,
		// "love" once everything is owned.
		LoveShoppingCart love = cart.gameObject.AddComponent<LoveShoppingCart>();
		love.love = mat("love");
		love.loveHighlight = mat("love highlight");
		love.shoppingCart = mat("cart");
		love.shoppingCartHighlight = mat("cart highlight");
		shop = popup("levelPurchasePopup");
		buy = button(NotificationCenter.purchaseEasiest, new Vector3(0, 100), shop);
		done = popup("purchaseCompletePopup");
		// Attached to the parent of the transform returned by popup, with its success and failed
		// groups placed under that transform.
		PurchaseCompletePopupScript result = done.parent.gameObject.AddComponent<PurchaseCompletePopupScript>();
		result.successGroup = bought = part("Success", done);
		result.failedGroup = failed = part("Failed", done);
		CheckPurchaseAvailability check = part("NormalMark").AddComponent<CheckPurchaseAvailability>();
		check.diff = Cat.Normal;
		// The marker starts hidden; the purchase-gate test expects it shown once every pack is
		// owned.
		check.soldOut = soldOut = part("SoldOut", check.transform);
		soldOut.SetActive(false);
		on(check.gameObject);
	}

	static bool purchased(Product p)
	{
		return PurchaseManager.isPurchased(p);
	}

	[Fact]
	public void unpaidPurchaseFailsBackToThePickerAndOwnedPacksOpen()
	{
		// Only hardest_001 is owned, so Hardest shows three icons and Easiest two.
		GoogleIAB.markOwned("hardest_001");
		start();
		scene("scLevelSelect", shopScene);
		open("scLevelSelect");
		Assert.Equal(3, LevelSelect.categoryObjects[Cat.Hardest].icons.Count);
		Assert.Equal(2, LevelSelect.categoryObjects[Cat.Easiest].icons.Count);
		Assert.Equal("cart", cart.renderer.sharedMaterial.name);
		Assert.False(soldOut.activeSelf);

		click(cart);
		Assert.True(shop.gameObject.activeSelf);
		// done is reassigned when the picker is rebuilt, so waiting for it to change shows the
		// failed purchase led back to a freshly loaded picker.
		Transform firstPicker = done;
		click(buy);
		until(() => done != firstPicker && done.gameObject.activeSelf);
		Assert.Equal("scLevelSelect", EngineHost.loadedScene);
		Assert.True(failed.activeSelf);
		Assert.False(bought.activeSelf);
		Assert.Contains("Design:Purchase:Failed", GA.events);
		Assert.False(purchased(Product.easiest_001));
		Assert.Equal(2, LevelSelect.categoryObjects[Cat.Easiest].icons.Count);
	}

	[Fact]
	public void purchaseGateOpensFreeAndOwnedPacksOnlyWithAValidRecord()
	{
		GoogleIAB.markOwned("easiest_001");
		start();
		// Level 1 of Hardest counts as purchased without any owned product. Level 3 of Easiest is
		// opened by the easiest_001 record, and level 3 of Hardest stays closed.
		Level sold = level(3, Cat.Easiest), hardest = level(3, Cat.Hardest);
		Assert.True(PurchaseManager.isPurchased(level(1, Cat.Hardest)));
		Assert.True(PurchaseManager.isPurchased(sold));
		Assert.False(PurchaseManager.isPurchased(hardest));
		Assert.False(purchased(Product.easiest_002));
		Assert.True(PurchaseManager.isPurchasePossible(Cat.Easiest));
		Assert.False(PurchaseManager.isPurchaseAll());

		// The record is checked against its key, its value and the device: a changed value or a
		// copy under another product's key opens nothing.
		string key = PurchaseManager.marketSharedPref + "easiest_001", other = PurchaseManager.marketSharedPref + "hardest_001";
		// The record lives in raw PlayerPrefs under marketSharedPref plus the product id, together
		// with "_c" and "_k" companion entries.
		string value = PlayerPrefs.GetString(key);
		PlayerPrefs.SetString(key, value + "x");
		Assert.False(PurchaseManager.isPurchased(sold));
		PlayerPrefs.SetString(key, value);
		Assert.True(PurchaseManager.isPurchased(sold));
		// All three entries are copied under the other product's key, and the pack still stays
		// closed, so the key itself is part of the check.
		PlayerPrefs.SetString(other, value);
		PlayerPrefs.SetString(other + "_c", PlayerPrefs.GetString(key + "_c"));
		PlayerPrefs.SetInt(other + "_k", PlayerPrefs.GetInt(key + "_k"));
		Assert.False(PurchaseManager.isPurchased(hardest));

		// A product gone from the inventory loses its record at the next query.
		GoogleIAB.clearOwned();
		// The recall event runs an inventory query; a product the store no longer reports has its
		// record deleted.
		send("levelPurchasePopupRecall");
		Assert.False(PlayerPrefs.HasKey(key));
		Assert.False(PurchaseManager.isPurchased(sold));

		// The "all" product opens every pack and leaves no category to buy, while Product.none
		// still reads as not purchased.
		GoogleIAB.markOwned("all");
		send("levelPurchasePopupRecall");
		Assert.True(PurchaseManager.isPurchaseAll());
		Assert.True(PurchaseManager.isPurchased(hardest));
		Assert.False(purchased(Product.none));
		Assert.All(Enum.GetValues(typeof(Cat)).Cast<Cat>(), c => Assert.False(PurchaseManager.isPurchasePossible(c)));

		// The scene's parts follow: the cart turns to the heart, the category shows sold out.
		scene("scLevelSelect", shopScene);
		open("scLevelSelect");
		Assert.True(soldOut.activeSelf);
		Assert.Equal("love", cart.renderer.sharedMaterial.name);
		Assert.Equal(3, LevelSelect.categoryObjects[Cat.Easiest].icons.Count);
	}

	[Fact]
	public void promoCodeIsSentAndRefusedBlankFailsCancelCloses()
	{
		PromoCode promo = null;
		ButtonScript code = null;
		start(() => {
			GameObject go = part("PromoPopup");
			PopupScript popup = go.AddComponent<PopupScript>();
			popup.popupName = "promoPopup";
			Transform content = part("Content", go.transform).transform;
			// The content starts hidden; the recall in ask shows it with the Open panel.
			content.gameObject.SetActive(false);
			promo = go.AddComponent<PromoCode>();
			promo.popup = popup;
			promo.open = part("Open", content);
			promo.insert = part("Insert", content);
			promo.loading = part("Loading", content);
			promo.fail = part("Fail", content);
			promo.success = part("Success", content);
			promo.packs = part("Packs", content).AddComponent<TextMesh>();
			code = button(PromoCode.promoCodeEvent, Vector3.zero, promo.open.transform);
			on(go);
		});
		List<Hashtable> unlocked = listen(PromoCode.couponUnlockedEvent);
		// Single throws unless exactly one panel is active, so every use also checks that only one
		// is shown.
		Func<string> panel = () => new[] { promo.open, promo.insert, promo.loading, promo.fail, promo.success }.Single(p => p.activeSelf).name;
		Action ask = () => {
			send("promoPopupRecall");
			Assert.Equal("Open", panel());
			click(code);
			Assert.Equal("Insert", panel());
		};

		ask();
		Assert.Contains("Design:Coupon:Opened:Yes", GA.events);
		// A blank entry goes straight to Fail without the Loading panel.
		EngineHost.keyboard.text = "  ";
		EngineHost.keyboard.done = true;
		frames(1);
		Assert.Equal("Fail", panel());

		ask();
		// The console is captured to read the request log, then restored in the finally block even
		// if an assertion fails.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			EngineHost.keyboard.text = "TREASURE";
			EngineHost.keyboard.done = true;
			frames(1);
			Assert.Equal("Loading", panel());
			// The popup cannot be dismissed while the request is pending, and can be again once
			// Fail shows.
			Assert.False(promo.popup.dismissable);
			until(() => promo.fail.activeSelf);
		}
		finally
		{
			Console.SetOut(console);
		}
		// The server's answer came and was read as a refusal (not a failed request).
		Assert.Contains("validation request failed 1", log.ToString());
		Assert.True(promo.popup.dismissable);
		Assert.Empty(unlocked);
		// A refused code unlocks nothing: no coupon event and no product purchased.
		Assert.All(Enum.GetValues(typeof(Product)).Cast<Product>(), p => Assert.False(purchased(p)));

		ask();
		EngineHost.keyboard.wasCanceled = true;
		frames(1);
		// Cancelling the keyboard hides the content, the parent of the Open panel.
		Assert.False(promo.open.transform.parent.gameObject.activeSelf);
	}
}
