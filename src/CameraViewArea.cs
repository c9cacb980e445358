/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class CameraViewArea : MonoBehaviour {
	void Awake () {
		Destroy (gameObject);
	}
}
