/*
 * Forwards each facebookButtonSoldout notification as a "Soldout:Facebook" event on the
 * GaDesignNoValue channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

public class SoldoutFacebookAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("facebookButtonSoldout", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("facebookButtonSoldout", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Soldout:Facebook");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
