using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngineInternal;


namespace NorvaBex.Utils {

  /// <summary>
  /// Extension helpers on UnityEngine.Bounds; every method returns a new value and leaves the
  /// argument unchanged, since Bounds is a struct.
  /// </summary>
  public static class BoundsExt {
  
    /// <summary>
    /// Returns the Centered version of this <see cref="UnityEngine.Bounds"/>.
    /// </summary>
    /// <param name="bounds">The main <see cref="UnityEngine.Bounds"/></param>
    /// <returns>The Centered <see cref="UnityEngine.Bounds"/>.</returns>
    /// <example> 
    /// Calculating the Centered bounds for the <see cref="UnityEngine.Bounds"/> center <see cref="UnityEngine.Vector3"/> as: (0,0,0).
    /// <code>
    /// Bounds centeredBounds = bounds.Centered();
    /// </code>
    /// </example>
    public static Bounds Centered(this Bounds bounds) {
      return new Bounds(
        Vector3.zero, bounds.size
      );
    }

    /// <summary>
    /// Drops z from the center by casting to Vector2, so the result lies on the z = 0 plane; size
    /// keeps its z depth. Example: center (3,4,7), size (2,2,2) gives center (3,4,0), size (2,2,2).
    /// </summary>
    public static Bounds Projected(this Bounds bounds) {
      return new Bounds(
        (Vector2)bounds.center, bounds.size
      );
    }

    /// <summary>
    /// Returns a new version of this <see cref="Bounds"/> by translating it with the specified <see cref="Vector3"/>.
    /// </summary>
    /// <param name="bounds">The main <see cref="Bounds"/></param>
    /// <param name="offset">The specified <see cref="Vector3"/> for the translation.</param>
    /// <returns>The translated <see cref="Bounds"/>.</returns>
    /// <example> 
    /// Calculating a <see cref="Bounds"/> two units up from a given bounds.
    /// <code>
    /// Bounds upBounds = bounds.Translate(Vector3.up * 2f);
    /// </code>
    /// </example>
    public static Bounds Translate(this Bounds bounds, Vector3 offset) {
      return new Bounds(
        bounds.center + offset, bounds.size
      );
    }

    /// <summary>
    /// Returns a new version of this <see cref="Bounds"/> with the specified <see cref="Vector3"/> as size.
    /// </summary>
    /// <param name="bounds">The main <see cref="Bounds"/></param>
    /// <param name="values">The specified <see cref="Vector3"/> for the scaling.</param>
    /// <returns>The scaling <see cref="Bounds"/>.</returns>
    public static Bounds Scale(this Bounds bounds, Vector3 values) {
      // Scales the center as well as the size, so the box also moves relative to the origin.
      // Example: center (1,0,0), size (2,2,2) scaled by (2,1,1) gives center (2,0,0), size
      // (4,2,2).
      return new Bounds(
        bounds.center.Mul(values), bounds.size.Mul(values)
      );
    }

    /// <summary>
    /// Returns the specified <see cref="Vector3"/> clamped between Bounds' min and max values.
    /// </summary>
    /// <param name="bounds">The main <see cref="Bounds"/></param>
    /// <param name="v">The specified <see cref="Vector3"/> to clamp.</param>
    /// <returns>The clamped <see cref="Vector3"/>.</returns>
    /// <example> 
    /// Clamping a <see cref="Vector3"/> between a <see cref="Bounds"/> for visibility.
    /// <code>
    /// if (!gameCamera.VisibleBounds().Contains(transform.position)) {
    ///   transform.position = gameCamera.VisibleBounds().Clamp(transform.position);
    /// }
    /// </code>
    /// </example>
    public static Vector3 Clamp(this Bounds bounds, Vector3 v) {
      // Works in coordinates relative to the center so each axis is a plain comparison against the
      // extents, then shifts back. Example: center (0,0,0), extents (1,1,1), v (3,-0.5,0) gives
      // (1,-0.5,0).
      v -= bounds.center;
      if (Mathf.Abs(v.x) > bounds.extents.x)
        v.x = bounds.extents.x * Mathf.Sign(v.x);
      if (Mathf.Abs(v.y) > bounds.extents.y)
        v.y = bounds.extents.y * Mathf.Sign(v.y);
      if (Mathf.Abs(v.z) > bounds.extents.z)
        v.z = bounds.extents.z * Mathf.Sign(v.z);

      return v + bounds.center;
    }


    /// <summary>
    /// Checks if the main <see cref="Bounds"/> contains other one.
    /// </summary>
    /// <param name="mainBounds">The main <see cref="Bounds"/></param>
    /// <param name="bounds">The checking <see cref="Bounds"/></param>
    /// <returns>The true if contains, otherwise false.</returns>
    public static bool Contains(this Bounds mainBounds, Bounds bounds) {
      // Checks only the two corners min and max; for axis-aligned boxes these two corners are
      // enough. Touching faces count as contained.
      return mainBounds.Contains(bounds.min) && mainBounds.Contains(bounds.max);
    }

