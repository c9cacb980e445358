/*
 * On Awake, keeps its GameObject across scene loads and attaches one component for every loaded
 * type implementing IMonoSingleton, then exposes itself through the static instance field.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Linq;

public class SingletonContainer : MonoBehaviour
{
		static public SingletonContainer instance;
		
		private void  Awake ()
		{
				DontDestroyOnLoad (this.gameObject);
				
				Type interfaceType = typeof (IMonoSingleton);


				foreach (System.Type p in AppDomain.CurrentDomain.GetAssemblies().ToList().SelectMany(s => s.GetTypes()).
				                         Where(p => interfaceType.IsAssignableFrom(p))) {
						if (p == interfaceType) {
								continue;
						}
						this.gameObject.AddComponent (p);
				}
				
				instance = this;
		}
}
