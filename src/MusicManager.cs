using System.Collections;
using UnityEngine;


/*
Class: MusicManager
	Handles music turning on/off
*/
public class MusicManager : MonoBehaviour
{
	
	/*
		Property: music
		An AudioSource for the background music
	*/
	public AudioSource music;
	
	/*
		Method: isMusicOn
		A static method to check music on/off
	*/
	public static bool isMusicOn()
	{
		// A missing key counts as on, so music plays by default until turned off.
		return (!EncryptedPlayerPrefs.HasKey("Music") || EncryptedPlayerPrefs.GetInt("Music") == 1);
	}
	
	
	private void OnEnable()
	{
		// Notification names are "Music" plus the toggle button's ON or OFF suffix.
		NotificationCenter.instance.addListener("Music" + ToggleButtonScript.OFF, musicOff);
		NotificationCenter.instance.addListener("Music" + ToggleButtonScript.ON, musicOn);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener("Music" + ToggleButtonScript.OFF, musicOff);
		NotificationCenter.instance.removeListener("Music" + ToggleButtonScript.ON, musicOn);
	}
	
	
	private void Start()
    {
		// Start only starts playback; musicOn also stores 1, creating the key on first run.
		if (isMusicOn())
			musicOn(null);
    }
	

	private void musicOff(Hashtable data)
	{

		EncryptedPlayerPrefs.SetInt("Music", 0);
        
		if (music!= null)
			music.Stop();
	}
	
	private void musicOn(Hashtable data)
	{
		EncryptedPlayerPrefs.SetInt("Music", 1);
        
		if (music != null)
			music.Play();
	}
}
