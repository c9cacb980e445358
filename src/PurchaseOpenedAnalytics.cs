/*
 * Logs each recall of the level purchase popup on GaDesignNoValue. It tells an opening from the
 * shopping button apart from one from a category button.
 */
using UnityEngine;
using System.Collections;

class PurchaseOpenedAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("levelPurchasePopupRecall", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("levelPurchasePopupRecall", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        // Only LoveShoppingCart adds "shoppingCart". Any other data, including null, counts as a
        // category button opening.
        if (data != null && data.ContainsKey("shoppingCart"))
            notificationData.Add("event", "Purchase:Opened:ShoppingButton");
        else
            notificationData.Add("event", "Purchase:Opened:CategoryButton");

        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
