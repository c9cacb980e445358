/*
 * Lays out a GameObject as a box: the inner area comes from its collider, else its renderer, else
 * its position and world scale, and margins widen it into an outer area. Every center, size and
 * edge setter ends in the innerBounds setter, which moves and rescales the transform and can keep
 * children's world size and place. Positions are measured against the parent box's inner area or
 * the screen, and resizes are broadcast under a key built from the GameObject name.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaBex.Utils;

[ExecuteInEditMode]
public class BoxModel : MonoBehaviour {
	/// <summary>
	/// Appended to the GameObject name to form the notification key, so any listener registered
	/// under that name receives this box's resize notices.
	/// </summary>
	public static string messageBoxResized = "BoxResized";
	
	[SerializeField, HideInInspector] Margin _margin = new Margin();
	public Margin margin {
		get { return _margin; }
		// A margin change alters the outer area, so resize listeners are told; the boxPosition and
		// childScaleMode setters send nothing.
		set {
			_margin = value;
			NotificationCenter.instance.sendNotify(name + messageBoxResized, null);
		}
	}
	
	[SerializeField, HideInInspector] BoxPosition _boxPosition = BoxPosition.Relative;
	public BoxPosition boxPosition {
		get { return _boxPosition; }
		set { _boxPosition = value; }
	}
	public enum BoxPosition { Absolute, Relative }
	
	[SerializeField, HideInInspector] ChildScaleMode _childScaleMode = ChildScaleMode.Keep;
	public ChildScaleMode childScaleMode {
		get { return _childScaleMode; }
		set { _childScaleMode = value; }
	}
	public enum ChildScaleMode { Regular, Keep }
	
	private Bounds parentBounds {
		get {
			if(transform.parent != null) {
				var parentBox = transform.parent.GetComponent<BoxModel>();
				// Relative boxes measure against the parent box's inner area; an Absolute box, a
				// root object, or a child of a parent without BoxModel uses the screen bounds.
				if(boxPosition == BoxPosition.Relative && parentBox != null)
					return parentBox.innerBounds;
			}
			return GameScreen.bounds;
		}
	}
	
	// Returns the bounds of the inner area.
	public Bounds innerBounds {
		get {
			if(collider != null)
				return collider.bounds;
			else if(renderer != null)
				return renderer.bounds;
			else
				return new Bounds(transform.position, transform.lossyScale);
		}
		set {
			Vector3 newSize = value.size;
			// Per-axis ratio of requested to current size, e.g. current 2×4 and requested 4×4 give
			// a factor of 2×1.
			Vector3 scaleFactor = newSize.SafeDiv(innerBounds.size);
			
			// --- saving old child transform ---
			var childReposition = new Dictionary<Transform, Vector3>();
			// Keep mode records each direct child's world position so the children can be put back
			// after this transform's scale changes.
			if(childScaleMode == ChildScaleMode.Keep) {
				foreach(Transform t in transform) {
					childReposition.Add(t, t.position);
				}
			}
			// ----------------------------------
			
			transform.position += (value.center - innerBounds.center);
			// The pivot is shifted by the center's offset times (1 − factor) so that scaling about
			// the pivot leaves the center in place: offset 2 and factor 3 move the pivot by −4,
			// and after scaling the center sits 6 from it, back at +2.
			var centerOffset = innerBounds.center - transform.position;
			transform.position += centerOffset.SafeMul(Vector3.one - scaleFactor);
			if(scaleFactor != Vector3.one) {
				transform.localScale = transform.localScale.SafeMul(scaleFactor, value.size);
				
				// --- recalculating child transform ---
				if(childScaleMode == ChildScaleMode.Keep) {
					foreach(Transform t in transform) {
						// Dividing by the factor cancels the parent's new scale, and restoring the
						// saved world position undoes the move, so children keep their world size
						// and place.
						t.localScale = t.localScale.SafeDiv(scaleFactor);
						t.position = childReposition[t];
					}
				}
				// -------------------------------------
			}
			NotificationCenter.instance.sendNotify(name + messageBoxResized, null);
		}
	}
	
	public Vector2 innerCenter { // relative to parent
		get { return (Vector2)(innerBounds.center - parentBounds.center); }
		set {
			value += (Vector2)parentBounds.center;
			var b = innerBounds;
			innerBounds = new Bounds(new Vector3(value.x, value.y, b.center.z), b.size);
		}
	}
	public Vector2 innerSize {
		get { return (Vector2)innerBounds.size; }
		set {
			var b = innerBounds;
			innerBounds = new Bounds(b.center, new Vector3(value.x, value.y, b.size.z));
		}
	}
	
	// Returns the bounds of the outer area.
	public Bounds outerBounds {
		get {
			var b = innerBounds;
			// Left 2 and right 4 widen the box by 6 and move its center 1 toward the right; the
			// setter below undoes exactly this to recover the inner area.
			b.size += new Vector3(margin.left + margin.right, margin.top + margin.bottom);
			b.center += new Vector3(margin.right - margin.left, margin.top - margin.bottom)/2f;
			return b;
		}
		set {
			value.size -= new Vector3(margin.left + margin.right, margin.top + margin.bottom);
			value.center -= new Vector3(margin.right - margin.left, margin.top - margin.bottom)/2f;
			innerBounds = value;
		}
	}
	
	public Vector2 containerCenter { // relative to parent
		get { return (Vector2)(outerBounds.center - parentBounds.center); }
		set {
			value += (Vector2)parentBounds.center;
			var b = outerBounds;
			outerBounds = new Bounds(new Vector3(value.x, value.y, b.center.z), b.size);
		}
	}
	public Vector2 containerSize {
		get { return (Vector2)outerBounds.size; }
		set {
			var b = outerBounds;
			outerBounds = new Bounds(b.center, new Vector3(value.x, value.y, b.size.z));
		}
	}
	
	public float top {
		// Edge values are gaps between the outer area and the parent area; each setter translates
		// by the difference from the current gap, e.g. top 5 set to 3 translates y by 2.
		get { return parentBounds.Top() - outerBounds.Top(); }
		set { outerBounds = outerBounds.Translate(new Vector3(0, top - value)); }
	}
	public float bottom {
		get { return outerBounds.Bottom() - parentBounds.Bottom(); }
		set { outerBounds = outerBounds.Translate(new Vector3(0, value - bottom)); }
	}
	public float left {
		get { return outerBounds.Left() - parentBounds.Left(); }
		set { outerBounds = outerBounds.Translate(new Vector3(value - left, 0)); }
	}
	public float right {
		get { return parentBounds.Right() - outerBounds.Right(); }
		set { outerBounds = outerBounds.Translate(new Vector3(right - value, 0)); }
	}
}

[System.Serializable]
public class Margin {
	public float top, bottom, left, right;
	
	public Margin() {
		this.all = 0;
	}
	
	public Margin(float all) {
		this.all = all;
	}
	
	public Margin(float top, float bottom, float left, float right) {
		this.top = top;
		this.bottom = bottom;
		this.left = left;
		this.right = right;
	}
	
	/// <summary>
	/// Write-only shorthand that sets all four sides to one value.
	/// </summary>
	public float all {
		set {
			top = value;
			bottom = value;
			left = value;
			right = value;
		}
	}
	
	public bool EqualTo(Margin other) {
		// Compares all four sides with exact float equality.
		return top == other.top && bottom == other.bottom && left == other.left && right == other.right;
	}
}
