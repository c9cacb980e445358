/*
 * On Awake, sets the size limit and preallocates the object pool for each configured prefab, then
 * removes itself. Windows Phone 8 uses its own settings and every other platform uses the others.
 */
using UnityEngine;

class PoolInitializer : MonoBehaviour {

	[System.Serializable]
	public class PoolSetup {
		public GameObject prefab;
		public PoolSettings windowsPhone8 = new PoolSettings ();
		public PoolSettings others = new PoolSettings ();

		public class SpecificPoolSettings : PoolSettings {
			public RuntimePlatform platform = RuntimePlatform.Android;
		}

		[System.Serializable]
		public class PoolSettings {
			/// <summary>
			/// Only maxNumber has an initializer, so initialNumber starts at 0 and maxNumber at
			/// int.MaxValue.
			/// </summary>
			public int initialNumber, maxNumber = int.MaxValue;
		}

		public PoolSettings currentSettings {
			get {
				switch (Application.platform) {
				case RuntimePlatform.WP8Player:
					return windowsPhone8;
				default:
					return others;
				}
			}
		}
	};
	
	public PoolSetup[] pools;
	
	/**
	 * Here we just initialize the ObjectPools
	 */
	void Awake(){
		foreach(PoolSetup setup in pools){
			ObjectFetcher fetcher = ObjectFetcher.getInstance(setup.prefab);
			PoolSetup.PoolSettings settings = setup.currentSettings;
			// The cap is set before allocate so preallocation never exceeds it.
			fetcher.maxObjects = settings.maxNumber;
			fetcher.allocate(settings.initialNumber);
		}
		GameObject.Destroy(this);
		return;
	}
}
