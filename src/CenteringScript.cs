using UnityEngine;

public class CenteringScript : MonoBehaviour
{
    public GameObject boundingObject;
    public Transform[] centeringObjects;
    public bool centerX = true;
    public bool centerY = false;

    private Bounds bounds;

    [SerializeField]
    private CenteringType centeringType = CenteringType.Center;

    /// <summary>
    /// Spreads the objects evenly across the bounding renderer, or across the screen when there is
    /// none. It runs once and then destroys its own object.
    /// </summary>
    private void Awake() {
        if (boundingObject != null && boundingObject.renderer != null) {
            bounds = boundingObject.renderer.bounds;
        } else {
            bounds = MainScript.screenBounds;
            Debug.Log("Screen Bounds = " + MainScript.screenBounds);
        }

        // Center mode divides the full width into equal gaps, one more than the objects. Borders
        // mode first subtracts the objects' own widths, then divides the remaining width.
        Vector2 distance = bounds.extents * 2;
        if (centeringType == CenteringType.Borders) {
            foreach (Transform centeringObject in centeringObjects) {
                if (centeringObject.renderer != null) {
                    distance -= (Vector2)centeringObject.renderer.bounds.extents * 2;
                }
            }
        }
        distance /= centeringObjects.Length + 1;
        
        Debug.Log("Distance = " + distance);
        
        // Cursor starts at the minimum corner of the bounds.
        Vector2 currDistance = bounds.center - bounds.extents;
        
        foreach (Transform centeringObject in centeringObjects) {

            Debug.Log("CurrDistance = " + currDistance);
            
            Vector3 position = centeringObject.position;
            
            Vector2 centeringObjectExtents = Vector2.zero;
            
            if (centeringType == CenteringType.Borders && centeringObject.renderer != null) {
                centeringObjectExtents = centeringObject.renderer.bounds.extents;
            }
            
            if (centerX) {
                // Each object is placed one gap past the cursor, plus its half width in Borders
                // mode. For bounds from 0 to 10 and two objects in Center mode, they land at x 3.33
                // and 6.67.
                position.x = currDistance.x + distance.x + centeringObjectExtents.x;
                currDistance.x = position.x + centeringObjectExtents.x;
            }
            if (centerY) {
                position.y = currDistance.y + distance.y + centeringObjectExtents.y;
                currDistance.y = position.y + centeringObjectExtents.y;
            }
            
            centeringObject.position = position;
            
        }
        
        // Destroys its own object, which also destroys any centering objects that are its
        // children.
        Destroy(gameObject);
    }

    private enum CenteringType { Center, Borders }
}
