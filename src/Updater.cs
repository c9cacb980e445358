/*
 * Broadcasts updateMessage with null data on every frame while enabled.
 */
using UnityEngine;

public class Updater : MonoBehaviour 
{
	public static string updateMessage = "UpdaterUpdate";
	void Update()
	{
		NotificationCenter.instance.sendNotify(updateMessage, null);
	}
}
