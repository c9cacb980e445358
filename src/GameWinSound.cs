/*
 * Plays one clip for both the game-win and the couponUnlocked notifications through one shared
 * handler. Both subscriptions are added on enable and removed on disable, and the clip plays only
 * when a source is assigned and sound effects are on.
 */
using System.Collections;
using UnityEngine;


/*
Class: GameWinSound
	Handles sfx for game win and coupon unlock
*/
public class GameWinSound : MonoBehaviour
{
	
	public AudioSource gameWndSound;

	private void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.winGame, playSound);
		NotificationCenter.instance.addListener("couponUnlocked", playSound);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.winGame, playSound);
		NotificationCenter.instance.removeListener("couponUnlocked", playSound);
	}
	
	
	private void playSound(Hashtable data)
	{
		if (gameWndSound != null && SfxManager.isSfxOn())
			gameWndSound.Play();
	}


}
