/*
 * Every frame, stretches the object's x scale to MainScript.width and keeps its y and z scale.
 */
using UnityEngine;

public class PaperResize : MonoBehaviour {

	void Update () {
		gameObject.transform.localScale = new Vector3(MainScript.width, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
	}
}
