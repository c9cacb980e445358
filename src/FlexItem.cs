/*
 * Holds the per-child flex settings read by the parent FlexContainer and performs the cross-axis
 * steps of its layout pass. Changing order, grow, shrink or constraint triggers a full relayout of
 * the parent, while changing alignment reapplies only this item's alignment. Scales are kept per
 * axis in one vector and mapped to main and cross through the parent's direction, and setting a
 * scale resizes the item by the ratio of new to old. Members that reach the parent throw
 * MissingComponentException when it has no FlexContainer.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using NorvaBex.Utils;

[ExecuteInEditMode]
public class FlexItem : FlexableObject {
	[SerializeField, HideInInspector] int _flexOrder;
	public int flexOrder {
		get { return _flexOrder; }
		set {
			_flexOrder = value;
			parentContainer.updatePositions();
		}
	}
	
	[SerializeField, HideInInspector] int _flexGrow;
	public int flexGrow {
		get { return _flexGrow; }
		set {
			_flexGrow = value;
			parentContainer.updatePositions();
		}
	}
	
	/// <summary>
	/// Defaults to 1, so items take part in shrinking unless set otherwise.
	/// </summary>
	[SerializeField, HideInInspector] int _flexShrink = 1;
	public int flexShrink {
		get { return _flexShrink; }
		set {
			_flexShrink = value;
			parentContainer.updatePositions();
		}
	}
	
	[SerializeField, HideInInspector] ConstrainMode _crossConstrain = ConstrainMode.Auto;
	public ConstrainMode crossConstrain {
		get { return _crossConstrain; }
		set {
			_crossConstrain = value;
			parentContainer.updatePositions();
		}
	}
	public enum ConstrainMode { None, Scale, Stretch, Auto }
	
	/// <summary>
	/// x holds the Row scale and y the Column scale; reversed directions share them.
	/// </summary>
	[SerializeField, HideInInspector] Vector2 _flexScale = Vector2.one;
	public float mainScale {
		get { 
			switch(mainAxis) {
				case FlexDirection.Row:
				case FlexDirection.ReversedRow:
					return _flexScale.x;
				case FlexDirection.Column:
				case FlexDirection.ReversedColumn:
				default:
					return _flexScale.y;
			}
		}
		set {
			var old = mainScale;
			switch(mainAxis) {
				case FlexDirection.Row:
				case FlexDirection.ReversedRow:
					_flexScale.x = value;
					break;
				case FlexDirection.Column:
				case FlexDirection.ReversedColumn:
					_flexScale.y = value;
					break;
			}
			// Resizes by the ratio, e.g. old scale 1 and new 1.5 multiply the main size by 1.5.
			mainSize *= value / old;
		}
	}
	
	public float crossScale {
		get {
			switch(crossAxis) {
				case FlexDirection.Row:
				case FlexDirection.ReversedRow:
					return _flexScale.x;
				default:
				case FlexDirection.Column:
				case FlexDirection.ReversedColumn:
					return _flexScale.y;
			}
		}
		set {
			var old = crossScale;
			switch(crossAxis) {
				case FlexDirection.Row:
				case FlexDirection.ReversedRow:
					_flexScale.x = value;
					break;
				case FlexDirection.Column:
				case FlexDirection.ReversedColumn:
					_flexScale.y = value;
					break;
			}
			crossSize *= value / old;
		}
	}
	
	[SerializeField, HideInInspector] AlignMode _alignMode = AlignMode.Auto;
	public AlignMode alignMode {
		get { return _alignMode; }
		set {
			_alignMode = value;
			align();
		}
	}
	
	public enum AlignMode { Start, End, Center, Stretch, Auto }
	
	private FlexContainer parentContainer {
		get {
			if(transform.parent != null) {
				var parentContainer = transform.parent.GetComponent<FlexContainer>();
				if(parentContainer != null) {
					return parentContainer;
				}
			}
			throw new MissingComponentException("Missing FlexContainer.");
		}
	}
	
	public override FlexDirection mainAxis {
		get { return parentContainer.mainAxis; }
		// The direction always comes from the parent container; assignments here are only logged.
		set { Debug.Log(name + " - FlexItem - You shouldn't try to set the mainAxis from here."); }
	}
	
	void OnEnable() {
		NotificationCenter.instance.addListener(name + BoxModel.messageBoxResized, onBoxResized);
	}
	void OnDisable() {
		NotificationCenter.instance.removeListener(name + BoxModel.messageBoxResized, onBoxResized);
	}
	
	void onBoxResized(Hashtable eventArgs) {
		parentContainer.updatePositions();
	}
	
	public void align() {
		var mode = alignMode;
		if(mode == FlexItem.AlignMode.Auto)
			mode = (FlexItem.AlignMode) parentContainer.alignMode;
		switch(mode) {
			case AlignMode.Start:
				crossStart = 0;
				// Start, Center and End reset the cross scale to 1, undoing any earlier stretch.
				crossScale = 1;
				break;
			case AlignMode.Center:
				crossCenter = 0;
				crossScale = 1;
				break;
			case AlignMode.End:
				crossEnd = 0;
				crossScale = 1;
				break;
			case AlignMode.Stretch:
				crossCenter = 0;
				// Multiplies by container size over current size, e.g. container 8 and item 4 at
				// scale 1 give scale 2 and size 8.
				crossScale *= parentContainer.crossSize / crossSize;
				break;
		}
	}
	
	public void constrain() {
		var mode = crossConstrain;
		if(mode == FlexItem.ConstrainMode.Auto)
			mode = (FlexItem.ConstrainMode) parentContainer.crossConstrainMode;
		switch(mode) {
			case ConstrainMode.None:
				break;
			case ConstrainMode.Scale:
				var scaleFactor = parentContainer.crossSize / crossSize;
				// Acts only when the item is larger across than the container: container 5 and
				// item 10 give 0.5, and Scale shrinks both axes to keep proportions while Stretch
				// below squeezes only the cross axis.
				if(Mathf.Abs(scaleFactor) < 1.0f) {
					crossCenter = 0;
					crossScale = scaleFactor;
					mainScale = scaleFactor;
				}
				break;
			case ConstrainMode.Stretch:
				var stretchFactor = parentContainer.crossSize / crossSize;
				if(Mathf.Abs(stretchFactor) < 1.0f) {
					crossCenter = 0;
					crossScale = stretchFactor;
				}
				break;
		}
	}
}
