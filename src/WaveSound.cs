/*
 * Plays the wave clip on each waveSound notification while enabled, but only when an AudioSource
 * is assigned and the shared sound-effect setting reads on.
 */
using System.Collections;
using UnityEngine;


/*
Class: WaveSound
	Handles sfx for classic wave
*/
public class WaveSound : MonoBehaviour
{
	
	public AudioSource waveSound;

	private void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.waveSound, playSound);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.waveSound, playSound);
	}
	
	private void playSound(Hashtable data)
	{
		if (waveSound != null && SfxManager.isSfxOn())
			waveSound.Play();
	}

}
