/*
 * Keeps a global on/off animation setting. It saves the choice from the "Animation" toggle events
 * under "Animation" in EncryptedPlayerPrefs and sets the shader global _Animate to 1 or 0. After
 * each scene load it re-sends the event that matches the saved choice, so the new scene picks up
 * the same state.
 */
using UnityEngine;
using System.Collections;

public class GraphicsManagerScript : MonoBehaviour, IMonoSingleton 
{
	private bool isAnimated
	{
		get
		{
			// A missing key counts as on, while a tampered value reads as -1 and counts as off.
			return !EncryptedPlayerPrefs.HasKey("Animation") || EncryptedPlayerPrefs.GetInt("Animation") == 1;
		}
		
		set
		{
			if (value)
			{
				EncryptedPlayerPrefs.SetInt("Animation", 1);
			}
			else
			{
				EncryptedPlayerPrefs.SetInt("Animation", 0);
			}
		}
	}

	private void Awake()
	{
		NotificationCenter.instance.addListener("Animation" + ToggleButtonScript.ON, enableAnimation);
		NotificationCenter.instance.addListener("Animation" + ToggleButtonScript.OFF, disableAnimation);
	}

	private void OnDestroy()
	{
		NotificationCenter.instance.removeListener("Animation" + ToggleButtonScript.ON, enableAnimation);
		NotificationCenter.instance.removeListener("Animation" + ToggleButtonScript.OFF, disableAnimation);
	}
	
	private void enableAnimation(Hashtable data)
	{
		isAnimated = true;
		Shader.SetGlobalFloat("_Animate", 1.0f);
	}
	
	private void disableAnimation(Hashtable data)
	{
		isAnimated = false;
		Shader.SetGlobalFloat("_Animate", 0.0f);
	}

	private IEnumerator OnLevelWasLoaded(int level)
	{
		yield return new WaitForEndOfFrame();
		if (!isAnimated)
		{
			NotificationCenter.instance.sendNotify("Animation" + ToggleButtonScript.OFF, null);
		}
		else
		{
			NotificationCenter.instance.sendNotify("Animation" + ToggleButtonScript.ON, null);
		}
	}
}
