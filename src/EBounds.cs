/*
 * Holds one Bounds value; ETransform reads its extents through eBounds.
 */
using UnityEngine;

public class EBounds : MonoBehaviour 
{
	public Bounds bounds = new Bounds();
}
