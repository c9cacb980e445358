using UnityEngine;

class ParallaxElement : MonoBehaviour {
	
	[SerializeField] private GameObject _parallaxMaster;	// defines the MASTER object that this element will "Track"
	
	public GameObject parallaxMaster
	{
		get
		{
			return _parallaxMaster;
		}
		set
		{
			_parallaxMaster = value;
			// Resets the baseline so switching masters causes no jump.
			if (parallaxMaster != null)
			{
				lastPosition = parallaxMaster.transform.position;
			}
		}
	}


	public float parallaxValue = 1.0f;						// determines the parallax Value. The higher it is, the slower it moves.
	private Vector3 lastPosition;							// holds's MASTER's last Position

	public void Awake()
	{
		if (parallaxMaster != null)
		{
			lastPosition = parallaxMaster.transform.position;
		}
	}
	
	public void Update()
	{
		if (parallaxMaster == null)
		{
			return;
		}
		Vector3 diff = parallaxMaster.transform.position - lastPosition;
		if (diff != Vector3.zero) // check to see if there's any need to continue
		{
			// Moves by the master's displacement divided by parallaxValue: with 2, a master step
			// of 4 moves this by 2. Translate works in local space.
			gameObject.transform.Translate(diff / parallaxValue);	// Adjust position using the parallax value
			lastPosition = parallaxMaster.transform.position;		// stores the MASTER's position 
		}
	}
}
