/*
 * Runs a scripted tutorial on a fixed 5×5 grid. Start draws the layout, overlays each tile as full
 * or empty by letter case, collects the tiles and sets up step 0. Each cell-click notification
 * plays the tile effect and the click sound. checkStatus then advances currentStep once every
 * emphasized tile holds the state the step asks for. Step 14 records completion in
 * EncryptedPlayerPrefs and broadcasts tutorialComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MitaTro;

public class TutorialField : LevelGridScript {
	/// <summary>
	/// Indexed by currentStep for steps 0 to 13, so it needs at least 14 entries.
	/// </summary>
	public TextMesh[] stepStrings;
	private int currentStep = 0;
	
	/// <summary>
	/// The fullMarked steps 0, 4, 7, 10 and 13 target exactly the uppercase cells (3,1), (1,0),
	/// (0,2), (2,4) and (4,3); every other step targets lowercase cells.
	/// </summary>
	private char[][] tutorialField = new char[][]{
		new char[]{'c','c','C','c','d'},
		new char[]{'B','b','c','e','d'},
		new char[]{'b','b','c','e','D'},
		new char[]{'b','A','c','e','d'},
		new char[]{'b','b','c','E','e'}
	};
	
	public List<TutorialTile> tutorialTiles = new List<TutorialTile>();
	
	// Use this for initialization
	void Start () {
		var lev = new Level(tutorialField);
		drawLevel(lev);
		
		for(int row = 0; row < tutorialField.Length; row++) {
			for(int col = 0; col < tutorialField.Length; col++) {
				// Every drawn tile must be a TutorialTile, or this cast throws.
				var tile = (TutorialTile) this[row, col];
				
				if(char.IsUpper(tutorialField[row][col])) {
					tile.setOverlay(TutorialTile.OverlayGraphicsType.FullMarked);
				} else {
					tile.setOverlay(TutorialTile.OverlayGraphicsType.EmptyMarked);
				}
				
				// Filled in row-major order; emphasizeCells and checkStatus walk this list.
				tutorialTiles.Add(tile);
			}
		}
		
		setStep();
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		NotificationCenter.instance.addListener(NotificationCenter.cellClicked, onTilePressed);
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		NotificationCenter.instance.removeListener(NotificationCenter.cellClicked, onTilePressed);
	}

	private void onTilePressed(Hashtable data) {
		var row = (int) data["row"];
		var col = (int) data["col"];
		var cell = this[row, col];
		
		// Stopping first lets a quick second click restart the effect from the beginning.
		if(cell.tileEffect.isPlaying) cell.tileEffect.Stop();
		cell.tileEffect.Play();
		NotificationCenter.instance.sendNotify(NotificationCenter.gameClickSound);
		
		// Checked only after a click. When several cells are emphasized, the step advances on the
		// click that completes the last of them.
		if(checkStatus()) {
			currentStep++;
			setStep();
		}
	}
	
	public void emphasizeCells(List<LevelTileScript> cells) {
		foreach(var cell in tutorialTiles) {
			// Tiles outside the current step lose their emphasis, so only the listed tiles stay
			// emphasized.
			if(cells.Contains(cell)) cell.startEmphasize();
			else cell.stopEmphasize();
		}
	}
	
	private void setStep() {
		var cellList = new List<LevelTileScript>();
		
		switch(currentStep) {
		case 0:
			cellList.Add(this[3, 1]);
			break;
		case 1:
			cellList.Add(this[2, 0]);
			cellList.Add(this[2, 1]);
			cellList.Add(this[2, 2]);
			cellList.Add(this[3, 0]);
			cellList.Add(this[3, 2]);
			cellList.Add(this[4, 0]);
			cellList.Add(this[4, 1]);
			cellList.Add(this[4, 2]);
			break;
		case 2:
			cellList.Add(this[3, 3]);
			cellList.Add(this[3, 4]);
			break;
		case 3:
			cellList.Add(this[0, 1]);
			cellList.Add(this[1, 1]);
			break;
		case 4:
			cellList.Add(this[1, 0]);
			break;
		case 5:
			cellList.Add(this[0, 0]);
			break;
		case 6:
			cellList.Add(this[1, 2]);
			cellList.Add(this[1, 3]);
			cellList.Add(this[1, 4]);
			break;
		case 7:
			cellList.Add(this[0, 2]);
			break;
		case 8:
			cellList.Add(this[0, 3]);
			break;
		case 9:
			cellList.Add(this[0, 4]);
			break;
		case 10:
			cellList.Add(this[2, 4]);
			break;
		case 11:
			cellList.Add(this[2, 3]);
			break;
		case 12:
			cellList.Add(this[4, 4]);
			break;
		case 13:
			cellList.Add(this[4, 3]);
			break;
		case 14:
			// Step 14 skips the step-text and emphasis update below.
			tutorialComplete();
			NotificationCenter.instance.sendNotify(NotificationCenter.tutorialComplete);
			return;
		// checkStatus returns false at 14, so currentStep never moves past it and this branch is
		// not reached by clicks.
		default: return;
		}
		
		// Hides every step text, then shows only the current one.
		for(int i = 0; i < stepStrings.Length; i++) stepStrings[i].gameObject.SetActive(false);
		stepStrings[currentStep].gameObject.SetActive(true);
		
		emphasizeCells(cellList);
	}

	private bool checkStatus() {
		switch(currentStep) {
		// For these steps every emphasized tile must be fullMarked; step 0 passes once (3,1) is
		// full.
		case 0:
		case 4:
		case 7:
		case 10:
		case 13:
			foreach(var cell in tutorialTiles) {
				if(cell.isEmphatised && cell.cellState != GameEngine.CellState.fullMarked) {
					return false;
				}
			}
			return true;
		// For these steps every emphasized tile must be emptyMarked; step 1 needs all eight
		// neighbours of (3,1).
		case 1:
		case 2:
		case 3:
		case 5:
		case 6:
		case 8:
		case 9:
		case 11:
		case 12:
			foreach(var cell in tutorialTiles) {
				if(cell.isEmphatised && cell.cellState != GameEngine.CellState.emptyMarked) {
					return false;
				}
			}
			return true;
		default:
			return false;
		}
	}

	private void tutorialComplete() {
		int completedCount = EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tutorialCompleteCount);
		// The count is set to 1 unless a completion time is stored and the count is not the
		// default value; the first completion stores that time.
		if(EncryptedPlayerPrefs.HasKey(EncryptedPlayerPrefs.tutorialCompleteTime) && completedCount != EncryptedPlayerPrefs.defaultInt)
			EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tutorialCompleteCount, completedCount + 1);
		else {
			EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tutorialCompleteTime, Utils.timestamp());
			EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tutorialCompleteCount, 1);
		}
	}
}
