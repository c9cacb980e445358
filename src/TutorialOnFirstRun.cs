/*
 * Until "tutorial_seen" exists, sends the back button to the tutorial scene, then removes this
 * component after its one check.
 */
using UnityEngine;
using MitaTro;

public class TutorialOnFirstRun : MonoBehaviour {
	void Start () {
		if(!EncryptedPlayerPrefs.HasKey("tutorial_seen")) {
			var backButton = gameObject.GetComponent<BarGoBackScript>();
			backButton.destinationScene = ScenePrepare.LevelName.scTutorial;
		}
		Destroy(this);
	}
}
