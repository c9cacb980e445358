/*
 * Draws a fixed 5×5 grid that illustrates one rule. The rule is chosen by an updateRuleMessage
 * notification carrying an int "type", or by calling UpdateRule directly. Uppercase letters in the
 * layout become fullMarked cells and lowercase letters become empty ones. The TileAnimator then
 * receives the tile groups configured for that rule. Choosing none clears the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MitaTro;

public class RuleField : LevelGridScript {
	public static string updateRuleMessage = "updateRuleMessage";
	/// <summary>
	/// Starts as none, the enum's first value, so a first UpdateRule(none) returns early without
	/// calling clean.
	/// </summary>
	private RuleName lastType;
	
	/// <summary>
	/// The whole array is passed to Level; within UpdateRule only letter case decides how each cell
	/// is marked.
	/// </summary>
	private char[][] ruleField = new char[][]{
		new char[]{'h','H','i','i','i'},
		new char[]{'h','h','a','i','I'},
		new char[]{'h','h','A','i','i'},
		new char[]{'B','h','a','i','i'},
		new char[]{'c','c','c','C','c'}
	};
	
	public enum RuleName{none, zone, row, column, adjacents};
	
	public RuleAnimations ruleAnimations = new RuleAnimations();
	
	[System.Serializable]
	public class RuleAnimations {
		public List<TileAnimator.TileGroup> zone;
		public List<TileAnimator.TileGroup> row;
		public List<TileAnimator.TileGroup> column;
		public List<TileAnimator.TileGroup> adjacents;
	}
	
	
	
	public class TutorialRuleNotSpecifiedException :Exception {};
	public class TutorialMissingRuleAnimation :Exception {};

	public class TutorialMissingRuleException :Exception {};
	
	/// <summary>
	/// Every rule maps to ruleField; any other value, including none, throws.
	/// </summary>
	char[][] selectedField { get {
			switch(lastType) {
			case RuleName.zone: return ruleField;
			case RuleName.row: return ruleField;
			case RuleName.column: return ruleField;
			case RuleName.adjacents: return ruleField;
			default: throw new TutorialRuleNotSpecifiedException();
			}
		} }
	
	/// <summary>
	/// Picks the inspector list for the current rule; none throws TutorialMissingRuleAnimation.
	/// </summary>
	List<TileAnimator.TileGroup> selectedTileGroups { get {
			switch(lastType) {
			case RuleName.zone: return ruleAnimations.zone;
			case RuleName.row: return ruleAnimations.row;
			case RuleName.column: return ruleAnimations.column;
			case RuleName.adjacents: return ruleAnimations.adjacents;
			default: throw new TutorialMissingRuleAnimation();
			}
		} }
	
	void Awake() {
		// Writes a timestamp under "tutorial_seen" only the first time; TutorialOnFirstRun checks
		// only whether this key exists.
		if(!EncryptedPlayerPrefs.HasKey("tutorial_seen")) EncryptedPlayerPrefs.SetInt("tutorial_seen", Utils.timestamp());
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		NotificationCenter.instance.addListener(updateRuleMessage, UpdateRule);
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		NotificationCenter.instance.removeListener(updateRuleMessage, UpdateRule);
	}
	
	public void UpdateRule(Hashtable eventArgs) {
		// A missing "type" throws. The value must be a boxed int, or the unboxing cast throws
		// InvalidCastException.
		if(!eventArgs.ContainsKey("type")) throw new TutorialMissingRuleException();
		
		var type = (RuleName)(int) eventArgs["type"];
		UpdateRule(type);
	}
	
	public void UpdateRule(RuleName type) {
		// The reset runs before the same-type check, so repeating a type still resets the animator
		// but redraws nothing.
		GetComponent<CustomAnimator>().reset();
		
		if(type == lastType) return;
		lastType = type;
		
		if(type == RuleName.none) {
			clean ();
			return;
		}
		
		var field = selectedField;
		
		var lev = new Level(field);

		drawLevel(lev);
		
		// For example, row 0 is "hHiii": only column 1 is uppercase, so cell (0,1) becomes
		// fullMarked and the other four become empty.
		for(int row = 0; row < lev.size; row++) {
			for(int col = 0; col < lev.size; col++) {
				if(char.IsUpper(field[row][col])) {
					this[row, col].cellState = GameEngine.CellState.fullMarked;
				} else {
					this[row, col].cellState = GameEngine.CellState.empty;
				}
			}
		}
		
		// Assigned after the cell states are set, and only for a rule other than none.
		GetComponent<TileAnimator>().tileGroups = selectedTileGroups;
	}
}
