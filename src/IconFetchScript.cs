/*
 * Pools level-select icons. On iconRequest it reuses a released icon or instantiates iconElement.
 * It then picks the material from the level's won flag, labels and names the icon by level number,
 * parents it under the requesting category and writes the icon back into the IconData. On
 * iconRelease it queues that IconData's icon for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IconFetchScript : MonoBehaviour
{
	public GameObject iconElement;
	public Material incompleteMaterial;
	public Material completedMaterial;
	
	static public Vector2 iconSize = Vector2.zero;
	
	private Queue<IconScript> icons = new Queue<IconScript>();

	void Awake()
	{
		// Shared static taken from the template's renderer bounds. It stays zero until this Awake
		// runs.
		iconSize = iconElement.renderer.bounds.size;
	}

	void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.iconRequest, fetchIcon);
		NotificationCenter.instance.addListener(NotificationCenter.iconRelease, releaseIcon);
	}
	
	void OnDisable()
	{		
		NotificationCenter.instance.removeListener(NotificationCenter.iconRequest, fetchIcon);
		NotificationCenter.instance.removeListener(NotificationCenter.iconRelease, releaseIcon);
	}

	void fetchIcon(Hashtable data)
	{
		IconScript newIcon;
		IconData iconData = (IconData)data["iconData"];
		Level newLevel = iconData.level;
		
		if (icons.Count > 0) {
			newIcon = icons.Dequeue();
		} else {
			newIcon = ((GameObject)Instantiate(iconElement)).GetComponent<IconScript>();
		}

		if (newLevel.won)
			newIcon.renderer.material = completedMaterial;
		else
			newIcon.renderer.material = incompleteMaterial;

		iconData.currIcon = newIcon;
		newIcon.level = newLevel;

		newIcon.transform.GetChild(0).GetComponent<TextMesh>().text = newLevel.number.ToString();
		newIcon.name = newLevel.number.ToString();
		// iconData.position is an offset from the category. It is turned into a world position
		// before the icon is parented.
		newIcon.transform.position = iconData.position + iconData.parentCategory.transform.position;
		newIcon.transform.parent = iconData.parentCategory.transform;

	}
	
	void releaseIcon(Hashtable data)
	{
		IconData iconData = (IconData)data["iconData"];
		// The icon is only queued. It keeps its position and parent until the next request reuses
		// it.
		icons.Enqueue(iconData.currIcon);
	}
}
