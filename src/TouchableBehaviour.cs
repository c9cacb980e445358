/*
 * Turns the shared TouchCenter state into per-object callbacks. Each frame Update runs only if the
 * static touchEnabled is set, the instance is active and a touch exists. It then tests whether the
 * touch point lies inside touchBounds and calls, for the current status, an Inside or Outside
 * variant followed by the general callback. Subclasses override only the virtual methods they
 * need.
 */
using UnityEngine;

using NorvaBex.Touching;

public class TouchableBehaviour : MonoBehaviour
{
	private bool isSwipe;
	private bool wasInside;
	
	protected float longTouchLength = 0.5f;
	/// <summary>
	/// Distance in world units that the touch must travel from its start point before movement
	/// counts as a swipe.
	/// </summary>
	protected float validityThreshold = 25.0f;
	
	public bool isActive = true;
	public static bool touchEnabled = false;
	
	protected virtual Bounds touchBounds
	{
		get
		{
			if (renderer == null)
			{
				throw new MissingReferenceException("The touchable behaviour has no renderer, please provide bounds.");
			}
			return renderer.bounds;
		}
	}
	
	private bool isInside
	{
		get
		{
			// A ray is cast from the touch point along +z; hitting the bounds counts as inside.
			return touchBounds.IntersectRay(new Ray(TouchCenter.touchPosition, Vector3.forward));
		}
	}
	private bool isLong
	{
		get
		{
			// Read at End, when TouchCenter.touchLength holds the press duration; more than 0.5 s
			// by default makes a long press.
			return TouchCenter.touchLength > longTouchLength;
		}
	}
	
	void Update()
	{
		if (!touchEnabled || !isActive || TouchCenter.touchStatus == TouchStatus.Untouched) { return; }

		bool isInside = this.isInside;
		switch (TouchCenter.touchStatus)
		{
		case TouchStatus.Start:
			if (isInside)
			{
				OnTouchStartInside();
			}
			else
			{
				OnTouchStartOutside();
			}
			OnTouchStart();
			break;
		case TouchStatus.Moved:
			// The swipe starts once, on the first Moved frame whose offset exceeds the threshold,
			// and lasts until End.
			if (!isSwipe) {
				if (TouchCenter.touchOffset.magnitude > validityThreshold)
				{
					if (isInside)
					{
						OnTouchSwipeStartInside();
					}
					else
					{
						OnTouchSwipeStartOutside();
					}
					OnTouchSwipeStart();
					isSwipe = true;
				}
			}
			
			if (isSwipe)
			{
				if (isInside)
				{
					OnTouchMovedInside();
				}
				else
				{
					OnTouchMovedOutside();
				}
				OnTouchMoved();
			}
			
			// Enter and Exit are raised only on Moved frames, by comparison with the previous
			// processed frame.
			if (isInside && !wasInside)
			{
				OnTouchEnter();
			}
			if (!isInside && wasInside)
			{
				OnTouchExit();
			}
			break;
		case TouchStatus.Stationary:
			if (isInside)
			{
				OnTouchStationaryInside();
			}
			else
			{
				OnTouchStationaryOutside();
			}
			OnTouchStationary();
			break;
		case TouchStatus.End:
			// Release picks one outcome: a swipe if one started, otherwise a long press, otherwise
			// a plain press.
			if (isSwipe)
			{
				if (isInside)
				{
					OnTouchSwipeReleaseInside();
				}
				else
				{
					OnTouchSwipeReleaseOutside();
				}
				OnTouchSwipeRelease();
			}
			else if (isLong)
			{
				if (isInside)
				{
					OnTouchLongPressInside();
				}
				else
				{
					OnTouchLongPressOutside();
				}
				OnTouchLongPress();
			}
			else
			{
				if (isInside)
				{
					OnTouchPressInside();
				}
				else
				{
					OnTouchPressOutside();
				}
				OnTouchPress();
			}
			
			isSwipe = false;
			break;
		}
		// Not updated on untouched frames, which return early.
		wasInside = isInside;
	}
	
	protected virtual void OnTouchStart()
	{ }
	protected virtual void OnTouchStartInside()
	{ }
	protected virtual void OnTouchStartOutside()
	{ }
	
	protected virtual void OnTouchPress()
	{ }
	protected virtual void OnTouchPressInside()
	{ }
	protected virtual void OnTouchPressOutside()
	{ }
	
	protected virtual void OnTouchLongPress()
	{ }
	protected virtual void OnTouchLongPressInside()
	{ }
	protected virtual void OnTouchLongPressOutside()
	{ }
	
	protected virtual void OnTouchMoved()
	{ }
	protected virtual void OnTouchMovedInside()
	{ }
	protected virtual void OnTouchMovedOutside()
	{ }
	
	protected virtual void OnTouchStationary()
	{ }
	protected virtual void OnTouchStationaryInside()
	{ }
	protected virtual void OnTouchStationaryOutside()
	{ }

	protected virtual void OnTouchSwipeStart()
	{ }
	protected virtual void OnTouchSwipeStartInside()
	{ }
	protected virtual void OnTouchSwipeStartOutside()
	{ }
	
	protected virtual void OnTouchSwipeRelease()
	{ }
	protected virtual void OnTouchSwipeReleaseInside()
	{ }
	protected virtual void OnTouchSwipeReleaseOutside()
	{ }
	
	protected virtual void OnTouchEnter()
	{ }
	protected virtual void OnTouchExit()
	{ }
}
