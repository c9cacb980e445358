/*
 * Abstract base exposing an animated float value and a current time, both overridable.
 */
using UnityEngine;

public abstract class Animable : MonoBehaviour {
	
	public virtual float animableProperty {
		get;
		set;
	}
	public virtual float currentTime {
		get;
		set;
	}
}
