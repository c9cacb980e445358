/*
 * Level icon button. When pressed, it prepares a levelSelected event carrying its level under
 * "level" and sends iconDown straight away. OnButtonDown is overridden with an empty body.
 */
using UnityEngine;
using System.Collections;

public class IconScript : ButtonScript
{
	public Level level;
	
    protected override void OnButtonInit()
    {
        eventName = NotificationCenter.levelSelected;
    }

    protected override void OnButtonPress()
    {
        notificationData = new Hashtable();
        notificationData.Add("level", level);

        NotificationCenter.instance.sendNotify(NotificationCenter.iconDown, null);
    }

    protected override void OnButtonDown()
    {
    }
}
