/*
 * Forwards each google+ButtonLove notification as a "Love:GooglePlus" event on the GaDesignNoValue
 * channel. It ignores the incoming data and listens only while enabled.
 */
using UnityEngine;
using System.Collections;

class LoveGooglePlusAnalytics : MonoBehaviour
{
    void OnEnable()
    {
        NotificationCenter.instance.addListener("google+ButtonLove", onEvents);
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener("google+ButtonLove", onEvents);
    }

    void onEvents(Hashtable data)
    {
        // pass to ga
        Hashtable notificationData = new Hashtable();
        notificationData.Add("event", "Love:GooglePlus");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", notificationData);
    }
}
