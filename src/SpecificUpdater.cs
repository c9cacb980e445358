using UnityEngine;
using System.Collections;

/// <summary>
/// Broadcasts updateMessage with no data once every intervalMultiplier frames.
/// </summary>
public class SpecificUpdater : MonoBehaviour 
{
	public static string updateMessage = "SpecificUpdaterUpdate";
	public int intervalMultiplier = 1;
	private int frames;
	void Update()
	{
		if (++frames < intervalMultiplier)
			return;
		frames = 0;
		NotificationCenter.instance.sendNotify(updateMessage, null);
	}
}
