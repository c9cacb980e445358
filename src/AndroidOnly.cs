/*
 * Declares an empty Awake, so this component runs no code of its own.
 */
using UnityEngine;

public class AndroidOnly : MonoBehaviour {

	void Awake () {
	}
}
