/*
 * Forwards each google+ButtonSoldout notification as a "Soldout:GooglePlus" event on the
 * GaDesignNoValue channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

public class SoldoutGooglePlusAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("google+ButtonSoldout", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("google+ButtonSoldout", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Soldout:GooglePlus");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
