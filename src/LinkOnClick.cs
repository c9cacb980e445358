/*
 * On a button press it first broadcasts the configured notification, if one is set, and then opens
 * the stored link through Unity's URL opener.
 */
using UnityEngine;
using MitaTro;

public class LinkOnClick : ButtonScript {
	public string link;
	public string optionalEventToSend;
	
	protected override void OnButtonPressed() {
		if (!string.IsNullOrEmpty(optionalEventToSend)) NotificationCenter.instance.sendNotify(optionalEventToSend);
		Application.OpenURL(link);
	}
}
