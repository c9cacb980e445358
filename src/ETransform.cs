using UnityEngine;

/// <summary>
/// Positions by edges: setters shift by the extents from eBounds.
/// </summary>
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
	/// <summary>
	/// The getter returns the centre, not the edge, so reading back a set value returns a different
	/// point.
	/// </summary>
	public Vector2 topLeft
	{
		get
		{
			return new Vector2(position.x, position.y);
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
			return position.x;
		}
		set
		{
			EVector3 newPosition = position;
			newPosition.x = value + eBounds.bounds.extents.x;
			position = newPosition;
		}
	}
}
