/*
 * Evaluates a curve of values over time from an array of control points; the points' times matter
 * only at the two ends. valueAt delegates to directComputing. That method rescales t to the
 * curve's time span, then sums each point's cached weighted value times powers of (1 - t) and t,
 * whose exponents add up to one less than the point count.
 */
using UnityEngine;

public class BezierCurve {

    public Point[] pts;

    private float[] _factors;

    public BezierCurve(params Point[] pts) {
        this.pts = pts;
    }

    /* Create bezier curve starting at startPoint and ending at endPoint */
    public BezierCurve(Point startPoint, float startSlope, Point endPoint, float endSlope) {
        // Control points sit one time unit inside each end, shifted by the slope: start (0,5) with
        // slope 2 gives control (1,7), and end (4,1) with slope 3 gives (3,-2).
        Point startControlPoint = new Point(
            startPoint.time + 1f, startPoint.value + startSlope);
        Point endControlPoint = new Point(
            endPoint.time - 1f, endPoint.value - endSlope);
        pts = new Point[] { startPoint, startControlPoint, endControlPoint, endPoint };
    }

    /* Return number of points of bezier curve */
    public int grade {
        get {
            return pts.Length;
        }
    }

    /* Return first point of bezier curve */
    public Point start {
        get {
            return pts[0];
        }
    }

    /* Return last point of bezier curve */
    public Point end {
        get {
            return pts[pts.Length - 1];
        }
    }

    public float recursiveComputing(Point[] pts, int left, int right, float t) {
        if (left == right) {
            return pts[left].value;
        } else {
            return (1f - t) * pts[left + 1].value + t * pts[right - 1].value;
        }
    }

    /// <summary>
    /// Built once, on first read, from the point values, each multiplied by Utils.binomial(grade -
    /// 1, i), and reused by every later evaluation.
    /// </summary>
    private float[] factors {
        get {
            if (_factors == null) {
                _factors = new float[grade];
                for (int i = 0; i < grade; i++) {
                    _factors[i] = Utils.binomial(grade - 1, i) * pts[i].value;
                }
            }
            return _factors;
        }
    }

    public float directComputing(float t) { 
        // Maps t onto 0..1 across the curve's time span; start time 0, end time 2 and t 1 give
        // 0.5, so with four points the powers in every term multiply to 0.125.
        t = (t - start.time) / (end.time - start.time);
        float v = 0.0f;
        for (int i = 0; i < grade; i++) {
            v += factors[i] * Mathf.Pow(1 - t, grade - 1 - i) * Mathf.Pow(t, i);
        }
        return v;
    }

    public float valueAt(float t) {
        return directComputing(t);
    }

    /* Class to represent single time-value point */
    public class Point {
        public float time;
        public float value;

        public Point(float time, float value) {
            this.time = time;
            this.value = value;
        }

        public static implicit operator Point(Vector2 v) {
            return new Point(v.x, v.y);
        }
    }
}
