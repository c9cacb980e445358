/*
 * Keeps this object's ToggleShown positions in step with its parent. Whenever the GUIContainer
 * reports a new position, the shown position becomes the parent's position and the hidden one sits
 * 150 units above it. A force-position notification then applies them at once.
 */
using System.Collections;
using UnityEngine;
using NorvaBex.Utils;


public class SuppositionConfirmScript : MonoBehaviour {
	public FlexContainer GUIContainer;
	
	void OnEnable(){
		// The notification name is built from GUIContainer's name, so GUIContainer must be
		// assigned before the object is enabled.
		NotificationCenter.instance.addListener(GUIContainer.name + "PositionUpdated", OnPositionUpdated);
	}
	
	void OnDisable(){
		NotificationCenter.instance.removeListener(GUIContainer.name + "PositionUpdated", OnPositionUpdated);
	}
	
	void OnPositionUpdated(Hashtable eventArgs){
		ToggleShown toggleShown = gameObject.GetComponent<ToggleShown>();
		toggleShown.shownPosition = transform.parent.position;
		toggleShown.hiddenPosition = transform.parent.position + new Vector3(0, 150);
		NotificationCenter.instance.sendNotify(toggleShown.toggleName + ToggleShown.forcePositionMessage, null);
	}
}
