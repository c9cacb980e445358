/*
 * Runs one puzzle level. On sceneLoaded it draws the level through the LevelGridScript on this
 * object, builds a GameEngine and may request a first-time popup. After that, cellClicked
 * notifications become engine updates, tile redraws, stats and a win check. Pause and resume
 * notifications stop or restart the engine timer and slide the object between two offset positions
 * with iTween. Winning records the time and opens the completion popup, whose outcomes return here
 * to restart, advance or leave. level and core are set only in startGame, so every other handler
 * assumes a level has been started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.ObjectModel;
using NorvaBex.Utils;

public class LevelInterationManagerScript:MonoBehaviour
{
    /// <summary>
    /// Offset added to a vector built from the current transform position each time shownPosition
    /// is read, so the slide target is recomputed on every pause or resume.
    /// </summary>
    [SerializeField] private Vector2 _shownPosition = Vector3.zero;
           private Vector3 shownPosition
            {
                get { return (Vector3)_shownPosition + VectorExt.VectorKeepZ(transform.position); }
            }
    [SerializeField] private Vector2 _hiddenPosition = Vector3.zero;
            private Vector3 hiddenPosition
            {
                get { return (Vector3)_hiddenPosition + VectorExt.VectorKeepZ(transform.position); }
            }
    /// <summary>
    /// Seconds given to iTween.MoveTo for both the hide and the show slides.
    /// </summary>
    public float transitionTime = 0.5f;

    /// <summary>
    /// EncryptedPlayerPrefs key for the count of won levels, raised by one in winGame and compared
    /// against the rate popup threshold in startGame.
    /// </summary>
    public const string totalLevelCount = "totalLevelPlayedCount";
    /// <summary>
    /// Key read in startGame as the rate popup multiplier; a stored value of 0 or less suppresses
    /// that popup.
    /// </summary>
    public const string rateCounter = "rateNoMoreShow";
    /// <summary>
    /// Key set to 1 once the two-tree popup has been shown, so it appears only once unless
    /// popupDebugging is on.
    /// </summary>
    public const string doubleLevelExecuted = "doubleLevelExecuted";

    //engine
    private GameEngine core;

    /// <summary>
    /// Supposition mode flag; both the On and Off notifications flip it, so it matches the button
    /// only while those arrive alternately.
    /// </summary>
    private bool mode = false;

    //level
    private Level level;
    /// <summary>
    /// Set only by winGame; levelQuit uses it to tell a return after winning from quitting
    /// mid-level.
    /// </summary>
    private bool levelWonNow = false;

    public bool popupDebugging = false;

    //graphics
    private LevelGridScript levelGrid;

    /// <summary>
    /// Each listener added here has a matching removal in OnDisable, so keep the two lists in step
    /// when adding events.
    /// </summary>
    public void OnEnable()
    {
        NotificationCenter nCenter = NotificationCenter.instance;

        //events
        nCenter.addListener(NotificationCenter.sceneLoad, levelQuit);
        nCenter.addListener(NotificationCenter.cellClicked, click);
        nCenter.addListener(NotificationCenter.confirmSuppositions, confirmSuppositions);
        nCenter.addListener(NotificationCenter.clearSuppositions, clearSuppositions);
        nCenter.addListener("suppositionModeOn", toggleMode);
        nCenter.addListener("suppositionModeOff", toggleMode);
        nCenter.addListener(NotificationCenter.winGame, winGame);
        nCenter.addListener(NotificationCenter.sceneLoaded, startGame);
        nCenter.addListener(NotificationCenter.reloadLevel, reloadLevel);
        nCenter.addListener(NotificationCenter.nextLevel, nextLevel);
        nCenter.addListener(NotificationCenter.nextLevelForced, forceNextLevel);

        nCenter.addListener("levelPausedPopup" + PopupScript.RECALL, pauseGame);
        nCenter.addListener("levelPausedPopup" + PopupScript.DISMISSCOMPLETE, resumeGame);
        nCenter.addListener(NotificationCenter.mainPopupRecall, pauseGame);
        nCenter.addListener(NotificationCenter.mainPopupDismiss, resumeGame);
        nCenter.addListener("rulesPopup" + PopupScript.RECALL, pauseGame);
        nCenter.addListener("rulesPopup" + PopupScript.DISMISS, resumeGame);
        nCenter.addListener("doubleLevelPopup" + PopupScript.RECALL, pauseGame);
        nCenter.addListener(NotificationCenter.resumeGame, resumeGame);
        nCenter.addListener(NotificationCenter.pauseGame, pauseGame);
        //find
        levelGrid = gameObject.GetComponent<LevelGridScript>();

        //position
        transform.position = shownPosition;
    }
    public void OnDisable()
    {
        NotificationCenter nCenter = NotificationCenter.instance;

        nCenter.removeListener(NotificationCenter.sceneLoad, levelQuit);
        nCenter.removeListener(NotificationCenter.cellClicked, click);
        nCenter.removeListener(NotificationCenter.confirmSuppositions, confirmSuppositions);
        nCenter.removeListener(NotificationCenter.clearSuppositions, clearSuppositions);
        nCenter.removeListener("suppositionModeOn", toggleMode);
        nCenter.removeListener("suppositionModeOff", toggleMode);
        nCenter.removeListener(NotificationCenter.winGame, winGame);
        nCenter.removeListener(NotificationCenter.sceneLoaded, startGame);
        nCenter.removeListener(NotificationCenter.reloadLevel, reloadLevel);
        nCenter.removeListener(NotificationCenter.nextLevel, nextLevel);
        nCenter.removeListener(NotificationCenter.nextLevelForced, forceNextLevel);

        nCenter.removeListener("levelPausedPopup" + PopupScript.RECALL, pauseGame);
        nCenter.removeListener("levelPausedPopup" + PopupScript.DISMISSCOMPLETE, resumeGame);
        nCenter.removeListener(NotificationCenter.mainPopupRecall, pauseGame);
        nCenter.removeListener(NotificationCenter.mainPopupDismiss, resumeGame);
        nCenter.removeListener("rulesPopup" + PopupScript.RECALL, pauseGame);
        nCenter.removeListener("rulesPopup" + PopupScript.DISMISS, resumeGame);
        nCenter.removeListener("doubleLevelPopup" + PopupScript.RECALL, pauseGame);
        nCenter.removeListener(NotificationCenter.resumeGame, resumeGame);
        nCenter.removeListener(NotificationCenter.pauseGame, pauseGame);
    }

    /// <summary>
    /// Expects hash["level"] to hold a Level. The grid is drawn and the engine created before
    /// updateGraphics copies the engine's cell states onto the tiles. At most one popup is
    /// requested, because the two-tree branch returns early.
    /// </summary>
    public void startGame(Hashtable hash)
    {
        //read level
        level = (Level)hash["level"];
        levelGrid.drawLevel(level);
        levelGrid.activate();
        core = new GameEngine(level);

        //send event gameStarted
        Hashtable hash2 = new Hashtable();
        hash2.Add("treeNumber", level.trees);
        hash2.Add("time", 0);

        //google analytics
        Hashtable levelInfo = new Hashtable();
        levelInfo.Add("number", level.number);
        levelInfo.Add("category", (int)level.packageCategory);
        NotificationCenter.instance.sendNotify("GaLevelStarted", levelInfo);

        NotificationCenter.instance.sendNotify(NotificationCenter.gameStartedInfo, hash2);
        
        updateGraphics();

        int rateNextPopup;
        int currentLevelCount;
        int doubleLevelPresent;

        rateNextPopup = EncryptedPlayerPrefs.GetInt(rateCounter);
        currentLevelCount = EncryptedPlayerPrefs.GetInt(totalLevelCount);
        doubleLevelPresent = EncryptedPlayerPrefs.GetInt(doubleLevelExecuted);
		
		// Levels with exactly two trees trigger the one-time popup; the flag is stored before
		// returning, so later two-tree levels skip it.
		if(level.trees == 2)
		{
			if(popupDebugging || doubleLevelPresent<1)
			{
				NotificationCenter.instance.sendNotify(NotificationCenter.callDoubleLevelPopup, null);
				EncryptedPlayerPrefs.SetInt(doubleLevelExecuted, 1);
				return;
			}
		}
		
        // Needs a positive counter and enough won levels: with a counter of 2 and ratePopupLevels
        // of 5, the popup appears once totalLevelPlayedCount reaches 10.
        if(popupDebugging || (rateNextPopup > 0 && rateNextPopup * MainScript.ratePopupLevels <= currentLevelCount))
            NotificationCenter.instance.sendNotify(NotificationCenter.callRatePopup, null);
    }

    /// <summary>
    /// Ignores its argument, so winGame can call it with null. The engine clock and grid input stop
    /// before the object slides to hiddenPosition.
    /// </summary>
    private void pauseGame(Hashtable data)
    {
        core.timePause(true);
        levelGrid.deactivate();
        //move level away
        iTween.MoveTo(gameObject, hiddenPosition, transitionTime);
    }
    /// <summary>
    /// Reverse of pauseGame: restarts the clock, re-enables the grid and slides back to
    /// shownPosition.
    /// </summary>
    private void resumeGame(Hashtable data)
    {
        core.timeResume();
        levelGrid.activate();
        iTween.MoveTo(gameObject, shownPosition, transitionTime);
    }
    /// <summary>
    /// Expects data["time"] as an int, as sent by checkWin. It adds "record" and "level" to that
    /// same table before forwarding it to the completion popup; Hashtable.Add throws if either key
    /// is already present.
    /// </summary>
    private void winGame(Hashtable data)
    {
        pauseGame(null);
        
        //google analytics
        Hashtable levelInfo = new Hashtable();
        levelInfo.Add("number", level.number);
        levelInfo.Add("category", (int)level.packageCategory);
        levelInfo.Add("time", (int)data["time"]);
        NotificationCenter.instance.sendNotify("GaLevelWon", levelInfo);
        

        core.deleteSave();

        //is this new record?
        if (!level.won || (int)data["time"] < level.completionTime)
        {
            data.Add("record", true);
            level.completionTime = (int)data["time"];
        }
        else
        {
            data.Add("record", false);
        }

        //additional info to event
        level.won = true;
        levelWonNow = true;
        


        int currentLevelCount = EncryptedPlayerPrefs.GetInt(totalLevelCount);

        EncryptedPlayerPrefs.SetInt(totalLevelCount, currentLevelCount + 1);
        data.Add("level", level);

        NotificationCenter.instance.sendNotify("levelCompletePopup" + PopupScript.RECALL, data);
    }
    /// <summary>
    /// Deletes the save before the same level is requested again through sceneLoad.
    /// </summary>
    private void reloadLevel(Hashtable data)
    {
        //google analytics
        Hashtable levelInfo = new Hashtable();
        levelInfo.Add("number", level.number);
        levelInfo.Add("category", (int)level.packageCategory);
        NotificationCenter.instance.sendNotify("GaLevelRestarted", levelInfo);

        core.deleteSave();
        //send event to restart level
        Hashtable data2 = new Hashtable();
        data2.Add("scene", ScenePrepare.LevelName.scGame.ToString());
        data2.Add("level", level);
        NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, data2);
    }
    
    /// <summary>
    /// Loads the next unsolved level directly, without the category-change and purchase checks that
    /// nextLevel makes.
    /// </summary>
    private void forceNextLevel(Hashtable data)
    {
        //google analytics
        Hashtable levelInfo = new Hashtable();
        levelInfo.Add("number", level.number);
        levelInfo.Add("category", (int)level.packageCategory);
        NotificationCenter.instance.sendNotify("GaLevelWonNoMoreNext", levelInfo);

        Level nextLevel = getNextUnsolvedLevel(level);

        Hashtable data2 = new Hashtable();
        data2.Add("scene", ScenePrepare.LevelName.scGame.ToString());
        data2.Add("level", nextLevel);
        NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, data2);
    }

    /// <summary>
    /// Chooses between loading the next unsolved level and showing an end popup. The choice depends
    /// on whether that level exists, whether it lies in another category, and whether a purchase is
    /// possible for the current category.
    /// </summary>
    private void nextLevel(Hashtable data)
    {
        //google analytics
        Hashtable levelInfo = new Hashtable();
        levelInfo.Add("number", level.number);
        levelInfo.Add("category", (int)level.packageCategory);
        NotificationCenter.instance.sendNotify("GaLevelWonNormalNext", levelInfo);

        Level nextLevel = getNextUnsolvedLevel(level);

        //send event to advance to another level

        Hashtable data2 = new Hashtable();
        
        if (nextLevel != null)
        {
            //send request to show category end popup
            if (nextLevel.packageCategory != level.packageCategory)
            {
                if (PurchaseManager.isPurchasePossible(level.packageCategory))
                {
                    NotificationCenter.instance.sendNotify("levelCompletePopup" + PopupScript.FORCEDISMISS, null);
                    NotificationCenter.instance.sendNotify("categoryEndedPopup" + PopupScript.RECALL, null);

                    //google analytics
                    Hashtable categoryInfo = new Hashtable();
                    categoryInfo.Add("category", nextLevel.packageCategory.ToString());
                    NotificationCenter.instance.sendNotify("GaCategoryOver", categoryInfo);

                    return;
                }

            }
            
            data2.Add("scene", ScenePrepare.LevelName.scGame.ToString());
            data2.Add("level", nextLevel);
            NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, data2);
            
        }
        else
        {
            //send request to show category end popup
            if (PurchaseManager.isPurchasePossible(level.packageCategory))
            {
                NotificationCenter.instance.sendNotify("levelCompletePopup" + PopupScript.FORCEDISMISS, null);
                // Sent before the recall so that LevelOver switches the popup to its
                // no-more-levels texts and buttons.
                NotificationCenter.instance.sendNotify(LevelOver.categoryOverMustPurchase, null);
                NotificationCenter.instance.sendNotify("categoryEndedPopup" + PopupScript.RECALL, null);

                //google analytics
                Hashtable data3 = new Hashtable();
                data3.Add("event", "Category:Over:AllDone");
                NotificationCenter.instance.sendNotify("GaDesignNoValue", data3);

                return;
            }

            // No unsolved level remains and nothing can be bought, so the final victory popup
            // replaces the completion popup.
            NotificationCenter.instance.sendNotify("levelCompletePopup" + PopupScript.FORCEDISMISS, null);
            NotificationCenter.instance.sendNotify("supremeVictoryPopup" + PopupScript.RECALL, null);
        }
    }

    /// <summary>
    /// Expects row, col and isLong in data, plus cellState when a swipe sets a state directly. mode
    /// ^ isLong inverts the mode for long presses: with mode false, a long press passes true and a
    /// short press false.
    /// </summary>
    public void click(Hashtable data)
    {
        int row = (int)data["row"];
        int col = (int)data["col"];
        bool isLong = (bool)data["isLong"];

        //GA
        if (isLong)
        {
            Hashtable data2 = new Hashtable();
            data2.Add("event", "Supposition:LongClick");
            NotificationCenter.instance.sendNotify("GaDesignNoValue", data2);
        }

        LevelTileScript tile = levelGrid[row, col];       

        // Kept to detect a real change; effect, sound and stats fire only when the engine returns
        // a different state.
        GameEngine.CellState oldState = tile.cellState;

        if (data.ContainsKey("cellState"))
        {
	        tile.cellState = core.updateCurrentFieldState((GameEngine.CellState)data["cellState"], row, col, mode ^ isLong);
        }
        else
        {
            tile.cellState = core.updateCurrentFieldState(row, col, mode ^ isLong);
        }
		
        if(tile.cellState != oldState)
        {
            // Stopping first restarts an effect that is still playing from an earlier click.
            if(tile.tileEffect.isPlaying)
            {
                tile.tileEffect.Stop();
            }
            tile.tileEffect.Play();
            NotificationCenter.instance.sendNotify(NotificationCenter.gameClickSound, null);
			
            switch(tile.cellState)
            {
                case GameEngine.CellState.empty:
                {
                    break;
                }
                case GameEngine.CellState.emptyMarked:
                {
                    incrementStats(EncryptedPlayerPrefs.tileEmptyMarkedCount);
                    break;
                }
                case GameEngine.CellState.fullMarked:
                {
                    incrementStats(EncryptedPlayerPrefs.tileFullMarkedCount);
                    break;
                }
                case GameEngine.CellState.supposeEmptyMarked:
                {
                    incrementStats(EncryptedPlayerPrefs.tileSuppEmptyMarkedCount);
                    break;
                }
                case GameEngine.CellState.supposeFullMarked:
                {
                    incrementStats(EncryptedPlayerPrefs.tileSuppFullMarkedCount);
                    break;
                }
            }
		}

        manageSuppositionButtons();

        checkWin();
    }

    /// <summary>
    /// A nonzero engine result means the puzzle is solved, and winGame then receives the current
    /// time. Otherwise the state is saved, so progress is stored after every move until the win
    /// deletes the save.
    /// </summary>
    private void checkWin()
    {
        if (core.checkWin() != 0)
        {
            Hashtable hash = new Hashtable();
            hash.Add("time", GameEngine.getCurrentTime());
            NotificationCenter.instance.sendNotify(NotificationCenter.winGame, hash);
        }
        else
        {
            core.saveState();
        }
    }

    public void toggleMode(Hashtable hash)
    {
        mode = !mode;
        //GA
        Hashtable data = new Hashtable();
        if (mode)
        {
            data.Add("event", "Supposition:Toggle:On");
        }
        else
        {
            data.Add("event", "Supposition:Toggle:Off");
        }
        NotificationCenter.instance.sendNotify("GaDesignNoValue", data);
    }
    private void clearSuppositions(Hashtable hash)
    {
        //GA
        Hashtable data2 = new Hashtable();
        data2.Add("event", "Supposition:ClearAll");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", data2);

        // Bulk engine changes can alter any cell, so the whole grid is redrawn and the win check
        // runs afterward.
        core.clearSuppositions();
        updateGraphics();
        checkWin();
    }
    private void confirmSuppositions(Hashtable hash)
    {
        //GA
        Hashtable data = new Hashtable();
        data.Add("event", "Supposition:ConfirmAll");
        NotificationCenter.instance.sendNotify("GaDesignNoValue", data);

        core.confirmSuppositions();
        updateGraphics();
        checkWin();
    }

    /// <summary>
    /// Assumes a square grid of level.size by level.size tiles and overwrites every tile with the
    /// engine state; size 5 means 25 tiles.
    /// </summary>
    private void updateGraphics()
    {
        int size = level.size;
        for (int row = 0; row < size; row++)
        {
            for (int col = 0; col < size; col++)
            {
                levelGrid[row, col].cellState = core.getCellState(row, col);
            }
        }
        manageSuppositionButtons();
    }

    private void manageSuppositionButtons()
    {
        // The supposition buttons are shown while the engine reports any suppositions and are
        // hidden at zero.
        if (core.suppositionNumber != 0)
        {
            NotificationCenter.instance.sendNotify("suppButtons" + ToggleShown.showMessage, null);
        }
        else
        {
            NotificationCenter.instance.sendNotify("suppButtons" + ToggleShown.hideMessage, null);
        }
    }

    /// <summary>
    /// A missing key starts the counter at 1 instead of reading a value that was never stored.
    /// </summary>
    private static void incrementStats(string statName)
    {
        if (EncryptedPlayerPrefs.HasKey(statName))
        {
            EncryptedPlayerPrefs.SetInt(statName, EncryptedPlayerPrefs.GetInt(statName) + 1);
        }
        else
        {
            EncryptedPlayerPrefs.SetInt(statName, 1);
        }
    }
    #region static stuff
    /// <summary>
    /// Returns the first purchased, unwon level. The search runs from the given level to the end of
    /// its category, then through each later category by enum value, wrapping from maximum to
    /// minimum, and ends with the levels before the given one. Example: level 3 in a category of 10
    /// scans indices 2 to 9, then the other categories in full, then indices 0 and 1. The given
    /// level comes first and is skipped once won. Returns null if nothing qualifies.
    /// </summary>
    public static Level getNextUnsolvedLevel(Level level)
    {
        Level.Categories cat = level.packageCategory;
        bool spinComplete = false;
        bool loopSpin = false;

        do
        {
            ReadOnlyCollection<Level> levels = LevelsManager.instance.getLevelsByCategory(cat);
            int i = 1;
            int max = levels.Count;
            //if equal to default (this happens only on first spin)
            if (cat == level.packageCategory && !loopSpin)
            {
                i = level.number;
            }
            else if(loopSpin)//looping last category from the first level to last but one
            {
                i = 1;
                max = level.number - 1;
            }

            for (int j = i - 1; j < max; j++)
            {
                Level testingLevel = levels[j];
                if (PurchaseManager.isPurchased(testingLevel))
                {
                    if (!testingLevel.won)
                    {
                        return testingLevel;
                    }
                }
                else
                {
                    continue;
                }
            }
            
            // The closing pass over the start category ends the search after this iteration.
            if (loopSpin) spinComplete = true;

            if ((int)cat + 1 <= (int)LevelsManager.instance.getLevelsMaximumCategory())
            {
                cat = cat + 1;
            }
            else
            {
                cat = LevelsManager.instance.getLevelsMinimumCategory();
            }

            // Arriving back at the start category marks the next pass as the closing one.
            if (cat == level.packageCategory)
            {
                loopSpin = true;
            }

        } while (!spinComplete);

        return null;
    }

    /// <summary>
    /// Steps one level forward. Past the last number of a category, or when the next level is not
    /// purchased, it returns level 1 of the next category, wrapping to the minimum; level 10 of 10
    /// gives level 1 of the following category.
    /// </summary>
    public static Level getNextLevel(Level level)
    {
        if (level.number + 1 > LevelsManager.instance.getLevelsCount(level.packageCategory))
        {
            if ((int)level.packageCategory + 1 <= (int)LevelsManager.instance.getLevelsMaximumCategory())
            {
                return LevelsManager.instance.getLevel(1, level.packageCategory + 1);
            }
            else
            {
                return LevelsManager.instance.getLevel(1, LevelsManager.instance.getLevelsMinimumCategory());
            }
        }
        else
        {
            Level tempLevel = LevelsManager.instance.getLevel(level.number + 1, level.packageCategory);
            if (PurchaseManager.isPurchased(tempLevel))
            {
                return tempLevel;
            }
            else
            {
                if ((int)level.packageCategory + 1 <= (int)LevelsManager.instance.getLevelsMaximumCategory())
                {
                    return LevelsManager.instance.getLevel(1, level.packageCategory + 1);
                }
                else
                {
                    return LevelsManager.instance.getLevel(1, LevelsManager.instance.getLevelsMinimumCategory());
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Also receives the sceneLoad requests sent by reloadLevel, nextLevel and forceNextLevel. Only
    /// a move to the level select scene is logged, as a won return or a quit depending on
    /// levelWonNow.
    /// </summary>
    private void levelQuit(Hashtable data)
    {
        //someone want to leave current level scene
        if ((string)data["scene"] == ScenePrepare.LevelName.scLevelSelect.ToString())
        {
            //google analytics
            Hashtable levelInfo = new Hashtable();
            levelInfo.Add("number", level.number);
            levelInfo.Add("category", (int)level.packageCategory);
            if (levelWonNow)
            {
                NotificationCenter.instance.sendNotify("GaLevelWonBack", levelInfo);
            }
            else
            {
                NotificationCenter.instance.sendNotify("GaLevelQuitted", levelInfo);
            }

        }
    }
}