    /// <summary>
    /// Returns the <see cref="Bounds"/> of mainBounds and bounds intersection if it exists, elsewhere an empty <see cref="Bounds"/>.
    /// </summary>
    /// <param name="mainBounds">The main <see cref="Bounds"/></param>
    /// <param name="bounds">The specified <see cref="Bounds"/> for intersection.</param>
    /// <returns>The intersection <see cref="Bounds"/>.</returns>
    public static Bounds Intersection(this Bounds mainBounds, Bounds bounds) {
      // If the boxes do not overlap on some axis, max ends up below min there; the result is then
      // not a valid box and callers must check it themselves.
      Bounds intersection = new Bounds();
      // min is set before max; Unity's min and max setters each keep the other corner fixed, so
      // the order does not change the result.
      intersection.min = new Vector3(
        Mathf.Max(mainBounds.min.x, bounds.min.x),
        Mathf.Max(mainBounds.min.y, bounds.min.y),
        Mathf.Max(mainBounds.min.z, bounds.min.z)
      );
      intersection.max = new Vector3(
        Mathf.Min(mainBounds.max.x, bounds.max.x),
        Mathf.Min(mainBounds.max.y, bounds.max.y),
        Mathf.Min(mainBounds.max.z, bounds.max.z)
      );

      return intersection;
    }

    /// <summary>
    /// Returns the excess <see cref="Vector3"/> from this <see cref="Bounds"/> clamping the argument.
    /// </summary>
    /// <param name="bounds">The main <see cref="Bounds"/></param>
    /// <param name="v">The argument <see cref="Vector3"/></param>
    /// <returns>The excess <see cref="Vector3"/>.</returns>
    /// <example> 
    /// Calculating the excessing to move from the camera's bounds.
    /// <code>
    /// Vector3 excessive = gameCamera.CameraBounds().Excess(this.transform.position);
    /// </code>
    /// </example>
    public static Vector3 Excess(this Bounds bounds, Vector3 v) {
      // Zero when v is inside the box; otherwise it is the per-axis amount v sticks out. Example:
      // extents (1,1,1) at the origin, v (3,0,0) gives (2,0,0).
      return v - bounds.Clamp(v);
    }

    /// <summary>
    /// Returns a <see cref="Vector3"/> representing the distance between the inner faces of the <see cref="Bounds"/> 
    /// and the specified <see cref="Vector3"/> as an argument.
    /// </summary>
    /// <param name="bounds">The main <see cref="Bounds"/></param>
    /// <param name="v">The specifiec <see cref="Vector3"/></param>
    /// <returns>The inner distance <see cref="Vector3"/>.</returns>
    public static Vector3 InnerDistance(this Bounds bounds, Vector3 v) {
      // Positive on an axis when v is inside the faces on that axis, negative when outside.
      // Example: extents (2,2,2) at the origin, v (1.5,0,-3) gives (0.5,2,-1).
      return bounds.extents - (v - bounds.center).Abs();
    }

    /// <summary>
    /// Corners on the xy plane only, in the order bottom-left, top-left, top-right, bottom-right; z
    /// is dropped.
    /// </summary>
    public static List<Vector2> getVerts(this Bounds bounds) {
      return new List<Vector2>(4) {
        bounds.min, new Vector2(bounds.min.x, bounds.max.y),
        bounds.max, new Vector2(bounds.max.x, bounds.min.y)
      };
    }

    /// <summary>
    /// Edge and corner helpers read y as up and ignore z.
    /// </summary>
    public static float Left(this Bounds bounds) {
      return bounds.min.x;
    }
    public static float Right(this Bounds bounds) {
      return bounds.max.x;
    }
    public static float Top(this Bounds bounds) {
      return bounds.max.y;
    }
    public static float Bottom(this Bounds bounds) {
      return bounds.min.y;
    }

    public static Vector2 TopLeft(this Bounds bounds) {
      return new Vector2(bounds.min.x, bounds.max.y);
    }
    public static Vector2 TopCenter(this Bounds bounds) {
      return new Vector2((bounds.max.x+bounds.min.x)/2, bounds.max.y);
    }
    public static Vector2 TopRight(this Bounds bounds) {
      return new Vector2(bounds.max.x, bounds.max.y);
    }
    public static Vector2 BottomLeft(this Bounds bounds) {
      return new Vector2(bounds.min.x, bounds.min.y);
    }
    public static Vector2 BottomCenter(this Bounds bounds) {
      return new Vector2((bounds.max.x+bounds.min.x)/2, bounds.min.y);
    }
    public static Vector2 BottomRight(this Bounds bounds) {
      return new Vector2(bounds.max.x, bounds.min.y);
    }

    public static Vector2 CenterRight(this Bounds bounds) {
      return new Vector2(bounds.max.x, (bounds.max.y+bounds.min.y)/2);
    }

    public static Vector2 CenterLeft(this Bounds bounds) {
      return new Vector2(bounds.min.x, (bounds.max.y+bounds.min.y)/2);
    }



  }
}
