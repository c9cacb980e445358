/*
 * Animates the bar with iTween in both directions. On sceneLoad it slides to the loading position,
 * then sends transitionLoadingCompleted and loads the named scene. On sceneLoaded it slides to the
 * shown position, then sends transitionShowingCompleted. Both targets are offsets applied to a
 * value rebuilt from transform.position on every read, so they depend on where the bar is when the
 * tween starts. Listeners are held only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using NorvaBex.Utils;

public class BarMovementScript : MonoBehaviour
{
	public float time = 0.7f;

    public Vector2 _shownPosition = new Vector2(400, 0);
    public Vector2 _loadingPosition = new Vector2(400, 480);

    Vector3 shownPosition
    {
        get
        {
            // Recomputed on each read from the bar's current position.
            return _shownPosition + VectorExt.VectorKeepZ(transform.position);
        }
    }

    Vector3 loadingPosition
    {
        get
        {
            return _loadingPosition + VectorExt.VectorKeepZ(transform.position);
        }
    }

	void OnEnable()
    {
        NotificationCenter.instance.addListener(NotificationCenter.sceneLoad, transitionToLoading);
        NotificationCenter.instance.addListener(NotificationCenter.sceneLoaded, transitionToShowing);
    }

    void Start()
    {
        // Starts at the loading offset, ready to slide to the shown position when sceneLoaded
        // arrives.
        transform.position = loadingPosition;
    }

    public void transitionToLoading(Hashtable data)
	{
        // Null data is replaced so that the completion callback can call ContainsKey on it.
        if (data == null)
            data = new Hashtable();

		Hashtable iTweenValues = new Hashtable();
		iTweenValues.Add("name", "bar.move.up");
        iTweenValues.Add("position", loadingPosition);
		iTweenValues.Add("time", time);
        // iTween calls this method by name on the game object, so the string must match the
        // method's name exactly.
        iTweenValues.Add("oncomplete", "transitionToLoadingCompleted");
        iTweenValues.Add("oncompleteparams", data);
		
		iTween.MoveTo(gameObject, iTweenValues);
	}
	void transitionToShowing(Hashtable data)
	{
		if (data == null)
			data = new Hashtable();
		
		Hashtable iTweenValues = new Hashtable();
        iTweenValues.Add("position", shownPosition);
		iTweenValues.Add("name", "bar.move.down");
		iTweenValues.Add("time", time);
		iTweenValues.Add("oncomplete", "transitionToShowingCompleted");
		iTweenValues.Add("oncompleteparams", data);
		
		iTween.MoveTo(gameObject, iTweenValues);
	}

    void transitionToLoadingCompleted(Hashtable data)
    {
        // Listeners are told first. A level is loaded only when the data names one under "scene",
        // so a sceneLoad without that key just moves the bar.
        NotificationCenter.instance.sendNotify(NotificationCenter.transitionLoadingCompleted, data);
        if (data.ContainsKey("scene"))
            Application.LoadLevel((string)data["scene"]);
    }

    void transitionToShowingCompleted(Hashtable data)
    {
        NotificationCenter.instance.sendNotify(NotificationCenter.transitionShowingCompleted, data);
    }

	void OnDisable()
	{
        NotificationCenter.instance.removeListener(NotificationCenter.sceneLoad, transitionToLoading);
        NotificationCenter.instance.removeListener(NotificationCenter.sceneLoaded, transitionToShowing);
	}
}
