/*
 * Holds one square puzzle grid and a play timer for the current Level. The constructor sets the
 * static instance and either restores a save, resuming the timer, or starts blank. Each cell char
 * encodes a state: '0' is empty, '1' and '2' are the two supposition marks, and the solution
 * letter is upper case for fullMarked and lower case for emptyMarked. The updateCurrentFieldState
 * overloads change cells and keep suppositionNumber in step. confirmSuppositions and
 * clearSuppositions settle or drop supposition marks, and checkWin compares the grid with
 * level.field.
 */
using System;
using UnityEngine;

public partial class GameEngine
{
    /// <summary>
    /// Negative values are the supposition marks.
    /// </summary>
    public enum CellState
    {
        empty = 0,
		emptyMarked = 1,
		fullMarked = 2,

        supposeEmptyMarked = -1,
        supposeFullMarked = -2
    }

    /// <summary>
    /// Static, so every GameEngine shares one grid and one timer, and a new instance replaces them.
    /// </summary>
    private static char[][] currentFieldState;
	
	/// <summary>
	/// Time.time when the current running segment began; totalElapsed holds the seconds from
	/// earlier segments.
	/// </summary>
	private static float segmentStart;
	private static float totalElapsed;
	private static bool isPaused;
	
	public static GameEngine instance;
	
	public int suppositionNumber;
	private static Level currentLevel = null;
	public GameEngine(Level level) {
		instance = this;
		currentLevel = level;
		
		if(loadState())
			timeResume();
		else
            restartGame();
	}
	
	public void restartGame ()
	{
        currentFieldState = new char[currentLevel.size][];
        for (int i = 0; i < currentFieldState.Length; i++)
		{
            currentFieldState[i] = new char[currentLevel.size];
			// Both loops use Length because the grid is size by size.
			for (int j = 0; j < currentFieldState.Length; j++)
			{
				currentFieldState[i][j] = '0';
			}
        }
		suppositionNumber = 0;
		timeInit();
	}
	
	public void timeInit()
	{
		isPaused = false;
		segmentStart = Time.time;
		totalElapsed = 0;
	}
	
	public void timePause(bool saveState)
	{
		// Stores whole seconds, since getCurrentTime rounds with Convert.ToInt32; 12.6 s, for
		// example, becomes 13.
		totalElapsed = getCurrentTime();
		isPaused = true;
		if(saveState) {
			instance.saveState();
		}
	}
	
	public void timeResume()
	{
		isPaused = false;
		segmentStart = Time.time;
	}

    /// <summary>
    /// Returns the elapsed seconds when every solution-full cell is fullMarked, no other cell is
    /// fullMarked and no supposition mark remains; otherwise returns 0.
    /// </summary>
    public int checkWin()
    {
        char[][] field = currentLevel.field;
        for (int i = 0; i < currentLevel.size; i++)
        {
            for (int j = 0; j < currentLevel.size; j++)
			{
				CellState current = getCellState(currentFieldState[i][j]);
				CellState solution = getCellState(field[i][j]);
				if(solution == CellState.fullMarked)
				{
					if(current != solution)
						return 0; // нужно белое в белое
				}
				else
				{
					if(current == CellState.fullMarked)
						return 0; // нужно черное в не белое
				}
				// suppose stuff
				if(current == CellState.supposeFullMarked || current == CellState.supposeEmptyMarked)
					return 0;
			}
        }
		return getCurrentTime();
    }

    /// <summary>
    /// Cycles a cell. In normal mode, empty or supposeEmpty goes to emptyMarked, then fullMarked,
    /// then empty, and supposeFull goes to fullMarked. In supposition mode, empty or emptyMarked
    /// goes to supposeEmpty, fullMarked or supposeEmpty goes to supposeFull, and supposeFull goes
    /// to empty. Returns the new state.
    /// </summary>
    public CellState updateCurrentFieldState(int i, int j, bool suppMode)
    {
		CellState cell = getCellState(currentFieldState[i][j]);
        CellState updateCell = cell;
        char[][] puzzleField = currentLevel.field;
		if(!suppMode)
		{
			if(cell == CellState.empty || cell == CellState.supposeEmptyMarked)
			{
				updateCell = CellState.emptyMarked;
			}
			else if(cell == CellState.emptyMarked || cell == CellState.supposeFullMarked)
			{
				updateCell = CellState.fullMarked;
			}
			else if(cell == CellState.fullMarked)
			{
				updateCell = CellState.empty;
			}
		}
		else
		{
			if(cell == CellState.emptyMarked || cell == CellState.empty)
			{
				updateCell = CellState.supposeEmptyMarked;
			}
			else if(cell == CellState.fullMarked || cell == CellState.supposeEmptyMarked)
			{
				updateCell = CellState.supposeFullMarked;
			}
			else if(cell == CellState.supposeFullMarked)
			{
				updateCell = CellState.empty;
			}
		}
		
		// change suppositionNumber
		if(!Utils.isSupposition(cell) && Utils.isSupposition(updateCell)){
			suppositionNumber++;
		}
		else if(Utils.isSupposition(cell) && !Utils.isSupposition(updateCell)){
			suppositionNumber--;
		}
		
        currentFieldState[i][j] = setCellState(updateCell, puzzleField[i][j]);
        return updateCell;
    }
	
