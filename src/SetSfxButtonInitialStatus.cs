/*
 * Sets the attached toggle's status from the stored sound-effect setting when the object starts.
 */
using UnityEngine;

public class SetSfxButtonInitialStatus : MonoBehaviour
{

	void Start()
	{
		ToggleButtonScript tbs = gameObject.GetComponent<ToggleButtonScript>();               
		if (SfxManager.isSfxOn()){ 			
			tbs.status = true;	
		}
		else { 
			tbs.status = false;		
		}
	}
}
