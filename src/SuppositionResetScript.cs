/*
 * Whenever the GUIContainer reports a new position, moves this object's ToggleShown positions with
 * its parent. The shown position becomes the parent's position and the hidden one 150 units above
 * it, applied at once through the force-position notification.
 */
using UnityEngine;
using System.Collections;



public class SuppositionResetScript : MonoBehaviour {
	public FlexContainer GUIContainer;
	
	void OnEnable(){
		// GUIContainer must be assigned before enabling, because its name forms the notification
		// name.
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
