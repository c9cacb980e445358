using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its object to shownPosition on toggleName+showMessage and to hiddenPosition on
/// toggleName+hideMessage; toggleName+forcePositionMessage puts it at once at the position of its
/// current state.
/// </summary>
public class ToggleShown : MonoBehaviour
{
	public const string showMessage = "Show";
	public const string hideMessage = "Hide";
	public const string forcePositionMessage = "ForcePosition";

	private const float transitionTime = 0.5f;

	public string toggleName;
	public Vector3 shownPosition;
	public Vector3 hiddenPosition;

	private bool shown = false;

	void OnEnable()
	{
		NotificationCenter.instance.addListener(toggleName + showMessage, show);
		NotificationCenter.instance.addListener(toggleName + hideMessage, hide);
		NotificationCenter.instance.addListener(toggleName + forcePositionMessage, forcePosition);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(toggleName + showMessage, show);
		NotificationCenter.instance.removeListener(toggleName + hideMessage, hide);
		NotificationCenter.instance.removeListener(toggleName + forcePositionMessage, forcePosition);
	}

	private void show(Hashtable data)
	{
		shown = true;
		iTween.MoveTo(gameObject, shownPosition, transitionTime);
	}

	private void hide(Hashtable data)
	{
		shown = false;
		iTween.MoveTo(gameObject, hiddenPosition, transitionTime);
	}

	private void forcePosition(Hashtable data)
	{
		transform.position = shown ? shownPosition : hiddenPosition;
	}
}
