/*
 * Adds component-wise Vector3 helpers: mapping with a delegate, absolute value, multiplication and
 * division, plus variants that replace NaN results with a placeholder. Every method receives its
 * vectors by value and returns the result as a new vector.
 */
using UnityEngine;

namespace NorvaBex.Utils {
public static class VectorExt
{
	public delegate float VectorElementDelegate(float el);
	
	public static Vector3 ForEach(this Vector3 v, VectorElementDelegate expression)
	{
		for (int i = 0; i < 3; i++)
		{
			v[i] = expression(v[i]);
		}
		return v;
	}
	
	public delegate float VectorElementsDelegate(float a, float b);
	
	public static Vector3 ForEach(this Vector3 v, Vector3 other, VectorElementsDelegate expression)
	{
		for (int i = 0; i < 3; i++)
		{
			v[i] = expression(v[i], other[i]);
		}
		return v;
	}
	
	public static Vector3 Abs(this Vector3 v)
	{
		for (int i = 0; i < 3; i++)
		{
			v[i] = Mathf.Abs(v[i]);
		}
		return v;
	}
	
	public static Vector3 Mul(this Vector3 vector, Vector3 other)
	{
		return new Vector3(vector.x * other.x, vector.y * other.y, vector.z * other.z);
	}
	public static Vector3 SafeMul(this Vector3 vector, Vector3 other, float placeholder = 1.0f)
	{
		return (new Vector3(vector.x * other.x, vector.y * other.y, vector.z * other.z).ManageNaN(placeholder));
	}
	public static Vector3 SafeMul(this Vector3 vector, Vector3 other, Vector3 placeholders)
	{
		return (new Vector3(vector.x * other.x, vector.y * other.y, vector.z * other.z).ManageNaN(placeholders));
	}
	
	/// <summary>
	/// Same rule as the Vector2 Div: a component that is 0 in both vectors gives 1.
	/// </summary>
	public static Vector3 Div(this Vector3 vector, Vector3 other)
	{
		for (int i = 0; i < 3; i++)
		{
			if (vector[i] == 0.0f && other[i] == 0.0f)
			{
				vector[i] = 1.0f;
				other[i] = 1.0f;
			}
		}
		return new Vector3(vector.x / other.x, vector.y / other.y, vector.z / other.z);
	}
	/// <summary>
	/// 0/0 gives NaN and becomes the placeholder, but a nonzero value over zero gives infinity,
	/// which ManageNaN leaves as is; (0,6,1)/(0,3,0) with placeholder 1 is (1,2,infinity).
	/// </summary>
	public static Vector3 SafeDiv(this Vector3 vector, Vector3 other, float placeholder = 1.0f)
	{
		return (new Vector3(vector.x / other.x, vector.y / other.y, vector.z / other.z).ManageNaN(placeholder));
	}
	public static Vector3 SafeDiv(this Vector3 vector, Vector3 other, Vector3 placeholders)
	{
		return (new Vector3(vector.x / other.x, vector.y / other.y, vector.z / other.z).ManageNaN(placeholders));
	}
	
	/// <summary>
	/// Only NaN components are replaced; infinities pass through unchanged.
	/// </summary>
	public static Vector3 ManageNaN(this Vector3 vector, float placeholder)
	{
		for (int i = 0; i < 3; i++)
		{
			if (float.IsNaN(vector[i]))
			{
				vector[i] = placeholder;
			}
		}
		return vector;
	}
	public static Vector3 ManageNaN(this Vector3 vector, Vector3 placeholders)
	{
		for (int i = 0; i < 3; i++)
		{
			if (float.IsNaN(vector[i]))
			{
				vector[i] = placeholders[i];
			}
		}
		return vector;
	}
	
	/// <summary>
	/// Keeps only the z component and zeroes x and y.
	/// </summary>
	public static Vector3 VectorKeepZ(this Vector3 v)
	{
		return new Vector3(0.0f, 0.0f, v.z);
	}

	/// <summary>
	/// Maps each infinite component to its sign and every other one, including NaN, to 0; (+inf, 3,
	/// -inf) becomes (1, 0, -1).
	/// </summary>
	public static Vector3 NormalizeToInfinity(this Vector3 v)
	{
		Vector3 res = Vector3.zero;
		for (int w = 0; w < 3; w++)
		{
			if (v[w] == float.PositiveInfinity)
			{
				res[w] = 1f;
			}
			else if (v[w] == float.NegativeInfinity)
			{
				res[w] = -1f;
			}
		}
		return res;
	}
}

}
