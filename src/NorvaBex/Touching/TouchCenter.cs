/*
 * Turns mouse input on desktop, or a single finger elsewhere, into static touch state that other
 * components read each frame. Update converts the pointer to world space and then picks one
 * handler per frame. The handlers record the start point, the per-frame movement and the press
 * duration, and set touchStatus. All instances share this state, and Awake resets it.
 */
using UnityEngine;

namespace NorvaBex.Touching {
public class TouchCenter : MonoBehaviour, IMonoSingleton
{
	private static Vector2 initialPosition = Vector2.zero;
	private static Vector2 currentPosition = Vector2.zero;
	private static Vector2 lastPosition = Vector2.zero;
	
	private static Vector2 mousePos
	{
		get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
	}
	private static Vector2 touchPos
	{
		get { return Camera.main.ScreenToWorldPoint(Input.touches[0].position); }
	}
	
	public static TouchStatus touchStatus
	{
		get;
		private set;
	}
	
	public static Vector2 touchGradient
	{
		get;
		private set;
	}
	public static Vector2 touchPosition
	{
		get { return currentPosition; }
	}
	public static Vector2 touchOffset
	{
		get { return currentPosition - initialPosition; }
	}
	public static SwipeDirection swipeDirection
	{
		get {
			if (touchStatus == TouchStatus.Untouched) { return SwipeDirection.Released; }

			// A zero offset makes both ratios 0/0, which is NaN; NaN comparisons are false, so
			// that case falls through to Oblique. Example: offset (4,3) has magnitude 5 and 4/5 =
			// 0.8, so it is Horizontal; (1,1) gives about 0.71 on both axes, so it is Oblique.
			if ( Mathf.Abs(touchOffset.x) / touchOffset.magnitude >= 0.8f)
			{
				return SwipeDirection.Horizontal;
			}
			if ( Mathf.Abs(touchOffset.y) / touchOffset.magnitude >= 0.8f)
			{
				return SwipeDirection.Vertical;
			}
			
			return SwipeDirection.Oblique;
		}
	}
	/// <summary>
	/// Holds the press start time while touching and the press duration after release; pressed at
	/// 10.0 s and released at 10.7 s gives 0.7.
	/// </summary>
	public static float touchLength
	{
		get;
		private set;
	}
	
	void Awake()
	{
		touchStatus = TouchStatus.Untouched;
		touchGradient = Vector2.zero;
		touchLength = 0.0f;
	}
	
	void Update ()
	{
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			currentPosition = mousePos;
			
			// Button-down is checked before held, so the press frame reports Start rather than
			// Moved.
			if (Input.GetMouseButtonDown(0))
			{
				OnTouchDown();
			}
			else if (Input.GetMouseButtonUp(0))
			{
				OnTouchRelease();
			}
			else if (Input.GetMouseButton(0))
			{
				OnTouchHeld();
			}
			else
			{
				OnNoTouch();
			}
		}
		
		else
		{
			// Two or more fingers count as no touch; phases not listed below leave the status from
			// the previous frame.
			if (Input.touchCount == 1)
			{
				currentPosition = touchPos;
				switch (Input.GetTouch(0).phase)
				{
				case TouchPhase.Began:
					OnTouchDown();
					break;
				case TouchPhase.Ended:
					OnTouchRelease();
					break;
				case TouchPhase.Stationary:
				case TouchPhase.Moved:
					OnTouchHeld();
					break;
				}
			}
			else {
				OnNoTouch();
			}
		}
	}
	
	private void OnTouchDown()
	{
		initialPosition = currentPosition;
		lastPosition = currentPosition;
		touchGradient = Vector2.zero;
		touchLength = Time.time;
		touchStatus = TouchStatus.Start;
	}
	private void OnTouchRelease()
	{
		touchLength = Time.time - touchLength;
		touchStatus = TouchStatus.End;
	}
	private void OnTouchHeld()
	{
		// The gradient is the movement since the previous frame, not since the press.
		touchGradient = currentPosition - lastPosition;
		lastPosition = currentPosition;
		
		if (touchGradient == Vector2.zero)
		{
			touchStatus = TouchStatus.Stationary;
		} else {
			touchStatus = TouchStatus.Moved;
		}
	}
	private void OnNoTouch()
	{
		touchStatus = TouchStatus.Untouched;
	}
}

}
