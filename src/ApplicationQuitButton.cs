/*
 * Sends the leaveGame notification when the button is pressed, then starts a coroutine that waits
 * 0.2 seconds before calling Application.Quit.
 */
using System.Collections;
using UnityEngine;

/*
Class: ApplicationQuitButton
Button script to close the application
*/

public class ApplicationQuitButton : ButtonScript 
{
	protected override void OnButtonPressed()
	{
		NotificationCenter.instance.sendNotify(NotificationCenter.leaveGame, null);
		
		StartCoroutine(quitApplicationAfter(0.2f));
	}
	
	
	private IEnumerator quitApplicationAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		Application.Quit();
	}

}
