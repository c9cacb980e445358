/*
 * Gives the visible screen's edges, size, centre and bounds in world coordinates by converting the
 * screen corners through the main camera each time they are read. Also adds component-wise helpers
 * for Vector2.
 */
using UnityEngine;

namespace NorvaBex.Utils {
public static class GameScreen
{
	public static float left { get { return bottomLeft.x; } }
	public static float right { get { return bottomRight.x; } }
	public static float top { get { return topLeft.y; } }
	public static float bottom { get { return bottomLeft.y; } }
	
	public static Vector2 topLeft { get { return ScreenToWorldPoint(new Vector3(0.0f, Screen.height, 0.0f)); } }
	public static Vector2 topRight { get { return ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f)); } }
	public static Vector2 bottomLeft { get { return ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)); } }
	public static Vector2 bottomRight { get { return ScreenToWorldPoint(new Vector3(Screen.width, 0.0f, 0.0f)); } }
	
	public static float width { get { return right - left; } }
	public static float height { get { return top - bottom; } }
	
	public static Vector2 center { get { return (bottomLeft + topRight)/2; } }
	
	public static Bounds bounds { get { return new Bounds(center, new Vector3(width, height)); } }
	
	public static Vector2 ScreenToWorldPoint(Vector2 screenPos)
	{
		if (Camera.main != null) {
			return Camera.main.ScreenToWorldPoint(screenPos);
		}
		
		// Without a main camera, the position is scaled to the 0..1 range and then by 800 and 480;
		// the screen centre becomes (0.5, 0.5) and then (400, 240).
		screenPos = screenPos.Div(new Vector2(Screen.width, Screen.height));
		return screenPos.Mul(new Vector2(800, 480));
	}

	public static Rect WorldToScreenBounds(Bounds bounds)
	{
		Vector2 screenPos = Camera.main.WorldToScreenPoint(bounds.TopLeft());
		// The size is converted as a point and the image of the origin is subtracted, leaving the
		// on-screen extent.
		Vector2 screenSize = Camera.main.WorldToScreenPoint(bounds.size) - Camera.main.WorldToScreenPoint(Vector3.zero);
		
		Rect screenBounds = new Rect(screenPos.x, screenPos.y, screenSize.x, screenSize.y);
		return screenBounds;
	}
}

public static class Vector2Ext
{
	public delegate float VectorElementDelegate(float el);

	/// <summary>
	/// Vector2 is a struct, so v is a copy: the caller's vector is not changed, and the returned
	/// value must be used.
	/// </summary>
	public static Vector2 ForEach(this Vector2 v, VectorElementDelegate expression)
	{
		for (int i = 0; i < 2; i++)
		{
			v[i] = expression(v[i]);
		}
		return v;
	}
	
	public delegate float VectorElementsDelegate(float a, float b);
	
	public static Vector2 ForEach(this Vector2 v, Vector2 other, VectorElementsDelegate expression)
	{
		for (int i = 0; i < 2; i++)
		{
			v[i] = expression(v[i], other[i]);
		}
		return v;
	}

	public static Vector2 Abs(this Vector2 v)
	{
		for (int i = 0; i < 2; i++)
		{
			v[i] = Mathf.Abs(v[i]);
		}
		return v;
	}
	
	public static Vector2 Mul(this Vector2 vector, Vector2 other)
	{
		return new Vector2(vector.x * other.x, vector.y * other.y);
	}
	
	public static Vector2 Div(this Vector2 vector, Vector2 other)
	{
		for (int i = 0; i < 2; i++)
		{
			// A component that is 0 in both vectors yields 1 instead of 0/0; (0, 4).Div((0, 2)) is
			// (1, 2). A zero divisor alone still divides by zero.
			if (vector[i] == 0.0f && other[i] == 0.0f)
			{
				vector[i] = 1.0f;
				other[i] = 1.0f;
			}
		}
		return new Vector2(vector.x / other.x, vector.y / other.y);
	}
}

}
