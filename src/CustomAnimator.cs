using UnityEngine;

/* +Animator+ animates changes in animable object by using bezier curves.
 * Run this script on component that implements +Animable+ interface,
 * and specify to it a +BezierSpline+ which represents changes over time. */
public class CustomAnimator : MonoBehaviour {

    public Animable animable;
    public BezierSpline bezierSpline;
    public float speed = 1.0f;
    public float length = 1.0f;
    private float elapsedTime = 0.0f;

    public float startTime {
        get {
            return bezierSpline.startTime;
        }
    }

    public float endTime {
        get {
            return bezierSpline.endTime;
        }
    }

    public float curveLength {
        get {
            return endTime - startTime;
        }
    }

    /// <summary>
    /// Wraps elapsed time into the spline range. For start 0.5, length 1 and elapsed 1.3 this gives
    /// 0.8.
    /// </summary>
    public float currentTime {
        get {
            return startTime + (elapsedTime % curveLength);
        }
        set {
            elapsedTime = value;
        }
    }

    void Update() {
        animable.currentTime = elapsedTime;
        animable.animableProperty = bezierSpline.valueAt(currentTime);
        elapsedTime += Time.deltaTime * speed;
        // Wraps by the length field rather than by the curve length; the two should agree for the
        // loop to be seamless.
        if (elapsedTime > length) {
            elapsedTime -= length;
        }
    }

    /* Resets elapsed time, so that currentTime reads the start time of the spline */
    public void reset() {
        elapsedTime = 0.0f;
    }

}
