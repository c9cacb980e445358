/*
 * Stores the sound-effect switch: the SFX toggle notifications write 1 or 0 under the SFX key, and
 * isSfxOn reads that key. A missing key counts as on, and otherwise only the value 1 does. Sound
 * components call isSfxOn at play time, so a change affects the next sound.
 */
using System.Collections;
using UnityEngine;


/*
Class: SfxManager
	Handles sfx music turning on/off
*/
public class SfxManager : MonoBehaviour, IMonoSingleton
{

    /*
        Method: isSfxOn
        A static method to check Sfx on/off
    */
    public static bool isSfxOn()
    {
        return (!EncryptedPlayerPrefs.HasKey("SFX") || EncryptedPlayerPrefs.GetInt("SFX") == 1);
    }
	
	
	private void OnEnable()
	{
		NotificationCenter.instance.addListener("SFX" + ToggleButtonScript.OFF, sfxOff);
		NotificationCenter.instance.addListener("SFX" + ToggleButtonScript.ON, sfxOn);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener("SFX" + ToggleButtonScript.OFF, sfxOff);
		NotificationCenter.instance.removeListener("SFX" + ToggleButtonScript.ON, sfxOn);
	}
	
	
	private void sfxOff(Hashtable data)
	{
		EncryptedPlayerPrefs.SetInt("SFX", 0);
	}
	
	private void sfxOn(Hashtable data)
	{
		EncryptedPlayerPrefs.SetInt("SFX", 1);
	}
	
	
	
}
