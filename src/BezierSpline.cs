/*
 * Joins a list of time, value and slope points into consecutive cubic BezierCurve segments, and
 * returns the value from the segment whose time range covers a given time. The serialized points
 * list holds the start point, any inner points and the end point. Segments are rebuilt lazily, on
 * first access or after the points setter has flagged a change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BezierSpline {

    [SerializeField]
    private List<Point> _points;

    private bool changed = false;
    private List<BezierCurve> _segments;

    /* Constructs bezier spline from sequence of time-value points and specified start and end slopes */
    public BezierSpline(Point start, Point end, List<Point> points = null) {
        // Assigning the new list through the points setter raises the changed flag; the Add calls
        // that follow do not raise it.
        this.points = new List<Point>();
        this.points.Add(start);
        if (points != null) {
            this.points.AddRange(points);
        }
        this.points.Add(end);
    }

    private List<Point> points {
        get {
            return _points;
        }
        set {
            changed = true;
            _points = value;
        }
    }

    private List<BezierCurve> segments {
        get {
            // changed is cleared before buildSpline runs, so that method's own reads of segments
            // return the list it is filling instead of starting another rebuild.
            if (_segments == null || changed) {
                changed = false;
                buildSpline();
            }
            return _segments;
        }
        set {
            _segments = value;
        }
    }

    /* Returns starting time of spline */
    public float startTime {
        get {
            return segments[0].start.time;
        }
    }

    /* Returns end time of spline */
    public float endTime {
        get {
            return segments[segments.Count - 1].end.time;
        }
    }

    private void buildSpline() {
        segments = new List<BezierCurve>();
        // Each adjacent pair of points becomes one segment, so n points give n - 1 segments, and
        // each segment takes the slopes of both its points.
        for (int i = 0; i < points.Count - 1; ++i) {
            Point fromPoint = points[i];
            Point toPoint = points[i + 1];
            segments.Add(new BezierCurve(fromPoint, fromPoint.slope, toPoint, toPoint.slope));
        }
    }

    /* Returns value at specified time */
    public float valueAt(float t) {
        // Segments are searched in order with inclusive bounds, so a time on a shared boundary
        // uses the earlier segment; with points at times 0, 1 and 3, t 1 is read from the first
        // segment. Times outside every segment throw.
        foreach (BezierCurve curve in segments) {
            if (curve.start.time <= t && t <= curve.end.time) {
                return curve.valueAt(t);
            }
        }
        throw new ArgumentOutOfRangeException("t", "Trying to get value at time " + t + ".");
    }

    /* Class to represent spline points with slopes */
    [Serializable]
    public class Point {
        public float time;
        public float value;
        public float slope;

        public Point(float time, float value, float slope) {
            this.time = time;
            this.value = value;
            this.slope = slope;
        }

        /// <summary>
        /// The conversion keeps time and value and drops slope, which buildSpline passes to the
        /// curve separately.
        /// </summary>
        public static implicit operator BezierCurve.Point(Point point) {
            return new BezierCurve.Point(point.time, point.value);
        }
    }
}
