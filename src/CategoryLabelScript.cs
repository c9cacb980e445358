/*
 * Shows the name of the category that most fills the screen horizontally, with a row of one to
 * five skull icons for it. Both update whenever that category changes during scrolling. Each
 * change also sends an analytics event saying whether it came from a category button, flagged
 * through the "CategoryButtonAnalytics" notification, or from a swipe. The lookup reads
 * LevelSelect.categoryObjects, so the categories must exist before Start.
 */
using System.Collections;
using UnityEngine;
using NorvaBex.Utils;

public class CategoryLabelScript : MonoBehaviour {
	public TextMesh currLabel;
	public GameObject skull1;
	public GameObject skull2;
	public GameObject skull3;
	public GameObject skull4;
	public GameObject skull5;
	public GameObject skullSpawner;
	
	private bool categoryButtonPressedAnalytics;
	private Level.Categories lastCategory;
	
	/// <summary>
	/// Picks the category whose bounds overlap the screen the most in width; when none overlaps it
	/// falls back to Easy.
	/// </summary>
	private Level.Categories currCategory{
		get{
			float overlapWidth = 0;
			Level.Categories label = Level.Categories.Easy;
			foreach(var pair in LevelSelect.categoryObjects){
				// Only the x size of the overlap is compared.
				float newOverlapWidth = BoundsExt.Intersection(pair.Value.bounds, MainScript.screenBounds).size.x;
				// Strict greater-than keeps the first category found when two overlaps tie.
				if(newOverlapWidth > overlapWidth){
					overlapWidth = newOverlapWidth;
					label = pair.Key;
				}
			}
			return label;
		}
	}
	
	/// <summary>
	/// Horizontal spacing between neighbouring skulls, in world units.
	/// </summary>
	private float skullsRelativeDistance = 20;
	
	void OnEnable(){
		NotificationCenter.instance.addListener("CategoryButtonAnalytics", setFlag);
	}
	
	void OnDisable(){
		NotificationCenter.instance.removeListener("CategoryButtonAnalytics", setFlag);
	}
	
	/// <summary>
	/// Raised when a category button is pressed; the next category change reads it and clears it.
	/// </summary>
	void setFlag(Hashtable data){
		categoryButtonPressedAnalytics = true;
	}
	
	void Start(){
		lastCategory = currCategory;
		currLabel.text = lastCategory.ToString();
		setSkull(lastCategory);
	}
	
	void Update(){
		Level.Categories checkLabel = currCategory;
		// Evaluated every frame, but the label and skulls are only touched when the result differs
		// from lastCategory. A change that follows a button press is reported as a button change,
		// and any other change as a swipe.
		if (lastCategory != checkLabel){
			// Analytics
			if (categoryButtonPressedAnalytics){
				Hashtable hash = new Hashtable();
				hash.Add("event", "CategoryChanged:Button");
				NotificationCenter.instance.sendNotify("GaDesignNoValue", hash);
			}else{
				Hashtable hash = new Hashtable();
				hash.Add("event", "CategoryChanged:Swipe");
				NotificationCenter.instance.sendNotify("GaDesignNoValue", hash);
			}
			
			// Cleared after each reported change so that a later swipe is not counted as a button
			// change.
			categoryButtonPressedAnalytics = false;
			transition(currCategory);
		}
	}
	
	void transition(Level.Categories newLabel){
		setSkull(newLabel);
		currLabel.text = newLabel.ToString();
		lastCategory = newLabel;
	}
	
	// Imposta la corretta usura dei teschi per la label di difficoltà
	void setSkull(Level.Categories diff){
		// All skulls are hidden first, so only those enabled by the matching case show.
		skull1.renderer.enabled = false;
		skull2.renderer.enabled = false;
		skull3.renderer.enabled = false;
		skull4.renderer.enabled = false;
		skull5.renderer.enabled = false;
		// Skulls are centered on skullSpawner, with offsets from -(n-1)/2 to +(n-1)/2 times
		// skullsRelativeDistance for n skulls. Hard places four at -30, -10, 10 and 30 with the
		// default 20; a value not listed leaves every skull hidden.
		switch(diff){
			case Level.Categories.Easiest :
				skull1.renderer.enabled = true;
				skull1.transform.position = skullSpawner.transform.position;
			break;
			case Level.Categories.Easy :
				skull1.renderer.enabled = true;
				skull2.renderer.enabled = true;
				skull1.transform.position = skullSpawner.transform.position + new Vector3(-skullsRelativeDistance * 1/2f, 0, 0);
				skull2.transform.position = skullSpawner.transform.position + new Vector3(skullsRelativeDistance * 1/2f, 0, 0);
			break;
			case Level.Categories.Normal :
				skull1.renderer.enabled = true;
				skull2.renderer.enabled = true;
				skull3.renderer.enabled = true;
				skull1.transform.position = skullSpawner.transform.position + new Vector3(-skullsRelativeDistance, 0, 0);
				skull2.transform.position = skullSpawner.transform.position;
				skull3.transform.position = skullSpawner.transform.position + new Vector3(skullsRelativeDistance, 0, 0);
			break;
			case Level.Categories.Hard :
				skull1.renderer.enabled = true;
				skull2.renderer.enabled = true;
				skull3.renderer.enabled = true;
				skull4.renderer.enabled = true;
				skull1.transform.position = skullSpawner.transform.position + new Vector3(-skullsRelativeDistance * 3/2f, 0, 0);
				skull2.transform.position = skullSpawner.transform.position + new Vector3(-skullsRelativeDistance * 1/2f, 0, 0);
				skull3.transform.position = skullSpawner.transform.position + new Vector3(skullsRelativeDistance * 1/2f, 0, 0);
				skull4.transform.position = skullSpawner.transform.position + new Vector3(skullsRelativeDistance * 3/2f, 0, 0);
			break;
			case Level.Categories.Hardest :
				skull1.renderer.enabled = true;
				skull2.renderer.enabled = true;
				skull3.renderer.enabled = true;
				skull4.renderer.enabled = true;
				skull5.renderer.enabled = true;
				skull1.transform.position = skullSpawner.transform.position + new Vector3(-skullsRelativeDistance * 2,	0, 0);
				skull2.transform.position = skullSpawner.transform.position + new Vector3(-skullsRelativeDistance,		0, 0);
				skull3.transform.position = skullSpawner.transform.position;
				skull4.transform.position = skullSpawner.transform.position + new Vector3(skullsRelativeDistance,		0, 0);
				skull5.transform.position = skullSpawner.transform.position + new Vector3(skullsRelativeDistance * 2,	0, 0);
			break;
		}
	}
}
