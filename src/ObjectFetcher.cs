/*
 * Keeps one reusable pool of instances per prefab, reached through getInstance. Released instances
 * wait under a per-prefab container beneath a shared root, which ReferenceContainerScript keeps
 * inactive and alive across scene loads. Fetch hands back a pooled instance before it creates a
 * new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectFetcher{
	
	private GameObject container;
	
	private GameObject prefab;
	
	private Queue<GameObject> freeInstances = new Queue<GameObject>();
	
	private static Transform objectContainer = new GameObject("ReferenceContainer",typeof(ReferenceContainerScript)).transform;
	
	public int maxObjects = int.MaxValue;
	
	private static Dictionary<GameObject, GameObject> containers = new Dictionary<GameObject, GameObject>();
	
	private static Dictionary<GameObject, ObjectFetcher> fetcherInstances = new Dictionary<GameObject, ObjectFetcher>();
	
	public static ObjectFetcher getInstance(GameObject prefab){
		if(!fetcherInstances.ContainsKey(prefab)){
			fetcherInstances.Add(prefab, new ObjectFetcher(prefab));
		}
		return fetcherInstances[prefab];
	}
	
	/**
	 * Private constructor 
	 */
	private ObjectFetcher(GameObject prefab){
		this.prefab = prefab;
		container = new GameObject(this.prefab.name);
		container.transform.parent = objectContainer;
		containers.Add(this.prefab, container);
	}
	
	public GameObject Fetch(){
		GameObject g;
		if(freeInstances.Count > 0){
			g = freeInstances.Dequeue();
			g.transform.parent = null;
			// Only position and scale are reset to the prefab's values; rotation and other state
			// carry over from the last use.
			g.transform.position = prefab.transform.position;
			g.transform.localScale = prefab.transform.localScale;
		}else{
			g = UnityEngine.Object.Instantiate(prefab) as GameObject;
		}
		return g;
	}
	
	public void Release(GameObject releasingObject){
		// Once maxObjects instances are already pooled, any further release destroys the object
		// instead.
		if(freeInstances.Count >= maxObjects){
			GameObject.Destroy(releasingObject);
			return;
		}
		releasingObject.transform.parent = container.transform;
		freeInstances.Enqueue(releasingObject);
	}
	
	public void allocate(int amount){
		// Tops the pool up to amount, capped at maxObjects; e.g. amount 10 with 4 free creates 6,
		// and an amount at or below the free count creates none.
		if(amount > maxObjects)
			amount = maxObjects;
		int toBeCreated = amount - freeInstances.Count;
		for(int i = 0; i<toBeCreated; i++){
			GameObject g = UnityEngine.Object.Instantiate(prefab) as GameObject;
			this.Release(g);
		}
	}
	
	public void clear(){
		// Destroys only the pooled instances; the fetcher stays registered and instances already
		// fetched are untouched.
		while(freeInstances.Count > 0){
			GameObject.Destroy(freeInstances.Dequeue());
		}
	}
	
}
