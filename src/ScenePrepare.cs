using UnityEngine;
using System.Collections;

/// <summary>
/// Joins the scenes. It keeps the data of the last sceneLoad (the curtain and the bar load the
/// scene after their slide) and sends it with sceneLoaded once the new scene is loaded, and it
/// turns a level icon's levelSelected into a sceneLoad of the game scene carrying that level.
/// </summary>
public class ScenePrepare : MonoBehaviour, IMonoSingleton
{
	/// <summary>
	/// The scenes in build order: the loaded level index is cast to this.
	/// </summary>
	public enum LevelName
	{
		scInit,
		scTitle,
		scLevelSelect,
		scGame,
		scTutorial
	}

	private Hashtable sceneData;

	void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoad, keepSceneData);
		NotificationCenter.instance.addListener(NotificationCenter.levelSelected, loadGame);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoad, keepSceneData);
		NotificationCenter.instance.removeListener(NotificationCenter.levelSelected, loadGame);
	}

	private void keepSceneData(Hashtable data)
	{
		sceneData = data;
	}

	private void loadGame(Hashtable data)
	{
		Hashtable gameData = new Hashtable();
		gameData.Add("scene", LevelName.scGame.ToString());
		gameData.Add("level", data["level"]);
		NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, gameData);
	}

	void OnLevelWasLoaded(int level)
	{
		NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoaded, sceneData);
	}
}
