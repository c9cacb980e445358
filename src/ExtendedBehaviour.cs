using UnityEngine;

public class ExtendedBehaviour : MonoBehaviour {

	private ETransform _eTransform;
	public ETransform eTransform {
		get {
			// Unity's overloaded == treats a destroyed component as null, so a removed ETransform
			// is looked up or added again on next access.
			if( _eTransform == null ) {
				_eTransform = GetComponent< ETransform >();
				if( _eTransform == null )
					_eTransform = gameObject.AddComponent< ETransform >();
			}
			
			return _eTransform;
		}
	}
	
	
	private EBounds _eBounds;
	public EBounds eBounds {
		get {
			if( _eBounds == null ) {
				_eBounds = GetComponent< EBounds >();
				if( _eBounds == null )
					_eBounds = gameObject.AddComponent< EBounds >();
			}
			
			return _eBounds;
		}
	}
}
