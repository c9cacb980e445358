/*
 * Refreshes a TextMesh with the formatted current game time every half second. Updates stop while
 * a popup is open and resume when a popup is dismissed. Listeners are added in Awake and removed
 * in OnDestroy, so they stay registered while the object is disabled.
 */
using System.Collections;
using UnityEngine;


public class TimerLabel : MonoBehaviour {
	private TextMesh timerMesh;
	
	void Awake(){
		timerMesh = gameObject.GetComponent<TextMesh>();
	// Eventi per gestire il render/non render
		NotificationCenter.instance.addListener(NotificationCenter.popupDismissed, startUpdate);
		NotificationCenter.instance.addListener(NotificationCenter.popupRecalled, endUpdate);
	}
	
	void OnDestroy(){
		NotificationCenter.instance.removeListener(NotificationCenter.popupDismissed, startUpdate);
		NotificationCenter.instance.removeListener(NotificationCenter.popupRecalled, endUpdate);
	}
	
	void Start(){
		startUpdate(null);
	}
	
	IEnumerator updateTime(){
		while (true){
			// Waits first, so the text first changes half a second after updating starts.
			yield return new WaitForSeconds(.5f);
			timerMesh.text = Utils.timeFormat(GameEngine.getCurrentTime());
		}
	}
	
	void startUpdate(Hashtable data){
		// Started by name so that StopCoroutine with the same string can stop it.
		StartCoroutine("updateTime");
	}
	
	void endUpdate(Hashtable data){
		StopCoroutine("updateTime");
	}
}
