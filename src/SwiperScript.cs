/*
 * Makes an object draggable by touch and lets it coast after release. While a swipe lasts,
 * friction on the MotionManager is off, and each frame's movement divided by the frame time
 * becomes its velocity. The last queueSize samples are kept and averaged on release, when friction
 * is turned back on. Each stage is announced through NotificationCenter under the object's name
 * plus "Dragged", with a state of Began, Moved, Stationary or Ended. Popup notifications
 * deactivate and reactivate it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using NorvaBex;
using NorvaBex.Motion;
using NorvaBex.Touching;

public class SwiperScript : TouchableBehaviour
{
	public static string draggedEvent = "Dragged";
	private Vector3 startPosition;
	private Vector3 currentPosition;

	public bool lockX;
	public bool lockY;
	public float maxSpeed = 5000;
	public float swipeFriction = 2f;
	public int queueSize = 5;
	public bool moveableFromOutside = true;

	public BoxCollider swipingBounds;
	private MotionManager _motionManager;
	protected override Bounds touchBounds
	{
		get
		{
			return swipingBounds.bounds;
		}
	}
	
	private bool isSwiping;
	private Queue<Vector2> velocities = new Queue<Vector2>();
	
	/// <summary>
	/// Fetched once and cached; a MotionManager is added if the object has none.
	/// </summary>
	private MotionManager motionManager
	{
		get
		{
			if (_motionManager == null)
			{
				_motionManager = gameObject.GetComponent<MotionManager>();
				if (_motionManager == null)
				{
					_motionManager = gameObject.AddComponent<MotionManager>();
				}
			}
			return _motionManager;
		}
	}
	
	private Vector2 swipeVelocity
	{
		get { return motionManager.velocity; }
		// Only x and y are replaced; the existing z velocity is kept.
		set { motionManager.velocity = new Vector3(value.x, value.y, motionManager.velocity.z); }
	}
	
	void Reset()
	{
		swipeFriction = 3f;
		queueSize = 5;
		lockX = false;
		lockY = false;

		BoxCollider boxCol = GetComponent<BoxCollider>();
		if (boxCol != null) {
			swipingBounds = boxCol;
		}

	}
	
	void Awake()
	{
		startPosition = gameObject.transform.position;
		currentPosition = gameObject.transform.position;
		// A zero threshold makes any movement start a swipe in the base class.
		validityThreshold = 0.0f;
	}
	
	void Start ()
	{
		motionManager.friction = swipeFriction;
		motionManager.frictionEnabled = true;
		motionManager.maxSpeed = maxSpeed;

		// Ensures a BoxCollider exists, since touchBounds reads swipingBounds.bounds.
		if (swipingBounds == null) {
			BoxCollider boxCol = GetComponent<BoxCollider>();
			if (boxCol == null) {
				boxCol = gameObject.AddComponent<BoxCollider>();
			}
			swipingBounds = boxCol;
		}
	}
	
	void OnEnable()
	{
		// Paired with the removals in OnDisable, which use the same handlers.
		NotificationCenter.instance.addListener(NotificationCenter.popupRecalled, deactivate);
		NotificationCenter.instance.addListener(NotificationCenter.popupDismissed, activate);
	}
	void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.popupRecalled, deactivate);
		NotificationCenter.instance.removeListener(NotificationCenter.popupDismissed, activate);
	}
	
	protected override void OnTouchSwipeStartInside()
	{
		motionManager.frictionEnabled = false;
		isSwiping = true;

		Hashtable data = new Hashtable();
		data.Add("state", "Began");
		NotificationCenter.instance.sendNotify(gameObject.name + draggedEvent, data);
	}
	protected override void OnTouchEnter()
	{
		// Re-entering the bounds restarts the swipe and drops any coasting velocity.
		OnTouchSwipeStartInside();
		swipeVelocity = Vector2.zero;
	}
	
	protected override void OnTouchMovedInside()
	{
		Vector2 touchOffset = Vector2.zero;
		
		// A locked axis contributes nothing, so its velocity component is 0.
		if (!lockX) {
			touchOffset += new Vector2(TouchCenter.touchGradient.x, 0.0f);
		}
		if (!lockY) {
			touchOffset += new Vector2(0.0f, TouchCenter.touchGradient.y);
		}
		
		swipeVelocity = touchOffset / Time.deltaTime;
		
		// The oldest sample is dropped first, so with queueSize 5 only the last five samples
		// count.
		if (velocities.Count >= queueSize)
		{
			velocities.Dequeue();
		}
		velocities.Enqueue(swipeVelocity);

		Hashtable data = new Hashtable();
		data.Add("state", "Moved");
		data.Add("distance", touchOffset);
		data.Add("velocity", swipeVelocity);
		NotificationCenter.instance.sendNotify(gameObject.name + draggedEvent, data);
	}
	protected override void OnTouchMovedOutside()
	{
		if (moveableFromOutside && isSwiping)
		{
			OnTouchMovedInside();
		}
	}

	protected override void OnTouchStartInside()
	{
		swipeVelocity = Vector2.zero;
	}
	
	protected override void OnTouchStationary()
	{
		// A pause adds a zero sample, so holding still before release lowers the averaged
		// velocity.
		if (!isSwiping) { return; }
		swipeVelocity = Vector2.zero;
		
		if (velocities.Count >= queueSize)
		{
			velocities.Dequeue();
		}
		velocities.Enqueue(swipeVelocity);

		Hashtable data = new Hashtable();
		data.Add("state", "Stationary");
		NotificationCenter.instance.sendNotify(gameObject.name + draggedEvent, data);
	}

	protected override void OnTouchSwipeRelease()
	{
		// Samples (10,0), (20,0) and (30,0) average to (20,0), which becomes the coasting
		// velocity.
		if (velocities.Count > 0) {
			Vector2 totalVel = Vector2.zero;
			foreach(Vector2 vel in velocities)
			{
				totalVel += vel;
			}
			swipeVelocity = totalVel / velocities.Count;
			velocities.Clear();
		}

		motionManager.frictionEnabled = true;
		isSwiping = false;

		Hashtable data = new Hashtable();
		data.Add("state", "Ended");
		NotificationCenter.instance.sendNotify(gameObject.name + draggedEvent, data);
	}
	protected override void OnTouchExit()
	{
		// When the object may not be moved from outside, leaving its bounds ends the swipe at
		// once.
		if (!moveableFromOutside) {
			OnTouchSwipeRelease();
		}
	}

	public void forceStop()
	{
		velocities.Clear();
		swipeVelocity = Vector2.zero;
	}

	public void activate(Hashtable data)
	{
		isActive = true;
	}
	public void deactivate(Hashtable data)
	{
		forceStop();
		isActive = false;
	}

	public void hideTranslation()
	{
		// Saves the current position so restoreTranslation can put it back; hide must come before
		// restore.
		currentPosition = gameObject.transform.position;
		gameObject.transform.position = startPosition;
		deactivate(null);
	}

	public void restoreTranslation()
	{
		gameObject.transform.position = currentPosition;
		activate(null);
	}
}
