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
		transform.position = startPosition;
		startPosition.x -= MainScript.leftUnity;
		startPosition.y -= MainScript.bottomUnity;
		Destroy(this);
	}
}
