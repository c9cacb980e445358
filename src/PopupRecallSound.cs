using System.Collections;
using UnityEngine;


/*
Class: PopupRecallSound
	Handles sfx for popup recall
*/
public class PopupRecallSound : MonoBehaviour
{
	#region Members
	/*
		Property: popupRecallSound
		An AudioSource for the audio clip that plays when a popup is recalled
	*/
    public AudioSource popupRecallSound;
	#endregion
	
	#region Methods
	
	
	private void OnEnable()
	{
		// Listens only while enabled; OnDisable removes the same delegate.
		NotificationCenter.instance.addListener(NotificationCenter.popupRecalled, playSound);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.popupRecalled, playSound);
	}
	
	
	private void playSound(Hashtable data)
	{
		// Needs an assigned source, and the SFX setting is read on each event so a toggle applies
		// at once.
		if (popupRecallSound != null && SfxManager.isSfxOn())
			popupRecallSound.Play();
	}
	#endregion
}
