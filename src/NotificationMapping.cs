/*
 * Forwards one NotificationCenter event to another. While enabled, each inputEvent is re-sent as
 * outputEvent, optionally with inputEventName added and optionally after delayFrames end-of-frame
 * waits.
 */
using UnityEngine;
using System.Collections;

public class NotificationMapping : MonoBehaviour 
{
	public string inputEvent;
	public string outputEvent;
	public bool passInputEventName;
	public int delayFrames;
	
	// Use this for initialization
	void OnEnable ()
	{
		if (inputEvent == null || outputEvent == null)
		{
			return;
		}
		
		NotificationCenter.instance.addListener(inputEvent, sendMessage);
	}
	
	void OnDisable ()
	{
		if (inputEvent == null || outputEvent == null)
		{
			return;
		}
		NotificationCenter.instance.removeListener(inputEvent, sendMessage);
	}
	
	public void setEvents (string input, string output)
	{
		// Unsubscribes under the old input name first; without this the listener would stay on the
		// old event.
		OnDisable();
		inputEvent = input;
		outputEvent = output;
		OnEnable();
	}
	
	void sendMessage(Hashtable hash)
	{
		if (inputEvent == null || outputEvent == null)
		{
			return;
		}
		
		Hashtable eventData = hash;
		if (passInputEventName)
		{
			// The table is copied so the sender's own table is not changed.
			eventData = hash == null ? new Hashtable() : new Hashtable(hash);
			eventData["inputEventName"] = inputEvent;
		}
		
		if (delayFrames > 0)
		{
			// A string-named coroutine carries the data through the delay.
			StartCoroutine("delayedSendMessage", eventData);
		}
		else
		{
			NotificationCenter.instance.sendNotify(outputEvent, eventData);
		}
	}
	
	IEnumerator delayedSendMessage (Hashtable data)
	{
		for (int i = 0; i < delayFrames; i++)
		{
			yield return new WaitForEndOfFrame();
		}
		NotificationCenter.instance.sendNotify(outputEvent, data);
		yield return 0;
	}
}
