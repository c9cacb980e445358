using System.Collections;
using UnityEngine;


/*
Class: GameClickSound
Handles sfx for playin button click
*/
public class GameClickSound : MonoBehaviour
{
	#region Members
	/*
		Property: gameClickSound
		An AudioSource for the audio clip that plays when the game is clicked
	*/
	public AudioSource gameClickSound;
	#endregion
	
	#region Methods
	
	
	private void OnEnable()
	{
		// Listens only while enabled; OnDisable removes the same delegate.
		NotificationCenter.instance.addListener(NotificationCenter.gameClickSound, playSound);

	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.gameClickSound, playSound);
	
	}
	
	
	private void playSound(Hashtable data)
	{
		// Needs an assigned source, and the SFX setting is read on each event so a toggle applies
		// at once.
		if (gameClickSound != null && SfxManager.isSfxOn())
			gameClickSound.Play();
	}
	#endregion
}
