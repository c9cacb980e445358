/*
 * Back button that sets up the sceneLoad event with a "scene" entry naming destinationScene.
 * BarMovementScript reads that entry to load the level.
 */
using UnityEngine;
using System.Collections;

public class BarGoBackScript : ButtonScript
{
	public ScenePrepare.LevelName destinationScene;

    protected override void OnButtonReset()
    {
        eventName = NotificationCenter.sceneLoad;
    }

    protected override void OnButtonInit()
    {
        eventName = NotificationCenter.sceneLoad;
    }

    protected override void OnButtonPress()
    {
        notificationData = new Hashtable();
        notificationData.Add("scene", destinationScene.ToString());
    }
}
