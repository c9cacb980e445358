/*
 * Maps the Escape key, which Unity uses to report the Android back button, to a back action chosen
 * by the current scene and popup state. The scene comes from OnLevelWasLoaded, and the popup flag
 * from the popupRecalled and popupDismissed notifications. Update then dismisses a popup, asks to
 * confirm quitting, goes back in the tutorial, loads a scene or quits.
 */
using UnityEngine;
using System.Collections;

public class AndroidBackButtonScript : MonoBehaviour, IMonoSingleton {

	private bool popupShown = false;
	private ScenePrepare.LevelName currScene;

	private void OnEnable() {
		NotificationCenter.instance.addListener( NotificationCenter.popupRecalled, onPopupRecalled );
		NotificationCenter.instance.addListener( NotificationCenter.popupDismissed, onPopupDismissed );
	}

	private void OnDisable() {
		NotificationCenter.instance.removeListener( NotificationCenter.popupRecalled, onPopupRecalled );
		NotificationCenter.instance.removeListener( NotificationCenter.popupDismissed, onPopupDismissed );
	}

	/// <summary>
	/// Update reaches this only after the game, title and tutorial scenes are handled, so level
	/// select leads to title and every other scene maps to scInit.
	/// </summary>
	private ScenePrepare.LevelName nextScene {
		get {
			switch (currScene) {
			case ScenePrepare.LevelName.scTitle:
				return ScenePrepare.LevelName.scInit;
			case ScenePrepare.LevelName.scLevelSelect:
				return ScenePrepare.LevelName.scTitle;
			case ScenePrepare.LevelName.scGame:
				return ScenePrepare.LevelName.scLevelSelect;
			case ScenePrepare.LevelName.scTutorial:
				// will be handled separately
				return ScenePrepare.LevelName.scTitle;
			default:
				return ScenePrepare.LevelName.scInit;
			}
		}
	}

	private bool quitConfirmRequired {
		get {
			return currScene == ScenePrepare.LevelName.scGame
					|| currScene == ScenePrepare.LevelName.scTitle;
		}
	}

	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (popupShown) {
				NotificationCenter.instance.sendNotify(NotificationCenter.genericPopupDismiss);
			} else if (quitConfirmRequired) {
				NotificationCenter.instance.sendNotify(NotificationCenter.mainPopupRecall);
			} else if (currScene == ScenePrepare.LevelName.scTutorial) {
				NotificationCenter.instance.sendNotify(NotificationCenter.tutorialBack);
			} else {
				var next = nextScene;
				// scInit means there is no earlier scene, so the application quits instead of
				// loading one.
				if (next != ScenePrepare.LevelName.scInit) {
					var args = new Hashtable();
					args.Add("scene", next.ToString());
					NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, args);
				}
				else {
					Application.Quit();
				}
			}
		}
	}
	
	/// <summary>
	/// The build index is cast straight to LevelName, so the enum values must match the build's
	/// scene order; loading a scene also clears the popup flag.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		currScene = (ScenePrepare.LevelName)level;
		popupShown = false;
	}
	
	void onPopupRecalled(Hashtable data) {
		popupShown = true;
	}
	
	void onPopupDismissed(Hashtable data) {
		popupShown = false;
	}
}
