/*
 * Scrolls the player's level statistics as a ticker. Two TextMesh copies of the same joined text
 * move left each frame. Whichever copy leaves the screen is repositioned so the text looks
 * continuous. A swipe on the linked swiper pauses the motion from its Began state until Ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using NorvaBex.Utils;
using MitaTro;

public class StatSlider : MonoBehaviour{
	
	
	public GameObject firstString;
	public GameObject secondString;
	public SwiperScript statsSwiper;
	
	public int sliderSpeed = 100;
	public float offset = 15f;
	private List<string> stats;
	private string displayString = "";
	private bool isActive = true;
	
	
	private static Dictionary<string, int> bm;
	
	void OnEnable() {
		NotificationCenter.instance.addListener(statsSwiper.name + SwiperScript.draggedEvent, onSwipe);
	}
	
	void OnDisable() {
		NotificationCenter.instance.removeListener(statsSwiper.name + SwiperScript.draggedEvent, onSwipe);
	}
	
	void onSwipe(Hashtable eventArgs) {
		var state = (string) eventArgs["state"];
		// Any other drag state leaves isActive as it is.
		if(state == "Began") isActive = false;
		else if(state == "Ended") isActive = true;
	}
	
	// Use this for initialization
	void Start () {
		LevelsStats mstats = LevelsManager.instance.getStats();
		var _firstString = firstString.GetComponent<TextMesh>();
		var _secondString = secondString.GetComponent<TextMesh>();
		// The strings are joined without separators, so any spacing must come from toStringList.
		stats = mstats.toStringList();
		for(int i=0; i < stats.Count; i++) {
			displayString += stats[i];
		}
		
		_firstString.text = displayString;
		_secondString.text = displayString;
		
		(firstString.transform).SetX(MainScript.rightUnity);
		(secondString.transform).SetLeft(BoundsExt.Right(firstString.renderer.bounds));
	}
	
	void Update() {
		// Bounds are measured before this frame's move. Expand grows the width by offset in total,
		// 7.5 per side at the default 15, so a copy counts as off screen only once it is clearly
		// past the edge.
		var firstBounds = firstString.renderer.bounds.Projected();
		firstBounds.Expand(Vector3.right * offset);
		var secondBounds = secondString.renderer.bounds.Projected();
		secondBounds.Expand(Vector3.right * offset);
		
		if(isActive) {
			firstString.transform.Translate(Vector3.left * sliderSpeed * Time.deltaTime);
			secondString.transform.Translate(Vector3.left * sliderSpeed * Time.deltaTime);
		}
		
		// After a swap, the copy still visible becomes firstString and the one that left becomes
		// secondString, which the branch below places on a later frame.
		if(!firstBounds.Intersects(GameScreen.bounds)) {
			//first has left screen; place it on the end
			swapStrings();
		} else if(!secondBounds.Intersects(GameScreen.bounds)) {
			//second has left screen; free to place it
			if(firstBounds.Left() > GameScreen.left) {
				// If the first copy has not reached the left edge, the gap is on the left, so the
				// second copy ends at that edge. If the first copy's right end is inside the
				// screen, the second starts at the right edge; otherwise it stays where it is.
				secondString.transform.SetRight(GameScreen.left);
			} else if(BoundsExt.Right(firstBounds) < GameScreen.right) {
				secondString.transform.SetLeft(GameScreen.right);
			}
		}
	}
	
	void swapStrings() {
		var tmp = firstString;
		firstString = secondString;
		secondString = tmp;
	}
}
