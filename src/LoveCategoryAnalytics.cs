/*
 * Reports "Love:Category" through GaDesignNoValue each time the level purchase popup is recalled
 * after everything has been bought.
 */
using UnityEngine;
using System.Collections;

class LoveCategoryAnalytics : MonoBehaviour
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
        // Recalls made while purchases remain are ignored here. PurchaseOpenedAnalytics logs
        // those.
        if (!PurchaseManager.isPurchaseAll())
            return;

        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Love:Category");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
