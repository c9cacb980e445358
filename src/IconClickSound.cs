using System.Collections;
using UnityEngine;


/*
Class: IconClickSound
	Handles sfx for icon click
*/
public class IconClickSound : MonoBehaviour
{
	#region Members
	/*
		Property: iconClickSound
		An AudioSource for the audio clip that plays when the any kind of icon is pressed
	*/
    public AudioSource iconClickSound;
	#endregion
	
	#region Methods
	
	
	private void OnEnable()
	{
		// Listens only while enabled; OnDisable removes the same delegate.
		NotificationCenter.instance.addListener(NotificationCenter.iconDown, playSound);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.iconDown, playSound);
	}
	
	
	private void playSound(Hashtable data)
	{
		// Needs an assigned source, and the SFX setting is read on each event so a toggle applies
		// at once.
		if (iconClickSound != null && SfxManager.isSfxOn())
			iconClickSound.Play();
	}
	#endregion
}
