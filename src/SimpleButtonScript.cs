/*
 * A concrete button with the default ButtonScript behaviour and no overrides.
 */
using UnityEngine;

public class SimpleButtonScript : ButtonScript {	
	public SimpleButtonScript():base() {
	}
}
