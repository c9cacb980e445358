/*
 * Forwards each noMoreLevelsPopupRecall notification as a "Soldout:Opened" event on the
 * GaDesignNoValue channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

public class SoldoutOpenAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("noMoreLevelsPopupRecall", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("noMoreLevelsPopupRecall", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Soldout:Opened");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
