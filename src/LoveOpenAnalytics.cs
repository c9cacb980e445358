/*
 * Forwards each heartPopupRecall notification, which LoveShoppingCart sends, as a "Love:Opened"
 * event on GaDesignNoValue. It listens only while enabled.
 */
using UnityEngine;
using System.Collections;

class LoveOpenAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("heartPopupRecall", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("heartPopupRecall", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Love:Opened");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