	/// <summary>
	/// Sets a cell to a given state. Without bOverride, only an empty cell changes, and any other
	/// cell returns its current state untouched. In suppMode, invertCellState swaps marks and
	/// suppositions, so emptyMarked is written as supposeEmptyMarked.
	/// </summary>
	public CellState updateCurrentFieldState(CellState cellState, int i, int j, bool suppMode, bool bOverride)
	{
		CellState cell = getCellState(currentFieldState[i][j]);
		if(!bOverride && cell != CellState.empty)
			return cell;
		if(suppMode)
			cellState = invertCellState(cellState);
		char[][] puzzleField = currentLevel.field;
		
		// change suppositionNumber
		if(!Utils.isSupposition(cell) && Utils.isSupposition(cellState)){
			suppositionNumber++;
		}
		else if(Utils.isSupposition(cell) && !Utils.isSupposition(cellState)){
			suppositionNumber--;
		}
		
		currentFieldState[i][j] = setCellState(cellState, puzzleField[i][j]);
		return cellState;
	}
	
	public CellState updateCurrentFieldState(CellState cellState, int i, int j, bool suppMode)
	{
		return updateCurrentFieldState(cellState, i, j, suppMode, false);
	}

    /// <summary>
    /// Digits are tested before letter case, and any other char maps to empty.
    /// </summary>
    private CellState getCellState(char cellValue)
    {
        if (cellValue == '0')
        {
            return CellState.empty;
        }
        else if (cellValue == '1')
        {
            return CellState.supposeEmptyMarked;
        }
        else if (cellValue == '2')
        {
			return CellState.supposeFullMarked;
        }
        else if (Char.IsUpper(cellValue))
        {
            return CellState.fullMarked;
        }
        else if (Char.IsLower(cellValue))
        {
            return CellState.emptyMarked;
        }
        return CellState.empty;
    }
	
	public CellState getCellState(int i, int j)
	{
		return getCellState(currentFieldState[i][j]);
	}

    /// <summary>
    /// Marked states keep the solution letter from level.field and change only its case, so
    /// getCellState can read the mark back.
    /// </summary>
    private char setCellState(CellState state, char cellColor)
    {
        if (state == CellState.empty)
        {
            return '0';
        }
        else if (state == CellState.emptyMarked)
        {
            return Char.ToLower(cellColor);
        }
        else if (state == CellState.supposeEmptyMarked)
        {
            return '1';
        }
        else if (state == CellState.fullMarked)
        {
            return Char.ToUpper(cellColor);
        }
        else if (state == CellState.supposeFullMarked)
        {
            return '2';
        }
        return '?';
    }

    /// <summary>
    /// Turns every supposition mark into the matching real mark and resets the counter.
    /// </summary>
    public void confirmSuppositions()
    {
        char[][] field = currentLevel.field;
        for (int i = 0; i < currentLevel.size; i++)
        {
            for (int j = 0; j < currentLevel.size; j++)
            {
                CellState current = getCellState(currentFieldState[i][j]);
                if (current == CellState.supposeEmptyMarked)
                {
                    currentFieldState[i][j] = setCellState(CellState.emptyMarked, field[i][j]);
                }
                if (current == CellState.supposeFullMarked)
                {
                    currentFieldState[i][j] = setCellState(CellState.fullMarked, field[i][j]);
                }
            }
        }
		suppositionNumber = 0;
    }

    /// <summary>
    /// Resets every supposition mark to empty and the counter to 0.
    /// </summary>
    public void clearSuppositions()
    {
        char[][] field = currentLevel.field;
        for (int i = 0; i < currentLevel.size; i++)
        {
            for (int j = 0; j < currentLevel.size; j++)
            {
                CellState current = getCellState(currentFieldState[i][j]);
                if (current == CellState.supposeEmptyMarked || current == CellState.supposeFullMarked)
                {
                    currentFieldState[i][j] = setCellState(CellState.empty, field[i][j]);
                }
            }
        }
		suppositionNumber = 0;
    }
	public static CellState invertCellState(CellState cellState)
	{
		switch(cellState)
		{
		case CellState.emptyMarked:
			return CellState.supposeEmptyMarked;
		case CellState.fullMarked:
			return CellState.supposeFullMarked;
		case CellState.supposeEmptyMarked:
			return CellState.emptyMarked;
		case CellState.supposeFullMarked:
			return CellState.fullMarked;
		default:
			return cellState;
		}
	}

	/// <summary>
	/// Returns the live array the engine writes to, not a copy.
	/// </summary>
	public char[][] getCurrentFieldState()
	{
		return currentFieldState;
	}

	public Level getLevel()
	{
		return currentLevel;
	}

	/// <summary>
	/// Seconds rounded to an int: 0 while segmentStart is 0f, the frozen total while paused, and
	/// otherwise the running segment plus totalElapsed.
	/// </summary>
	public static int getCurrentTime()
	{
		if(segmentStart == 0f)
			return 0;
		if(isPaused)
			return Convert.ToInt32(totalElapsed);
		return Convert.ToInt32(Time.time - segmentStart + totalElapsed);
	}
}
