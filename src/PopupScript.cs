using UnityEngine;
using System.Collections;

/// <summary>
/// A popup known by popupName: popupName+RECALL shows its content (its children) and sends
/// popupRecalled; popupName+DISMISS (while dismissable), popupName+FORCEDISMISS and the back key's
/// genericPopupDismiss hide it, then send popupDismissed and popupName+DISMISSCOMPLETE.
/// </summary>
public class PopupScript : MonoBehaviour
{
	public const string RECALL = "Recall";
	public const string DISMISS = "Dismiss";
	public const string DISMISSCOMPLETE = "DismissComplete";
	public const string FORCEDISMISS = "ForceDismiss";

	public string popupName;
	public bool dismissable = true;

	private bool shown = false;

	void OnEnable()
	{
		NotificationCenter.instance.addListener(popupName + RECALL, recall);
		NotificationCenter.instance.addListener(popupName + DISMISS, dismiss);
		NotificationCenter.instance.addListener(popupName + FORCEDISMISS, forceDismiss);
		NotificationCenter.instance.addListener(NotificationCenter.genericPopupDismiss, genericDismiss);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(popupName + RECALL, recall);
		NotificationCenter.instance.removeListener(popupName + DISMISS, dismiss);
		NotificationCenter.instance.removeListener(popupName + FORCEDISMISS, forceDismiss);
		NotificationCenter.instance.removeListener(NotificationCenter.genericPopupDismiss, genericDismiss);
	}

	private void recall(Hashtable data)
	{
		setShown(true);
		NotificationCenter.instance.sendNotify(NotificationCenter.popupRecalled, null);
	}

	private void dismiss(Hashtable data)
	{
		if (dismissable)
			forceDismiss(data);
	}

	private void forceDismiss(Hashtable data)
	{
		if (!shown)
			return;
		setShown(false);
		NotificationCenter.instance.sendNotify(NotificationCenter.popupDismissed, null);
		NotificationCenter.instance.sendNotify(popupName + DISMISSCOMPLETE, null);
	}

	/// <summary>
	/// The back key closes a shown popup through its own dismiss event, so that event's other
	/// listeners (a resumed game, a toggle set back on) hear it too.
	/// </summary>
	private void genericDismiss(Hashtable data)
	{
		if (shown && dismissable)
			NotificationCenter.instance.sendNotify(popupName + DISMISS, null);
	}

	private void setShown(bool value)
	{
		shown = value;
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(value);
		}
	}
}
