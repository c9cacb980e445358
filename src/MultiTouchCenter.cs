/*
 * Computes a pinch and pan reading each frame into touchGradient and touchDelta. On desktop,
 * holding left shift and dragging with the mouse measures against a pivot fixed at the first
 * shift-click; on other devices it uses the vector between two touches. touchGradient is the
 * change in that vector since the last frame, and touchDelta is its length, positive when the
 * vector grew. Both reset to zero when no gesture is active.
 */
using UnityEngine;

public class MultiTouchCenter : MonoBehaviour
{
	public static Vector2 touchGradient = Vector2.zero;
	public static float touchDelta = 0;
	
	private static bool secondclick = false ;
	private static Vector2 pivotPoint;
	
	//here is the function to handle the pinch to zoom
	//the touchDelta caontans the delta(pinch-out) and -delta(pinch-in)
	private static Vector2 lastDistance;
	
	//pan and two finger pan (move) 
	//the touchGradient contains the gradiant(direction delta)
	
	void Update()
	{
		if(SystemInfo.deviceType == DeviceType.Desktop)
		{
			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (Input.GetKey (KeyCode.LeftShift) )
			{
				if(Input.GetMouseButtonDown(0))
				{
					if(!secondclick)
					{
						// The pivot stays fixed until shift is released, so later clicks measure
						// against the same point.
						pivotPoint = mousePosition ;
						secondclick = true ;
					}
					lastDistance = pivotPoint - mousePosition;
				}
				else if(Input.GetMouseButton(0) && secondclick)
				{
					Vector2 currentDistance =  pivotPoint - mousePosition ;
					touchGradient = currentDistance - lastDistance ;
					// For example, a distance going from (3,4) to (6,8) gives a gradient of (3,4)
					// and a touchDelta of +5.
					touchDelta = touchGradient.magnitude * Mathf.Sign(currentDistance.magnitude - lastDistance.magnitude);
					lastDistance = currentDistance;
				}
			}
			else
			{
				secondclick = false ;
				touchGradient = Vector2.zero;
				touchDelta = 0;
			}
		}
		else
		{
			if(Input.touchCount == 2)
			{
				// Only the second touch's phase decides the branch, so if it is stationary while
				// the first touch moves, the values are zeroed.
				switch (Input.GetTouch(1).phase)
				{
				case TouchPhase.Began : 
					lastDistance = distanceBetweenTouches();
					break;
				case TouchPhase.Moved : 
					Vector2 currentDistance =  distanceBetweenTouches() ;
					touchGradient = currentDistance - lastDistance ;
					touchDelta = touchGradient.magnitude * Mathf.Sign(currentDistance.sqrMagnitude - lastDistance.sqrMagnitude);
					lastDistance = currentDistance;
					break;
				default : 
					touchGradient = Vector2.zero;
					touchDelta = 0;
					break;
				}
			}
			else 
			{
				touchGradient = Vector2.zero;
				touchDelta = 0;
			}
		}
	}
	
	static Vector2 distanceBetweenTouches()
	{
		return Input.GetTouch(1).position - Input.GetTouch(0).position;
	}
}
