/*
 * Hides its game object whenever the scene-load notification fires, subscribing in Awake and
 * unsubscribing when the object is destroyed.
 */
using System.Collections;
using UnityEngine;
using MitaTro;

public class DisappearOnScreenChange : MonoBehaviour {
	void Awake() {
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoad, Disappear);
	}
	
	void OnDestroy() {
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoad, Disappear);
	}
	
	void Disappear(Hashtable data) {
		gameObject.SetActive(false);
	}
}
