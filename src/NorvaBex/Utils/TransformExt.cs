using UnityEngine;

namespace NorvaBex.Utils {
/// <summary>
/// Moves a Transform along one axis. Left and right are the edges of the object's renderer bounds;
/// the local ones are measured from the parent's position.
/// </summary>
public static class TransformExt
{
	public static void SetX(this Transform transform, float x)
	{
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public static void SetZ(this Transform transform, float z)
	{
		Vector3 position = transform.position;
		position.z = z;
		transform.position = position;
	}

	public static void SetLeft(this Transform transform, float left)
	{
		transform.SetX(transform.position.x + left - transform.renderer.bounds.min.x);
	}

	public static void SetRight(this Transform transform, float right)
	{
		transform.SetX(transform.position.x + right - transform.renderer.bounds.max.x);
	}

	public static void SetLocalLeft(this Transform transform, float left)
	{
		transform.SetLeft(transform.parent.position.x + left);
	}

	public static void SetLocalRight(this Transform transform, float right)
	{
		transform.SetRight(transform.parent.position.x + right);
	}
}

}
