/*
 * Mutable reference-type 3D vector with implicit conversions to and from Vector3, each creating a
 * new value. The two-argument constructor sets z to 0, and the default constructor sets all three
 * to 0.
 */
using UnityEngine;

public class EVector3
{
	public EVector3()
	{
		x = 0f;
		y = 0f;
		z = 0f;
	}
	
	public EVector3(float x, float y)
	{
		this.x = x;
		this.y = y;
		z = 0f;
	}
	
	public EVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
	
	public float x
	{
		get;set;
	}
	
	public float y
	{
		get;set;
	}
	
	public float z
	{
		get;set;
	}
	
	public static implicit operator Vector3(EVector3 eVector)
	{
		return new Vector3(eVector.x, eVector.y, eVector.z);
	}
	public static implicit operator EVector3(Vector3 vector)
	{
		return new EVector3(vector.x, vector.y, vector.z);
	}
}
