/*
 * When this component is destroyed, the pooled instances of each listed prefab are destroyed too.
 */
using UnityEngine;

class PoolClear : MonoBehaviour {
	public GameObject[] prefabs; 
	
	void OnDestroy () {
		foreach(GameObject pooledItem in prefabs) {
			ObjectFetcher fetcher = ObjectFetcher.getInstance(pooledItem); 
			fetcher.clear();
		}
	}
}
