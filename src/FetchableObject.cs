/*
 * Pools instances of one prefab: fetch reuses a released object when one is stacked, and otherwise
 * instantiates a new copy of the prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FetchableObject
{
	public GameObject prefab;
	private Stack<GameObject> availableObjects = new Stack<GameObject>();
	
	public FetchableObject(GameObject prefab)
	{
		this.prefab = prefab;
	}
	
	public GameObject fetch()
	{
		if (availableObjects.Count > 0)
		{
			return availableObjects.Pop();
		}
		
		return Object.Instantiate(prefab) as GameObject;
	}
	
	public void release(GameObject releasingObject)
	{
		// Objects are stacked exactly as given, with no check for duplicates or for which prefab
		// they came from.
		availableObjects.Push(releasingObject);
	}
}
