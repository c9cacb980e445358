/*
 * Shifts this object once at load by subtracting the screen's left and bottom world edges from its
 * start position, then removes this component.
 */
using UnityEngine;

class InGamePositionTransposer : MonoBehaviour
{
	public Vector3 startPosition = Vector3.zero;
	
	void Reset()
	{
		startPosition = gameObject.transform.position;
	}
	
	void Awake () 
	{
		startPosition.x -= MainScript.leftUnity;
		startPosition.y -= MainScript.bottomUnity;
		transform.position = startPosition;
		Destroy(this);
	}
}
