/*
 * Reports which rules popup was shown. It records from each scene-loaded notification whether the
 * level has more than one tree. Then, on each rules popup recall without an "inputEventName"
 * entry, it sends a single or a double analytics event.
 */
using System.Collections;
using UnityEngine;

public class RulesAnalytics : MonoBehaviour{
	/// <summary>
	/// Set on each level load: true for a level with more than one tree.
	/// </summary>
	private bool isDouble;

	private void OnEnable(){
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoaded, onLevelLoaded);
		NotificationCenter.instance.addListener("rulesPopupRecall", onEvents);
	}
	
	private void OnDisable(){
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoaded, onLevelLoaded);
		NotificationCenter.instance.removeListener("rulesPopupRecall", onEvents);
	}
	
	private void onLevelLoaded(Hashtable data){
		// The notification must carry a Level under "level"; the cast fails otherwise.
		Level level = (Level) data["level"];
		
		isDouble = level.trees > 1;
	}
	
	private void onEvents(Hashtable data){
		// Recalls whose data carries "inputEventName" send nothing.
		if (data == null || !data.ContainsKey("inputEventName")){
			Hashtable hash = new Hashtable();
			
			if (isDouble){
				hash.Add("event", "Rules:Double");
			}else{
				hash.Add("event", "Rules:Single");
			}
			
			NotificationCenter.instance.sendNotify("GaDesignNoValue", hash);
		}
	}
}
