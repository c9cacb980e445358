/*
 * Lays out the navigation bar at Start. It pins the optional left and right buttons lateralMargin
 * in from the screen edges, then spreads the active navButtons across the space between them with
 * equal gaps.
 */
using UnityEngine;
using NorvaBex.Utils;

public class NavigationButtonsScript : MonoBehaviour
{
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject[] navButtons;

	public float lateralMargin = 15;
	public float navButtonsMargin = 10;

	public void Start()
	{
		float left = MainScript.leftUnity;
		float right = MainScript.rightUnity;

		if (leftButton != null)
		{
			TransformExt.SetLeft(leftButton.transform, left + lateralMargin);
			left = BoundsExt.Right(leftButton.renderer.bounds);
		}

		if (rightButton != null)
		{
			TransformExt.SetRight(rightButton.transform, right - lateralMargin);
			right = BoundsExt.Left(rightButton.renderer.bounds);
		}

		left += navButtonsMargin;
		right -= navButtonsMargin;

		float navButtonsWidth = 0;
		foreach (GameObject go in navButtons)
		{
			if (go.activeSelf)
			{
				navButtonsWidth += go.renderer.bounds.size.x;
			}
		}

		int activeCount = 0;
		foreach (GameObject go in navButtons)
		{
			if (go.activeSelf)
			{
				activeCount++;
			}
		}

		// There is one more gap than there are active buttons. For example, a space of 100 and two
		// buttons with a total width of 40 give gaps of 20.
		float margin = (right - left - navButtonsWidth) / (activeCount + 1);

		foreach (GameObject go in navButtons)
		{
			if(go.activeSelf)
			{
				left += margin;
				TransformExt.SetLeft(go.transform, left);
				left = BoundsExt.Right(go.renderer.bounds);
			}
		}
	}
}
