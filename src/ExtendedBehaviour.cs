using UnityEngine;

public class ExtendedBehaviour : MonoBehaviour {

	private ETransform _eTransform;
	public ETransform eTransform {
		get {
			// Unity's overloaded == treats a destroyed component as null, so a removed ETransform
			// gets re-added on next access.
			if( _eTransform == null ) {
				_eTransform = gameObject.AddComponent< ETransform >();
			}
			
			return _eTransform;
		}
	}
	
	
	private EBounds _eBounds;
	public EBounds eBounds {
		get {
			if( _eBounds == null ) {
				// Adds a new EBounds even if the object already has one, since only this cached
				// field is checked.
				_eBounds = gameObject.AddComponent< EBounds >();
			}
			
			return _eBounds;
		}
	}
}
