/*
 * Sets the attached toggle's status from the stored music setting at start, so the button shows
 * the saved state.
 */
using UnityEngine;

public class SetMusicButtonInitialStatus : MonoBehaviour
{

	void Start()
	{
		ToggleButtonScript tbs = gameObject.GetComponent<ToggleButtonScript>();         	
		if (MusicManager.isMusicOn()){ 		           
			tbs.status = true;		
		}
		else { 	
			tbs.status = false;			
		}
	}
}
