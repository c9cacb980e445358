/*
 * Shows the one-tree or the two-tree rules group according to the "treeNumber" of the game-start
 * notification; any count other than 2 shows the one-tree group.
 */
using System.Collections;
using UnityEngine;

public class RulesPopup : MonoBehaviour {
	public GameObject oneTreeGroup;
	public GameObject twoTreesGroup;
	
	void OnEnable(){
		NotificationCenter.instance.addListener(NotificationCenter.gameStartedInfo, setContent);
	}
	
	void OnDisable(){
		NotificationCenter.instance.removeListener(NotificationCenter.gameStartedInfo, setContent);
	}
	
	void setContent(Hashtable data){
		// Unboxing requires the stored value to be exactly a short, otherwise the cast throws.
		short treesN = (short) data["treeNumber"];
		
		// E' stato guanto un livello a 2 alberi
		if (treesN == 2){
			oneTreeGroup.SetActive(false);
			twoTreesGroup.SetActive(true);
		} else {
			oneTreeGroup.SetActive(true);
			twoTreesGroup.SetActive(false);
		}
	}
}
