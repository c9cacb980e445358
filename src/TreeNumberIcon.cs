/*
 * Swaps the icon and its button's regular and highlighted materials between the one-tree and
 * two-tree sets, using the "treeNumber" of the game-start notification; any other count leaves
 * them unchanged.
 */
using System.Collections;
using UnityEngine;

public class TreeNumberIcon : MonoBehaviour {
	public Material oneTreeMat;
	public Material oneTreeMatHighlighted;
	public Material twoTreesMat;
	public Material twoTreesMatHighlighted;
	public ButtonScript buttonScript;
	
	void Awake(){
		NotificationCenter.instance.addListener(NotificationCenter.gameStartedInfo, setIcon);
	}
	
	void OnDestroy(){
		NotificationCenter.instance.removeListener(NotificationCenter.gameStartedInfo, setIcon);
	}
	
	void setIcon(Hashtable data){
		// The stored value must be a boxed short, or the cast throws.
		short tn = (short) data["treeNumber"];
		
		if(tn == 1){
			renderer.material = oneTreeMat;
			buttonScript.regularMaterial = oneTreeMat;
			buttonScript.highlightMaterial = oneTreeMatHighlighted;
		}else if(tn == 2){
			renderer.material = twoTreesMat;
			buttonScript.regularMaterial = twoTreesMat;
			buttonScript.highlightMaterial = twoTreesMatHighlighted;
		}
	}
}
