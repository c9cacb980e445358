/*
 * Slides this object between a loading position and a shown position with iTween when
 * NotificationCenter reports sceneLoad and sceneLoaded. The move to loading turns touch input off.
 * When that tween ends, it rebroadcasts completion and loads the scene named under "scene" in the
 * event data. The move to shown turns touch back on halfway through the tween.
 */
using UnityEngine;
using System.Collections;
using NorvaBex.Utils;

public class CurtainScript : MonoBehaviour 
{
	public float transitionTime = 0.7f;
	public iTween.EaseType easeIn = iTween.EaseType.easeInBack;
	public iTween.EaseType easeOut = iTween.EaseType.easeOutBack;

	public Vector2 _shownPosition = new Vector2 (400, 720);
	public Vector2 _loadingPosition = new Vector2 (400, 240);

	private Vector3 shownPosition
	{
		get
		{
			// Recomputed from the serialized offset and the transform's position through
			// VectorKeepZ on every read, so it depends on where the object is at that moment.
			return (Vector3)_shownPosition + transform.position.VectorKeepZ();
		}
	}

	private Vector3 loadingPosition
	{
		get
		{
			return (Vector3)_loadingPosition + transform.position.VectorKeepZ();
		}
	}

	private void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoad, transitionToLoading);
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoaded, transitionToShowing);
	}
	
	private void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoad, transitionToLoading);
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoaded, transitionToShowing);
	}

	private void Start()
	{
		transform.position = loadingPosition;
	}

	public void transitionToLoading(Hashtable data)
	{
		// An empty table replaces null so the completion callback can call ContainsKey without its
		// own null check.
		if (data == null)
		{
			data = new Hashtable ();
		}

		NotificationCenter.instance.sendNotify(NotificationCenter.waveSound, null);
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", "bar.move.up");
		iTweenValues.Add("position", loadingPosition);
		iTweenValues.Add("time", transitionTime);
		iTweenValues.Add("easetype", easeIn);
		// iTween calls this method by name on this object when the move ends and passes
		// oncompleteparams to it, so the string must match the method name exactly.
		iTweenValues.Add ("oncomplete", "transitionToLoadingCompleted");
		iTweenValues.Add("oncompleteparams", data);

		iTween.MoveTo(gameObject, iTweenValues);
		// Touch stays off until transitionToShowing's coroutine turns it back on.
		TouchableBehaviour.touchEnabled = false;
	}
	
	private void transitionToShowing(Hashtable data)
	{
		if (data == null)
		{
			data = new Hashtable ();
		}
		
		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("position", shownPosition);
		iTweenValues.Add("name", "bar.move.down");
		iTweenValues.Add("time", transitionTime);
		iTweenValues.Add("easetype", easeOut);
		iTweenValues.Add("oncomplete", "transitionToShowingCompleted");
		iTweenValues.Add("oncompleteparams", data);
		
		iTween.MoveTo(gameObject, iTweenValues);
		// The coroutine is started by its string name.
		StartCoroutine("enableTouch");
	}
	
	private void transitionToLoadingCompleted(Hashtable data)
	{
		NotificationCenter.instance.sendNotify(NotificationCenter.transitionLoadingCompleted, data);
		
		if (data.ContainsKey("scene"))
		{
			// The scene is loaded only after the curtain has fully reached the loading position.
			Application.LoadLevel((string)data["scene"]);
		}
	}

	private void transitionToShowingCompleted(Hashtable data)
	{
		NotificationCenter.instance.sendNotify(NotificationCenter.transitionShowingCompleted, data);
	}
	
	private IEnumerator enableTouch()
	{
		// With the default transitionTime of 0.7, touch returns 0.35 seconds after the move to
		// shown begins.
		yield return new WaitForSeconds(transitionTime / 2f);
		TouchableBehaviour.touchEnabled = true;
	}
}
