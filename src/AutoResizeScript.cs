/*
 * On Awake, sets the sibling BoxModel's inner size to GameScreen's width and height.
 */
using UnityEngine;
using NorvaBex.Utils;

public class AutoResizeScript : MonoBehaviour {	
	public void Awake(){
		BoxModel model = GetComponent<BoxModel> ();
		model.innerSize = new Vector2(GameScreen.width, GameScreen.height);
	}
}
