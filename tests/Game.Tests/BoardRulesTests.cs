/*
 * Checks the game's rules away from the screen where it can. GameEngine is built directly on a 2x2
 * level and driven through updateCurrentFieldState, the supposition calls, checkWin and the save
 * calls, while BoardScene's frames advance its clock. The level-order tests set won flags on
 * LevelsManager's shared levels and either call getNextUnsolvedLevel or send nextLevel and watch
 * which scene load or popup recall follows. The rate test writes the two EncryptedPlayerPrefs
 * counters, then sends sceneLoaded and checks whether callRatePopup follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = GameEngine.CellState;

/// The rules the board's jobs rest on: the engine's cycles, suppositions, win check and save format, the
/// next-level search and its wrap, and the rate prompt's threshold.
public class BoardRulesTests : BoardScene
{
	/// <summary>
	/// Upper-case letters are the trees, as solve in BoardScene reads them, so the trees are at
	/// (0,0) and (1,1).
	/// </summary>
	static Level board()
	{
		return new Level(new[] { "Ab".ToCharArray(), "bB".ToCharArray() });
	}

	/// <summary>
	/// Returns the shared level object itself, so a won flag set on it is what getNextUnsolvedLevel
	/// sees.
	/// </summary>
	static Level level(Level.Categories category, int number)
	{
		return LevelsManager.instance.getLevel(number, category);
	}

	/// <summary>
	/// Marks every level of every category; tests then clear one flag to leave a single unsolved
	/// level.
	/// </summary>
	static void winAll(bool won)
	{
		foreach (Level.Categories c in Enum.GetValues(typeof(Level.Categories)))
			foreach (Level l in LevelsManager.instance.getLevelsByCategory(c))
				l.won = won;
	}

	[Fact]
	public void boardRulesStateCyclesAndSuppositions()
	{
		GameEngine e = new GameEngine(board());
		// A plain tap cycles empty, emptyMarked, fullMarked, empty; a supposition tap cycles
		// empty, supposeEmptyMarked, supposeFullMarked, empty, and a cell back at empty adds
		// nothing to suppositionNumber.
		Assert.Equal(S.emptyMarked, e.updateCurrentFieldState(0, 0, false));
		Assert.Equal(S.fullMarked, e.updateCurrentFieldState(0, 0, false));
		Assert.Equal(S.empty, e.updateCurrentFieldState(0, 0, false));
		Assert.Equal(S.supposeEmptyMarked, e.updateCurrentFieldState(0, 0, true));
		Assert.Equal(S.supposeFullMarked, e.updateCurrentFieldState(0, 0, true));
		Assert.Equal(S.empty, e.updateCurrentFieldState(0, 0, true));
		Assert.Equal(0, e.suppositionNumber);

		// each mode lifts the other's marks into its own cycle
		e.updateCurrentFieldState(0, 1, false);
		// (0,1) holds emptyMarked from the plain tap, so the supposition tap gives
		// supposeEmptyMarked and the count becomes 1; the plain tap after it brings the count back
		// to 0.
		Assert.Equal(S.supposeEmptyMarked, e.updateCurrentFieldState(0, 1, true));
		Assert.Equal(1, e.suppositionNumber);
		Assert.Equal(S.emptyMarked, e.updateCurrentFieldState(0, 1, false));
		// Two plain taps take (1,0) to fullMarked, which a supposition tap lifts to
		// supposeFullMarked.
		e.updateCurrentFieldState(1, 0, false);
		e.updateCurrentFieldState(1, 0, false);
		Assert.Equal(S.supposeFullMarked, e.updateCurrentFieldState(1, 0, true));
		Assert.Equal(S.fullMarked, e.updateCurrentFieldState(1, 0, false));
		Assert.Equal(0, e.suppositionNumber);

		// a swipe's mark changes empty cells only, unless forced, and is a supposition in supposition mode
		Assert.Equal(S.fullMarked, e.updateCurrentFieldState(S.emptyMarked, 1, 0, false));
		Assert.Equal(S.supposeEmptyMarked, e.updateCurrentFieldState(S.emptyMarked, 1, 1, true));
		Assert.Equal(1, e.suppositionNumber);
		// The last argument forces the mark onto the full cell.
		Assert.Equal(S.emptyMarked, e.updateCurrentFieldState(S.emptyMarked, 1, 0, false, true));

		// confirm commits every supposition, clear empties them
		e.updateCurrentFieldState(0, 0, true);
		e.updateCurrentFieldState(0, 0, true);
		Assert.Equal(2, e.suppositionNumber);
		e.confirmSuppositions();
		Assert.Equal(S.fullMarked, e.getCellState(0, 0));
		Assert.Equal(S.emptyMarked, e.getCellState(1, 1));
		// Row 0 reads "Ab"; at (1,1) only the letter is checked, not its case.
		Assert.Equal("Ab", new string(e.getCurrentFieldState()[0]));
		Assert.Equal('B', char.ToUpper(e.getCurrentFieldState()[1][1]));
		Assert.Equal(0, e.suppositionNumber);
		e.updateCurrentFieldState(0, 1, true);
		e.updateCurrentFieldState(0, 0, true);
		// Both cells held committed marks that the supposition taps lifted; clearing leaves them
		// empty rather than restoring those marks, while the untouched (1,1) keeps its
		// emptyMarked.
		e.clearSuppositions();
		Assert.Equal(S.empty, e.getCellState(0, 1));
		Assert.Equal(S.empty, e.getCellState(0, 0));
		Assert.Equal(S.emptyMarked, e.getCellState(1, 1));
		Assert.Equal(0, e.suppositionNumber);

		// a restart empties the board and its suppositions
		e.updateCurrentFieldState(0, 0, true);
		e.restartGame();
		Assert.Equal(S.empty, e.getCellState(0, 0));
		Assert.Equal(0, e.suppositionNumber);
	}

	[Fact]
	public void boardRulesWinCheckAnswersTheTime()
	{
		frames(1);
		GameEngine e = new GameEngine(board());
		frames(60);
		// checkWin gives 0 while unsolved and otherwise the seconds played: 1 after 60 frames
		// here, 2 after 120.
		Assert.Equal(0, e.checkWin());
		e.updateCurrentFieldState(S.fullMarked, 0, 0, false);
		Assert.Equal(0, e.checkWin());
		e.updateCurrentFieldState(S.fullMarked, 1, 1, false);
		e.updateCurrentFieldState(S.emptyMarked, 0, 1, false);
		// The empty cell (1,0) may stay unmarked; only the trees must be full and no tree may sit
		// where there is none.
		Assert.Equal(1, e.checkWin());

		// a tree where there is none
		e.updateCurrentFieldState(S.fullMarked, 1, 0, false);
		Assert.Equal(0, e.checkWin());
		e.updateCurrentFieldState(S.empty, 1, 0, false, true);
		Assert.Equal(1, e.checkWin());

		// any supposition left, even a right one
		e.updateCurrentFieldState(1, 0, true);
		Assert.Equal(0, e.checkWin());
		e.clearSuppositions();
		// (0,0) is fullMarked, so this tap makes it supposeFullMarked, the right answer, which
		// still counts as unsolved until confirmed.
		e.updateCurrentFieldState(0, 0, true);
		Assert.Equal(0, e.checkWin());
		e.confirmSuppositions();
		frames(60);
		Assert.Equal(2, e.checkWin());
	}

	[Fact]
	public void boardRulesSaveRoundTrip()
	{
		frames(1);
		Level l = board();
		GameEngine e = new GameEngine(l);
		e.updateCurrentFieldState(S.fullMarked, 0, 0, false);
		e.updateCurrentFieldState(S.emptyMarked, 0, 1, false);
		e.updateCurrentFieldState(1, 0, true);
		e.updateCurrentFieldState(S.fullMarked, 1, 1, true);
		frames(120);
		// The saved form of these four marks after 120 frames, two of them suppositions.
		Assert.Equal("A_b_1_2_2", e.serializeCurrentFieldState());
		e.saveState();
		frames(60);

		// A new engine on the same Level reads back what saveState stored, including the 2
		// seconds, although 60 more frames passed after saving.
		GameEngine back = new GameEngine(l);
		Assert.Equal(new[] { S.fullMarked, S.emptyMarked, S.supposeEmptyMarked, S.supposeFullMarked },
			new[] { back.getCellState(0, 0), back.getCellState(0, 1), back.getCellState(1, 0), back.getCellState(1, 1) });
		Assert.Equal(2, back.suppositionNumber);
		Assert.Equal(2, GameEngine.getCurrentTime());
		// A string of the wrong shape is refused and leaves the restored cells as they were.
		Assert.False(back.deserializeCurrentFieldState("0_0_0_0_0_0_0_0_0_7"));
		Assert.Equal(S.fullMarked, back.getCellState(0, 0));

		back.deleteSave();
		GameEngine blank = new GameEngine(l);
		Assert.Equal(S.empty, blank.getCellState(0, 0));
		Assert.Equal(0, GameEngine.getCurrentTime());
	}

	[Fact]
	public void boardRulesNextUnsolvedLevelSearch()
	{
		LevelsManager.instance.loadLevels();
		Func<Level, Level> next = LevelInterationManagerScript.getNextUnsolvedLevel;
		level(Level.Categories.Easiest, 1).won = true;
		Assert.Same(level(Level.Categories.Easiest, 2), next(level(Level.Categories.Easiest, 1)));
		// Easiest 3 is in a pack for sale
		level(Level.Categories.Easiest, 2).won = true;
		Assert.Same(level(Level.Categories.Easy, 1), next(level(Level.Categories.Easiest, 2)));
		// after the last category comes the first, before the start category's earlier levels
		level(Level.Categories.Hardest, 2).won = true;
		Assert.Same(level(Level.Categories.Easy, 1), next(level(Level.Categories.Hardest, 2)));
		winAll(true);
		level(Level.Categories.Hard, 1).won = false;
		// With only Hard 1 unsolved, the search from Hard 2 wraps round every category back to it;
		// with none unsolved it returns null.
		Assert.Same(level(Level.Categories.Hard, 1), next(level(Level.Categories.Hard, 2)));
		level(Level.Categories.Hard, 1).won = true;
		Assert.Null(next(level(Level.Categories.Hard, 2)));
	}

	[Fact]
	public void boardRulesNextLevelWithEveryPackOwned()
	{
		// Owning every pack makes Easiest 3 the next level after Easiest 2.
		GoogleIAB.markOwned(PurchaseManager.ProductName.all.ToString());
		List<Hashtable> loads = listen(NotificationCenter.sceneLoad);
		List<Hashtable> ended = listen("categoryEndedPopup" + PopupScript.RECALL);
		List<Hashtable> supreme = listen("supremeVictoryPopup" + PopupScript.RECALL);
		Level third = play(Level.Categories.Easiest, 3);
		level(Level.Categories.Easiest, 2).won = true;
		Assert.Same(third, LevelInterationManagerScript.getNextUnsolvedLevel(level(Level.Categories.Easiest, 2)));

		winAll(true);
		level(Level.Categories.Easy, 1).won = false;
		// nextLevel loads the one unsolved level; once all are won it recalls the supreme victory
		// popup, never the category-ended one.
		send(NotificationCenter.nextLevel);
		Assert.Same(level(Level.Categories.Easy, 1), loads.Last()["level"]);
		level(Level.Categories.Easy, 1).won = true;
		send(NotificationCenter.nextLevel);
		Assert.Single(supreme);
		Assert.Empty(ended);
	}

	[Fact]
	public void boardRulesRatePromptThreshold()
	{
		List<Hashtable> asked = listen(NotificationCenter.callRatePopup);
		Level l = play(Level.Categories.Easiest, 1);
		// The prompt comes when played reaches counter times ratePopupLevels (10 unless set),
		// never for counter 0 or -1: counter 2 needs 20 played, or 10 once ratePopupLevels is 5,
		// while counter 3 with 14 played falls short of 15.
		Func<int, int, bool> shown = (counter, played) =>
		{
			EncryptedPlayerPrefs.SetInt(LevelInterationManagerScript.rateCounter, counter);
			EncryptedPlayerPrefs.SetInt(LevelInterationManagerScript.totalLevelCount, played);
			int before = asked.Count;
			// Each check resends sceneLoaded for the same level and counts a callRatePopup heard
			// during it.
			send(NotificationCenter.sceneLoaded, new Hashtable { { "level", l } });
			return asked.Count > before;
		};
		Assert.False(shown(1, 9));
		Assert.True(shown(1, 10));
		Assert.False(shown(2, 19));
		Assert.True(shown(2, 20));
		Assert.False(shown(0, 100));
		Assert.False(shown(-1, 100));
		MainScript.ratePopupLevels = 5;
		Assert.True(shown(2, 10));
		Assert.False(shown(3, 14));
	}
}
