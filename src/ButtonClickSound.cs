/*
 * Plays the assigned click clip on each buttonSound notification and listens only while enabled.
 * Nothing plays when no AudioSource is assigned or when sound effects are switched off.
 */
using System.Collections;
using UnityEngine;


/*
Class: ButtonClickSound
	Handles sfx for classic button click
*/
public class ButtonClickSound : MonoBehaviour
{
	
	public AudioSource buttonClickSound;
	#region Methods
	
	
	private void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.buttonSound, playSound);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.buttonSound, playSound);
	}
	
	
	private void playSound(Hashtable data)
	{
		if (buttonClickSound != null && SfxManager.isSfxOn())
			buttonClickSound.Play();
	}
	#endregion
}
