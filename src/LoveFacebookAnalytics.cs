/*
 * Forwards each facebookButtonLove notification as a "Love:Facebook" event on the GaDesignNoValue
 * channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

class LoveFacebookAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("facebookButtonLove", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("facebookButtonLove", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Love:Facebook");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
