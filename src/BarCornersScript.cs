/*
 * Measures a corner piece in Awake and stores its width in the shared static contentSize. In Start
 * it puts the left piece padding in from MainScript.leftUnity and the right piece contentSize plus
 * padding in from MainScript.rightUnity.
 */
using UnityEngine;

public class BarCornersScript : MonoBehaviour
{
	public static float contentSize = 110;
		
	public static float padding = 8;
	
    public GameObject bottomLeft;

    public GameObject bottomRight;
	
	void Awake()
	{
		// The left piece wins when both are set. With neither set, contentSize keeps 110.
		if (bottomLeft != null)
           contentSize = bottomLeft.renderer.bounds.size.x;
		else if (bottomRight != null)
			contentSize = bottomRight.renderer.bounds.size.x;
	}

	void Start ()
	{
		if (bottomLeft != null)
			bottomLeft.transform.position = new Vector3(MainScript.leftUnity + padding, bottomLeft.transform.position.y, bottomLeft.transform.position.z);
		
		if (bottomRight != null)
			bottomRight.transform.position = new Vector3(MainScript.rightUnity - contentSize - padding, bottomRight.transform.position.y, bottomRight.transform.position.z);
	}
}
