using UnityEngine;
using System.Collections;

/// <summary>
/// Yields intervalMultiplier end-of-frame waits before broadcasting; Unity runs Update as a
/// coroutine when it returns IEnumerator.
/// </summary>
public class SpecificUpdater : MonoBehaviour 
{
	public static string updateMessage = "SpecificUpdaterUpdate";
	public int intervalMultiplier = 1;
	IEnumerator Update()
	{
		for(int i = 0; i < intervalMultiplier; i++)
			yield return new WaitForEndOfFrame();
		NotificationCenter.instance.sendNotify(updateMessage, null);
	}
}
