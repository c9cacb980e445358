/*
 * Obsolete. On each frame the object has moved, it translates every listed element by that
 * movement divided by the matching parallaxValues entry, so a value of 2 moves it half as far.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Obsolete("Use ParallaxElement instead.")]
class Parallax : MonoBehaviour 
{
	private Vector3 lastPosition;
	public List<GameObject> parallaxElements = new List<GameObject>();
	/// <summary>
	/// Paired by index with parallaxElements and needs at least as many entries.
	/// </summary>
	public List<float> parallaxValues = new List<float>();
	
	public void Awake()
	{
		lastPosition = gameObject.transform.position;
	}
	
	public void Update()
	{
		if (gameObject.transform.position != lastPosition)
		{
			for ( int c = 0 ; c < parallaxElements.Count ; c++ )
			{
				parallaxElements[c].transform.Translate((gameObject.transform.position - lastPosition) / parallaxValues[c]);
			}
		}
		
		// Updated every frame, so each shift covers only one frame's movement.
		lastPosition = gameObject.transform.position;
	}
}
