/*
 * Builds the horizontal strip of difficulty categories, one CategoryScript per Level.Categories
 * value laid out left to right, and publishes them in the static categoryObjects map. In Start it
 * places the strip and restores the scroll offset saved in lastPosition when the previous instance
 * was destroyed. It then sizes the collider and the ConstraintBox2 bounds to the strip. The left
 * and right selector notifications tween the strip so the neighbouring category lines up with the
 * start position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NorvaBex.Utils;

public class LevelSelect : MonoBehaviour
{
	/// <summary>
	/// Static so that it outlives this object and is read by the next instance.
	/// </summary>
	static float lastPosition = 0;
	public const string CATEGORY_BUTTON_PRESSED = "CategoryButtonAnalytics";

	/// <summary>
	/// Replaced in each instance's Awake; readers see the most recently created map.
	/// </summary>
	public static Dictionary<Level.Categories, CategoryScript> categoryObjects {get; private set;}

	[HideInInspector]
	public Vector3 startPosition;
	public GameObject categoryPrefab;
	public float categoryPadding = 100f;

	public float boundsMargin = 100f;

	/// <summary>
	/// Recomputed on each access from the current category bounds, so it follows the strip as it
	/// moves.
	/// </summary>
	private Bounds bounds
	{
		get 
		{
			Bounds b = new Bounds(transform.position, Vector3.zero);

			foreach (CategoryScript category in categoryObjects.Values)
				b.Encapsulate(category.bounds);

			return b;
		}
	}
	
	void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.selectorLeft, categoryNavigateBack);
		NotificationCenter.instance.addListener(NotificationCenter.selectorRight, categoryNavigateNext);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.selectorLeft, categoryNavigateBack);
		NotificationCenter.instance.removeListener(NotificationCenter.selectorRight, categoryNavigateNext);
	}

	void Awake()
	{
		categoryObjects = new Dictionary<Level.Categories, CategoryScript>();

		startPosition = gameObject.transform.position;
		initMenu();
	}

	void OnDestroy()
	{
		// Horizontal scroll offset from the start position at the moment of destruction.
		lastPosition = gameObject.transform.position.x - startPosition.x;
	}

	void Start()
	{
		// Aligns the strip's left edge with the screen's left edge plus boundsMargin, keeps that as
		// the start position, then adds the saved scroll offset.
		startPosition.x = MainScript.leftUnity + (transform.position.x - bounds.Left()) + boundsMargin;
		// With lastPosition 0, the strip's left edge sits boundsMargin right of the screen's left
		// edge.
		TransformExt.SetX(transform, lastPosition + startPosition.x);

		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		if (boxCollider == null) 
        {
			boxCollider = gameObject.AddComponent<BoxCollider>();
        }
		// The collider center is local, so the position is subtracted from the world center.
		boxCollider.center = bounds.center - transform.position;
		boxCollider.size = bounds.size;

		Vector3 constraintCenter = MainScript.center + VectorExt.VectorKeepZ(transform.position);
		// Zero height; the width is the screen less boundsMargin on each side.
		Vector3 constraintSize = new Vector3(MainScript.width - boundsMargin * 2, 0);
		gameObject.GetComponent<ConstraintBox2>().constraintBounds = new Bounds(constraintCenter, constraintSize);
	}

	private void initMenu()
	{
		// startPosition is still the plain transform position here, because Start adjusts it
		// later.
		Vector3 position = startPosition;
		ReadOnlyCollection<Level> levels;
		GameObject _category;
		CategoryScript _catergoryScript;

		// Enum.GetValues returns the values in ascending order, so categories run from the lowest
		// value leftward to the highest; navigation steps with diff - 1 and diff + 1 on that
		// order.
		foreach (Level.Categories diff in System.Enum.GetValues(typeof(Level.Categories)))
		{
			_category = (GameObject)Instantiate(categoryPrefab, Vector3.zero, Quaternion.identity);
			_category.transform.position = position;

			_catergoryScript = _category.GetComponent<CategoryScript>();
			
			levels = LevelsManager.instance.getLevelsByCategory(diff);
			_catergoryScript.initCategory(levels, diff);
			// Parented only after initCategory, which uses the world position set just above.
			_category.transform.parent = transform;
			
			// The next category starts after this one's width plus categoryPadding.
			position.x += _catergoryScript.bounds.size.x + categoryPadding;
			
			categoryObjects.Add(diff, _catergoryScript);
		}
	}

    private void categoryNavigateBack(Hashtable data)
    {
        // Sent before the move so CategoryLabelScript reports the coming change as a button
        // change.
        NotificationCenter.instance.sendNotify(CATEGORY_BUTTON_PRESSED);

    	Level.Categories diff = shownDiff;
    	// Easiest is the first category, so there is nothing to move back to.
    	if (diff > Level.Categories.Easiest)
    		moveToCategory(diff - 1);
    }

    private void categoryNavigateNext(Hashtable data)
    {
        NotificationCenter.instance.sendNotify(CATEGORY_BUTTON_PRESSED);

    	Level.Categories diff = shownDiff;
    	// Hardest is the last category, so there is nothing to move forward to.
    	if (diff < Level.Categories.Hardest)
    		moveToCategory(diff + 1);
    }

    private void moveToCategory(Level.Categories diff)
    {
    	// MoveBy is relative, so this is the distance that brings the target category's origin
    	// onto startPosition.x; a target at 1500 with a start of 200 moves the strip by -1300.
    	Vector3 position = new Vector3(startPosition.x - categoryObjects[diff].transform.position.x, 0, 0);
        iTween.MoveBy(gameObject, position, 0.5f);
        // Stops any swipe motion so that only the tween moves the strip.
        gameObject.GetComponent<SwiperScript>().forceStop();
    }

    /// <summary>
    /// Same rule as the label's category lookup: the widest on-screen overlap wins, and Easy is
    /// returned when nothing overlaps.
    /// </summary>
    private Level.Categories shownDiff
    {
    	get {
    		float intersectionArea = 0;

    		Level.Categories diffToReturn = Level.Categories.Easy;
    		foreach (KeyValuePair<Level.Categories, CategoryScript> pair in categoryObjects)
    		{
    			float area = pair.Value.bounds.Intersection(MainScript.screenBounds).size.x;

    			if (area > intersectionArea)
    			{
    				intersectionArea = area;
    				diffToReturn = pair.Key;
    			}
    		}

    		return diffToReturn;
    	}
    }
}
