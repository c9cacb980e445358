using System.Collections.Generic;
using UnityEngine;


/*
Class: BackgroundTiling
	Allows infinite scrolling (both ways) for a background image
*/
public class BackgroundTiling : MonoBehaviour
{
	
	/*
		Property: subdivisions
		How many times we want to multiply it (when set to 2, create 2 bg copies => will allow scrolling to one direct)
	*/
	public int subdivisions = 2;
	

	private int leftMost;
	
	private int rightMost;
	
	private float size;
	
	private float partSize;
		
	private List<GameObject> parts = new List<GameObject>();

	
	/*
		Method: Start is called on initialization
		Prepares the object to work.
	*/
	private void Start()
	{
		// horizontal size to cover
		size = gameObject.renderer.bounds.size.x * (subdivisions - 1.0f) / subdivisions;

		// create parts evenly distributed around background
		for (int i = 0; i < subdivisions; ++i)
		{
			GameObject part = new GameObject("Part " + (i + 1));
			part.AddComponent<MeshFilter>().sharedMesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
			part.AddComponent<MeshRenderer>().material = gameObject.GetComponent<MeshRenderer>().sharedMaterial;
			// Each part shows its own 1/subdivisions slice of the texture, so together the parts
			// reproduce the original image.
			part.GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2(1.0f / subdivisions, 1));
			part.GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex", new Vector2(i * 1.0f / subdivisions, 0));

			part.transform.parent = transform;
			// Centres the slices on the parent: with 2 subdivisions, local x is -0.25 and 0.25,
			// each 0.5 wide.
			part.transform.localPosition = new Vector3(-(subdivisions - 1.0f) / (2.0f * subdivisions) + i * (1.0f / subdivisions), 0, 0);
			part.transform.localScale = new Vector3(1.0f / subdivisions, 1, 1);

			parts.Add(part);
		}

		// Only the parts render from here on; subdivisions must be at least 1 or parts[0] below
		// fails.
		Destroy(GetComponent<MeshFilter>());
		Destroy(GetComponent<MeshRenderer>());

		leftMost = 0;
		rightMost = parts.Count - 1;
		partSize = parts[0].renderer.bounds.size.x;
	}


	/*
		Method: Update runs every game cycle
		Moves objects to turn infinite slider
	*/
	private void Update()
	{
		// At most one part is recycled per frame; leftMost and rightMost step round the list as a
		// ring.
		if (parts[leftMost].renderer.bounds.max.x < MainScript.screenBounds.center.x - size / 2)
		{
			// leftmost part is off-view when moving right - move to the right of the rightmost part
			parts[leftMost].transform.position = parts[rightMost].transform.position + new Vector3(partSize, 0);
			rightMost = leftMost;
			leftMost++;
			if (leftMost >= parts.Count)
				leftMost = 0;
		}
		else if (parts[rightMost].renderer.bounds.min.x > MainScript.screenBounds.center.x + size / 2)
		{
			// rightmost part is off-view when moving left - move to the left of the leftmost part
			parts[rightMost].transform.position = parts[leftMost].transform.position - new Vector3(partSize, 0);
			leftMost = rightMost;
			rightMost--;
			if (rightMost < 0)
				rightMost = parts.Count - 1;
		}
	}

}
