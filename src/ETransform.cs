/*
 * Exposes transform.position as EVector3 and derives the left edge and top-left corner from the
 * eBounds.bounds extents. The setters move the object so that edge lands on the value; for
 * example, extents.x 1 and left = 3 put x at 4.
 */
using UnityEngine;

public class ETransform : ExtendedBehaviour 
{
	public EVector3 position
	{
		get
		{
			return transform.position;
		}
		set
		{
			transform.position = value;
		}
	}
	public Vector2 topLeft
	{
		get
		{
			return new Vector2(position.x - eBounds.bounds.extents.x, position.y + eBounds.bounds.extents.y);
		}
		set
		{
			EVector3 newPosition = position;
			newPosition.x = value.x + eBounds.bounds.extents.x;
			newPosition.y = value.y - eBounds.bounds.extents.y;
			position = newPosition;
		}
	}
	public float left
	{
		get
		{
			return position.x - eBounds.bounds.extents.x;
		}
		set
		{
			EVector3 newPosition = position;
			newPosition.x = value + eBounds.bounds.extents.x;
			position = newPosition;
		}
	}
}
