/*
 * Holds one level icon slot of the selector: the level, its position relative to the owning
 * category and the icon object showing it. show and hide send iconRequest and iconRelease
 * notifications carrying the slot. CategoryColumn calls them for a whole column as it enters or
 * leaves the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Categorie del selettore di livello
/// </summary>
public class IconData{
	public Level level;
	public CategoryScript parentCategory;
	public IconScript currIcon;
	public Vector2 position = Vector2.zero;
	
	/// <summary>
	/// Built fresh on each access, so each notification gets its own table.
	/// </summary>
	private Hashtable eventArgs{
		get{
			Hashtable ret = new Hashtable();
			ret.Add("iconData", this);
			return ret;
		}
	}
	
	public void show(){
		NotificationCenter.instance.sendNotify(NotificationCenter.iconRequest, eventArgs);
	}
	
	public void hide(){
		NotificationCenter.instance.sendNotify(NotificationCenter.iconRelease, eventArgs);
		// Cleared so a hidden slot keeps no icon reference.
		currIcon = null;
	}
}

internal class CategoryColumn{
	public CategoryScript parentCategory;
	public Vector2 localPosition;
	public List<IconData> icons = new List<IconData>();
	/// <summary>
	/// Remembers the last state so show and hide are each sent once per transition, not on every
	/// move.
	/// </summary>
	private bool shown;
	
	public void checkPosition(){
		Vector2 globalPosition = localPosition + (Vector2) parentCategory.transform.position;
		// Only a box the size of one icon at the column's first icon is tested, and the column's
		// other icons follow that result.
		Bounds containerBounds = new Bounds(globalPosition, IconFetchScript.iconSize);
		
		bool inScreen = containerBounds.Intersects(NorvaBex.Utils.GameScreen.bounds);
		
		if(inScreen && !shown){
			foreach(var iconData in icons){
				iconData.show();
			}
			shown = true;
		}else if(!inScreen && shown){
			foreach(var iconData in icons){
				iconData.hide();
			}
			shown = false;
		}
	}
}
