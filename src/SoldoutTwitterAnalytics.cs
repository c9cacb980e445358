/*
 * Forwards each twitterButtonSoldout notification as a "Soldout:Twitter" event on the
 * GaDesignNoValue channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

public class SoldoutTwitterAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("twitterButtonSoldout", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("twitterButtonSoldout", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Soldout:Twitter");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
