/*
 * Lays out the active children one after another along a main axis, flexbox-style. updatePositions
 * gives each child a FlexItem, aligns and constrains each on the cross axis, then grows or shrinks
 * them to share the free main-axis space. It runs on Start, on every setting change and on this
 * box's resize notice; a flag turns nested calls into no-ops, and each pass ends with a
 * PositionUpdated notice keyed by the GameObject name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorvaBex.Utils;

[ExecuteInEditMode]
public class FlexContainer : FlexableObject {
	[SerializeField, HideInInspector] FlexDirection _mainAxis;
	public override FlexDirection mainAxis {
		get { return _mainAxis; }
		set {
			_mainAxis = value;
			updatePositions();
		}
	}
	
	[SerializeField, HideInInspector] JustifyMode _justifyMode;
	public JustifyMode justifyMode {
		get { return _justifyMode; }
		set {
			_justifyMode = value;
			updatePositions();
		}
	}
	public enum JustifyMode { Start, End, Center, SpaceBetween, SpaceAround }
	
	[SerializeField, HideInInspector] AlignMode _alignMode = AlignMode.Center;
	public AlignMode alignMode {
		get { return _alignMode; }
		set {
			_alignMode = value;
			updatePositions();
		}
	}
	public enum AlignMode { Start, End, Center, Stretch }
	
	[SerializeField, HideInInspector] ConstrainMode _crossConstrainMode;
	public ConstrainMode crossConstrainMode {
		get { return _crossConstrainMode; }
		set {
			_crossConstrainMode = value;
			updatePositions();
		}
	}
	public enum ConstrainMode { None, Scale, Stretch }
	
	List<FlexItem> flexItems;
	
	bool isUpdating;
	
	// --- Lifecycle ---
	
	void Start() {
		updatePositions();
	}
	
	void OnEnable() {
		addEditorCallbacks();
		NotificationCenter.instance.addListener(name + BoxModel.messageBoxResized, onBoxResized);
	}
	
	void OnDisable() {
		removeEditorCallbacks();
		NotificationCenter.instance.removeListener(name + BoxModel.messageBoxResized, onBoxResized);
	}
	
	void onBoxResized(Hashtable eventArgs) {
		updatePositions();
	}
	
	// --- Methods ---
	
	void updateItems() {
		flexItems = new List<FlexItem>();
		foreach(Transform child in transform) {
			// pick up FlexItems
			var childFlexLayout = child.GetComponent<FlexItem>();
			if(childFlexLayout == null) {
				// Every child gets a FlexItem, even inactive ones, and is forced to Relative so it
				// is measured inside this box; only active children are laid out.
				childFlexLayout = child.gameObject.AddComponent<FlexItem>();
			}
			childFlexLayout.boxModel.boxPosition = BoxModel.BoxPosition.Relative;
			if(child.gameObject.activeSelf) {
				flexItems.Add(childFlexLayout);
			}
		}
		
		// OrderBy is stable, so items with equal flexOrder keep their hierarchy order.
		flexItems = flexItems.OrderBy(item => item.flexOrder).ToList();
	}
	
	public void updatePositions() {
		// Item setters and resize handlers call back into this method while a pass runs; those
		// nested calls return at once.
		if(isUpdating) {
			return;
		} else {
			isUpdating = true;
		}
		
		updateItems();
		
		float itemSum = 0;
		
		foreach(var item in flexItems) {
			item.align();
			item.constrain();
			itemSum += item.mainSize;
		}
		
		// Positive free space is shared by flexGrow, negative by flexShrink; each weight is
		// multiplied by the item's size, so larger items take a bigger share.
		float freeSpace = mainInnerSize - itemSum;
		
		// divide freeSpace by total cross or main scale depending on positive/negative value
		float total = 0;
		if(freeSpace > 0) {
			for(int i = 0; i < flexItems.Count; i++) {
				total += flexItems[i].mainSize * flexItems[i].flexGrow;
			}
		} else {
			for(int i = 0; i < flexItems.Count; i++) {
				total += flexItems[i].mainSize * flexItems[i].flexShrink;
			}
		}
		
		// SpaceBetween/Around JustificationMode
		float scaleFactor = freeSpace/total;
		float start = 0;
		float expand = 0;
		// Justification offsets apply only when the total weight for the current case is zero;
		// SpaceAround with 6 free and 2 items gives gaps of 2 before, between and after.
		if(total == 0) {
			switch(justifyMode) {
				case JustifyMode.Center:
					start = freeSpace/2.0f;
					break;
				case JustifyMode.End:
					start = freeSpace;
					break;
				case JustifyMode.SpaceBetween:
					expand = freeSpace / (flexItems.Count - 1);
					break;
				case JustifyMode.SpaceAround:
					expand = freeSpace / (flexItems.Count + 1);
					start = expand;
					break;
			}
		}
		float pos = start;
		
		// position children
		foreach(var item in flexItems) {
			// apply grow/shrink property
			if(freeSpace > 0) {
				item.mainScale *= 1 + scaleFactor.SafeMul(item.flexGrow, 0, 1);
			} else if(freeSpace < 0) {
				item.mainScale *= 1 + scaleFactor.SafeMul(item.flexShrink, 0, 1);
			}
			// Each item starts where the previous one ended, plus the justification gap.
			item.mainStart = pos;
			pos += item.mainSize + expand;
		}
		
		isUpdating = false;
		NotificationCenter.instance.sendNotify(name + "PositionUpdated", null);
	}
	
	private void addEditorCallbacks() {
	}
	private void removeEditorCallbacks() {
	}
}
