/*
 * Sells level packs through the GoogleIAB billing plugin and records owned products as
 * EncryptedPlayerPrefs keys named after each product. initPurchaseSystem starts billing, and
 * billingSupportedEvent sets billingInitialized and queries inventory. A successful query result
 * is stored in static lists and copied into local keys by syncronizePurchases. A buy request only
 * records the product and asks for a transition-only scene load; purchaseStart, run when that
 * transition completes, makes the store call. A success sends analytics, queries inventory again
 * and, through the reloadLevel flag, reloads level select once that query returns. isPurchased
 * answers from local keys alone, and all this state lives in static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class PurchaseManager : MonoBehaviour, IMonoSingleton
{
	/// <summary>
	/// Prefix of the per-product success notification: purchaseSucceededEvent appends the product
	/// id, for example purchaseSuccess_easy_001.
	/// </summary>
	public static readonly string PurchaseSuccessfulEventNamePrefix = "purchaseSuccess_";
	public const int maxPackageNumberNoPurchase = 2;
	/// <summary>
	/// Prefix of the local key that marks a product owned; syncronizePurchases writes it and
	/// isPurchased checks it, for example unl_hard_002.
	/// </summary>
	public const string marketSharedPref = "unl_";
	/// <summary>
	/// Prefix of the promo key paired with a market key. Without a store purchase, a market key is
	/// kept only if this key exists and both keys pass the encryption check.
	/// </summary>
	public const string promocodeSharedPref = "prmunl_";
	/// <summary>
	/// Amounts reported in the GaBusiness notification. The all product reports allPrice, or
	/// allDiscountPrince when purchaseAllSale is above zero; every other product reports
	/// normalPrice.
	/// </summary>
	private const int allPrice = 390;
	private const int allDiscountPrince = 250;
	private const int normalPrice = 50;
	
	private static PurchaseManager.EditorLevelsAccess editorAccess = PurchaseManager.EditorLevelsAccess.onlyAvailable;
	
	/// <summary>
	/// Set by purchaseSucceededEvent so that the next inventory result, success or failure, reloads
	/// level select once and clears the flag.
	/// </summary>
	private static bool reloadLevel = false;
	
	
	/// <summary>
	/// Maps each Level.Categories value to its ordered ProductName array. setUpPacks fills it in
	/// Awake, so category lookups need an Awake to have run first.
	/// </summary>
	private static Hashtable sequences;
	
	/// <summary>
	/// Set by billingSupportedEvent and cleared by billingNotSupportedEvent or
	/// shutDownPurchaseSystem. While it is false, querySkusInfo and purchase only log.
	/// </summary>
	public static bool billingInitialized = false;

	private static List<GooglePurchase> _productsPurchased;
	private static List<GoogleSkuInfo> _productsInfo;
	
	/// <summary>
	/// Product waiting for the transition to finish; none means nothing is pending.
	/// </summary>
	private static ProductName purchasingProduct = ProductName.none;
	

	
	/// <summary>
	/// Read-only view of the purchases from the latest successful inventory query; a failed query
	/// sets the backing list to null.
	/// </summary>
	public static ReadOnlyCollection<GooglePurchase> productPurchased
	{
		get { return _productsPurchased.AsReadOnly(); }
	}
	
	public static ReadOnlyCollection<GoogleSkuInfo> productsInfo
	{
		get { return _productsInfo.AsReadOnly(); }
	}

	
	/// <summary>
	/// Awake runs before OnEnable, so the sequences exist before the purchase handlers are
	/// subscribed.
	/// </summary>
	private void Awake()
    {
		setUpPacks();
    }
	
    /// <summary>
    /// Subscribes the category purchase handlers, the transition-completed hook that starts a
    /// pending purchase, the popup hook that refreshes inventory, and the six billing events.
    /// OnDisable removes the same set.
    /// </summary>
    private void OnEnable()
    {
		NotificationCenter.instance.addListener(NotificationCenter.purchaseEasiest, purchaseMoreEasiestLevels);
		NotificationCenter.instance.addListener(NotificationCenter.purchaseEasy, purchaseMoreEasyLevels);
        NotificationCenter.instance.addListener(NotificationCenter.purchaseNormal, purchaseMoreNormalLevels);
		NotificationCenter.instance.addListener(NotificationCenter.purchaseHard, purchaseMoreHardLevels);
		NotificationCenter.instance.addListener(NotificationCenter.purchaseHarder, purchaseMoreHardestLevels);
		NotificationCenter.instance.addListener(NotificationCenter.purchaseAll, purchaseAllLevels);
		
		NotificationCenter.instance.addListener(NotificationCenter.transitionLoadingCompleted, purchaseStart);
		NotificationCenter.instance.addListener("levelPurchasePopupRecall", querySkusInfoNotification);

		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    }
	
	
    private void OnDisable()
    {
        NotificationCenter.instance.removeListener(NotificationCenter.purchaseEasiest, purchaseMoreEasiestLevels);
		NotificationCenter.instance.removeListener(NotificationCenter.purchaseEasy, purchaseMoreEasyLevels);
        NotificationCenter.instance.removeListener(NotificationCenter.purchaseNormal, purchaseMoreNormalLevels);
		NotificationCenter.instance.removeListener(NotificationCenter.purchaseHard, purchaseMoreHardLevels);
		NotificationCenter.instance.removeListener(NotificationCenter.purchaseHarder, purchaseMoreHardestLevels);
		NotificationCenter.instance.removeListener(NotificationCenter.purchaseAll, purchaseAllLevels);
		
		NotificationCenter.instance.removeListener(NotificationCenter.transitionLoadingCompleted, purchaseStart);
		NotificationCenter.instance.removeListener("levelPurchasePopupRecall", querySkusInfoNotification);
		
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
    }
	
	
	private static void billingSupportedEvent()
	{
		billingInitialized = true;
		querySkusInfo();
	}
	
	
	private static void billingNotSupportedEvent(string error)
	{
		Logger.debugLog("billingNotSupportedEvent: " + error);
		billingInitialized = false;
	}


	/// <summary>
	/// Stores both lists and rewrites the local ownership keys from them. When a purchase is
	/// waiting on this query, it then reloads level select with success.
	/// </summary>
	private static void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		_productsPurchased = purchases;
		_productsInfo = skus;
		syncronizePurchases();
		
		if (reloadLevel)
		{
			reloadLevel = false;
			reloadLevelSelect(true);
		}
	}
	
	
	/// <summary>
	/// Clears both stored lists. When a purchase was waiting on this query, it reloads level select
	/// reporting failure.
	/// </summary>
	private static void queryInventoryFailedEvent(string error)
	{
		Logger.debugLog("queryInventoryFailedEvent: " + error);

		_productsPurchased = null;
		_productsInfo = null;
		
		if (reloadLevel)
		{
			reloadLevel = false;
			reloadLevelSelect(false);
		}
		
	}
	
	private static void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Logger.debugLog("purchaseSucceededEvent: " + purchase);
		
		// Sends a design event, then a business event with name, currency and amount, then the
		// per-product success event. It then marks the reload and queries inventory, so local keys
		// are updated before level select reloads.
		Hashtable data = new Hashtable();
        data.Add("event", "Purchase:Succeeded");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", data);
		
		Hashtable data2 = new Hashtable();
        data2.Add("name", purchase.productId);
        data2.Add("currency", "EUR");
		// Example: productId all with purchaseAllSale 1 reports 250, and without a positive sale
		// value reports 390; easy_001 reports 50.
		if (purchase.productId == ProductName.all.ToString())
		{
			if (EncryptedPlayerPrefs.GetInt("purchaseAllSale") > 0)
			{
		        data2.Add("amount", allDiscountPrince);
			}
			else
			{
		        data2.Add("amount", allPrice);
			}
		}
		else
		{
	        data2.Add("amount", normalPrice);
		}
		NotificationCenter.instance.sendNotify("GaBusiness", data2);
		
		NotificationCenter.instance.sendNotify(PurchaseManager.PurchaseSuccessfulEventNamePrefix + purchase.productId, null);
		
		reloadLevel = true;
		querySkusInfo();
	}
	
	
	private static void purchaseFailedEvent(string error)
	{
		Logger.debugLog("purchaseFailedEvent: " + error);

		Hashtable data = new Hashtable();
        data.Add("event", "Purchase:Failed");
		NotificationCenter.instance.sendNotify("GaDesignNoValue", data);
		
		// Reloads level select at once with purchaseSuccess false; no inventory query follows.
		reloadLevelSelect(false);
	}
	
	
	/// <summary>
	/// Requests the level-select scene and passes under purchaseSuccess whether the flow succeeded.
	/// </summary>
	private static void reloadLevelSelect(bool success)
	{
		Hashtable data = new Hashtable();
		data.Add("scene", ScenePrepare.LevelName.scLevelSelect.ToString());
		data.Add("purchaseSuccess", success);
		NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, data);
	}
	

	private static void syncronizePurchases()
	{
		if (productPurchased == null)
			return;

        // Walks every ProductName name, including all and none.
        foreach(string productString in Enum.GetNames(typeof(ProductName)))
		{
			string product = productString;
			
			// Only a record in the Purchased state counts; a matching id in any other state is
			// treated as absent.
			GooglePurchase googlePurchase = productPurchased.Where(googleData => googleData.productId == product && googleData.purchaseState == GooglePurchase.GooglePurchaseState.Purchased).FirstOrDefault();
    		// With no store purchase, a market key with no promo key is deleted. When a promo key
    		// exists but either key fails the device-dependent encryption check, both keys are
    		// deleted.
    		if (googlePurchase == null)
			{
				if (EncryptedPlayerPrefs.HasKey(marketSharedPref + product))
				{
					if (!EncryptedPlayerPrefs.HasKey(promocodeSharedPref + product))
					{
						EncryptedPlayerPrefs.DeleteKey(marketSharedPref + product);
						Logger.debugLog("Google purchase: " + product + " removed from file (no purchase nor promo code found)");
					}
					else if ((!EncryptedPlayerPrefs.CheckEncryption(marketSharedPref + product, EncryptedPlayerPrefs.DataType.dataString, EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption))
						  || (!EncryptedPlayerPrefs.CheckEncryption(promocodeSharedPref + product, EncryptedPlayerPrefs.DataType.dataString, EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption)))
					{
						EncryptedPlayerPrefs.DeleteKey(marketSharedPref + product);
						EncryptedPlayerPrefs.DeleteKey(promocodeSharedPref + product);
						Logger.debugLog("Google purchase: " + product + " removed from file (encryption check failed on purchase or promo cose)");
					}
				}
			}
			else
			{
				// When a store purchase is found, a fresh random 10-character value is written
				// under the market key with device-dependent encryption; isPurchased later tests
				// this key with CheckEncryption.
				EncryptedPlayerPrefs.SetString(marketSharedPref + product, Utils.randomString(10), EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption);
				Logger.debugLog("Google purchase: " + product + " saved on file");
			}
		}
	}
	
	
	/// <summary>
	/// The outcome of init arrives later through billingSupportedEvent or billingNotSupportedEvent.
	/// </summary>
	public static void initPurchaseSystem()
	{
		if (!billingInitialized)
			GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
	}
	
	
	/// <summary>
	/// Unbinds the billing service and clears the flag; when billing is not initialized it only
	/// logs.
	/// </summary>
	public static void shutDownPurchaseSystem()
	{
		if (!billingInitialized)
		{
			Logger.debugLog("Purchase system not initialized");
			return;
		}
		
		GoogleIAB.unbindService();
		
		billingInitialized = false;
	}
	
	
	private static void querySkusInfo()
	{
		if (!billingInitialized)
		{
			Logger.debugLog("Purchase system not initialized");
			return;
		}

        // Queries every enum name, including all and none; results arrive through the inventory
        // events.
        string[] skuNames = Enum.GetNames(typeof(ProductName));
		
		GoogleIAB.queryInventory(skuNames);
	}
	
	
	/// <summary>
	/// Returns without starting a transition when billing is off. Otherwise the store call waits
	/// for purchaseStart.
	/// </summary>
	public static void purchase(ProductName product)
	{
		
		if (!billingInitialized)
		{
			Logger.debugLog("Purchase system not initialized");
			return;
		}

		Logger.debugLog("Purchasing " + product);
		
		purchasingProduct = product;
				
		Hashtable data = new Hashtable();
		data.Add("transitionOnly", true);
		NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, data);
	}
	
	/// <summary>
	/// Runs on every completed transition and returns at once unless a product is pending. It
	/// resets the pending product to none after the call, so later transitions start nothing.
	/// </summary>
	public static void purchaseStart(Hashtable data)
	{
		
		if (purchasingProduct == ProductName.none)
			return;
			
		GoogleIAB.purchaseProduct(purchasingProduct.ToString());
		
		purchasingProduct = ProductName.none;
	}
	
	
	/// <summary>
	/// Lets the purchase popup refresh inventory through the same billing guard.
	/// </summary>
	private void querySkusInfoNotification(Hashtable data)
	{
		querySkusInfo();
	}
	
	
	/// <summary>
	/// The enum names are the store product ids. Each value is the category base plus the pack
	/// number (for example 3002), which getProductName relies on; all and none lie outside that
	/// scheme.
	/// </summary>
	public enum ProductName
	{
		easiest_001=1001,
		easiest_002=1002,
		easiest_003=1003,
		easiest_004=1004,
		easiest_005=1005,
		easy_001=2001,
		easy_002=2002,
		normal_001=3001,
		normal_002=3002,
		normal_003=3003,
		normal_004=3004,
		normal_005=3005,
		hard_001=4001,
		hard_002=4002,
		hard_003=4003,
		hard_004=4004,
		hardest_001=5001,
		hardest_002=5002,
		hardest_003=5003,
		hardest_004=5004,
		hardest_005=5005,
		
		all=9999,
		none=0 // no purchase
	}
	
	
	
	private enum EditorLevelsAccess
	{
		noPurchases=0,
		onlyAvailable=1,
		allLevels=2, //not for release!
	}
	
	
	/// <summary>
	/// Each category handler buys the next unowned pack of its category and ignores the Hashtable
	/// argument.
	/// </summary>
	private void purchaseMoreEasiestLevels(Hashtable data)
	{
		purchaseFirstUnpurchasedInSequence(Level.Categories.Easiest);
	}
	
	private void purchaseMoreEasyLevels(Hashtable data)
	{
		purchaseFirstUnpurchasedInSequence(Level.Categories.Easy);
	}
	
	
	private void purchaseMoreNormalLevels(Hashtable data)
	{
		purchaseFirstUnpurchasedInSequence(Level.Categories.Normal);
	}
	
	
	private void purchaseMoreHardLevels(Hashtable data)
	{
		purchaseFirstUnpurchasedInSequence(Level.Categories.Hard);
	}
	
	
	private void purchaseMoreHardestLevels(Hashtable data)
	{
		purchaseFirstUnpurchasedInSequence(Level.Categories.Hardest);
	}
	
	
	/// <summary>
	/// Buys all only when it is not already owned; no failure notification is sent when it is.
	/// </summary>
	private void purchaseAllLevels(Hashtable data)
	{
		if (isPurchased(ProductName.all))
			return;
		
		purchase(ProductName.all);
	}
	
	
	/// <summary>
	/// Walks the category's packs in order and targets the first one isPurchased reports unowned;
	/// with easiest_001 and easiest_002 owned, it picks easiest_003. With doThePurchase false it
	/// only reports whether such a pack exists. When every pack, or the all product, is owned, it
	/// returns false and, when buying, sends purchaseFailed.
	/// </summary>
	private static bool purchaseFirstUnpurchasedInSequence(Level.Categories category, bool doThePurchase = true)
	{
		ProductName[] purchaseSequence = (ProductName[])sequences[category];
		
		for (int i = 0; i < purchaseSequence.Length; i++)
		{
			if (isPurchased(purchaseSequence[i]))
				continue;
			
			if (doThePurchase)
				purchase(purchaseSequence[i]);
			
			return true;
		}
		
		if (doThePurchase)
			NotificationCenter.instance.sendNotify(NotificationCenter.purchaseFailed, null);
		
		return false;
	}
	
	
	
	/// <summary>
	/// True while the category still has a pack to buy; nothing is bought or notified.
	/// </summary>
	public static bool isPurchasePossible(Level.Categories category)
	{
		return purchaseFirstUnpurchasedInSequence(category, false);
	}
	
	
	public static bool isPurchaseAll()
	{
		return isPurchased(ProductName.all);
	}
	
	
	/// <summary>
	/// The order inside each array is the order in which packs are offered.
	/// </summary>
	private void setUpPacks()
	{
		sequences = new Hashtable();
		sequences.Add (Level.Categories.Easiest, new ProductName[]{ProductName.easiest_001, ProductName.easiest_002, ProductName.easiest_003, ProductName.easiest_004, ProductName.easiest_005});
		sequences.Add (Level.Categories.Easy, new ProductName[]{ProductName.easy_001, ProductName.easy_002});
		sequences.Add (Level.Categories.Normal, new ProductName[]{ProductName.normal_001, ProductName.normal_002, ProductName.normal_003, ProductName.normal_004, ProductName.normal_005});
		sequences.Add (Level.Categories.Hard, new ProductName[]{ProductName.hard_001, ProductName.hard_002, ProductName.hard_003, ProductName.hard_004});
		sequences.Add (Level.Categories.Hardest, new ProductName[]{ProductName.hardest_001, ProductName.hardest_002, ProductName.hardest_003, ProductName.hardest_004, ProductName.hardest_005});
	}
	
	
	/// <summary>
	/// An all key that passes the check makes every product count as owned except none; otherwise
	/// the product's own market key decides. Both tests use CheckEncryption with device-dependent
	/// encryption.
	/// </summary>
	public static bool isPurchased(ProductName pn)
	{
		if (EncryptedPlayerPrefs.CheckEncryption(marketSharedPref + ProductName.all, EncryptedPlayerPrefs.DataType.dataString, EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption))
		{
			if (pn == ProductName.none)
				return false;
			
			return true;
		}
		else if (EncryptedPlayerPrefs.CheckEncryption(marketSharedPref + pn.ToString(), EncryptedPlayerPrefs.DataType.dataString, EncryptedPlayerPrefs.SecurityLevel.deviceDependentEncryption))
		{
			return true;
		}
	
		return false;
	}
	
	
	/// <summary>
	/// Example: Hard and 2 give 4002, which is hard_002. Easy and 3 give 2003, which is undefined,
	/// so none is returned; categories outside the switch also give none.
	/// </summary>
	public static ProductName getProductName(Level.Categories category, int number)
	{
		int productInt = 0;
		
		switch (category)
		{
		case Level.Categories.Easiest:
			productInt = 1000 + number;
			break;
		case Level.Categories.Easy:
			productInt = 2000 + number;
			break;
		case Level.Categories.Normal:
			productInt = 3000 + number;
			break;
		case Level.Categories.Hard:
			productInt = 4000 + number;
			break;
		case Level.Categories.Hardest:
			productInt = 5000 + number;
			break;
		default:
			productInt = 0;
			break;
		}
		
		if (!Enum.IsDefined(typeof(PurchaseManager.ProductName), productInt))
			return PurchaseManager.ProductName.none;
			
		return (PurchaseManager.ProductName) productInt;
	}
	
	public static bool isPurchased(Level l)
	{
		// Package number 0 marks a free level, so it counts as owned without any key check.
		if (l.packageNumber == 0) return true;
		
		PurchaseManager.ProductName pn = getProductName(l.packageCategory, l.packageNumber);
				
		return isPurchased(pn);
	}
	
}
