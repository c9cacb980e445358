/*
 * Forwards each twitterButtonLove notification as a "Love:Twitter" event on the GaDesignNoValue
 * channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

class LoveTwitterAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("twitterButtonLove", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("twitterButtonLove", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Love:Twitter");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
