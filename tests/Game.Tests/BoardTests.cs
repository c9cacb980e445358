/*
 * Builds the title, picker and game scenes by code and plays levels through them as a player
 * would. BoardScene registers builders with EngineHost, so each load of scTitle, scLevelSelect or
 * scGame rebuilds its objects and refills the fields tests read; play boots once if no scene is
 * loaded, then goes through the picker's single icon, bound to pick. Input is simulated by touches
 * at renderer centres and held mouse or finger positions, and time by frames, with waits on a new
 * GameEngine.instance and touch being enabled. BoardTests then check marking, wins and records,
 * saves, the paused timer, the next-level flow, the rate prompt and the two-tree announcement
 * against the engine, the tiles and EncryptedPlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// The scenes a level is played in, as the tests build them: the title and the picker (camera, curtain,
/// one level icon) and the game scene (grid, timer, level name, supposition buttons, popups).
public abstract class BoardScene : GameTest
{
	/// <summary>
	/// Far from the grid and buttons, for labels and popups that tests only read, show or hide.
	/// </summary>
	protected static readonly Vector3 far = new Vector3(0, 1000);
	/// <summary>
	/// Filled by the scene builders each time a scene is built, so they point at the latest scene's
	/// objects.
	/// </summary>
	protected LevelGridScript grid;
	protected TextMesh levelName, timer;
	protected GameObject icon, confirm, clear, mode, next, rules, one, two;
	protected GameObject[] done;
	/// <summary>
	/// Two distinct materials, so tests can tell by identity which one TreeNumberIcon put on the
	/// rules button.
	/// </summary>
	protected Material oneTree = new Material((Material)null), twoTrees = new Material((Material)null);
	/// <summary>
	/// Given to the picker's icon when scLevelSelect is built; play sets it before loading the
	/// picker.
	/// </summary>
	protected Level pick;

	protected BoardScene()
	{
		// Each builder runs when EngineHost loads the scene of that name; the picker is the plain
		// scene plus one icon at (300,0).
		EngineHost.SetSceneBuilder("scTitle", scene);
		EngineHost.SetSceneBuilder("scLevelSelect", () =>
		{
			scene();
			icon = make("Icon", new Vector3(300, 0), 40, o => o.GetComponent<IconScript>().level = pick, typeof(IconScript));
		});
		EngineHost.SetSceneBuilder("scGame", game);
	}

	static void scene()
	{
		EngineHost.CreateMainCamera();
		new GameObject("Curtain", typeof(CurtainScript));
	}

	void game()
	{
		scene();
		// Tile and borders templates go under this inactive holder, so they stay inactive in the
		// hierarchy and serve only as prefabs for the grid.
		GameObject hold = new GameObject("Prefabs");
		hold.SetActive(false);
		GameObject tile = make("Tile", Vector3.zero, 1, o =>
		{
			o.transform.parent = hold.transform;
			o.GetComponent<LevelTileScript>().tileEffect = o.GetComponent<ParticleSystem>();
		}, typeof(ParticleSystem), typeof(LevelTileScript));
		GameObject borders = make("Borders", Vector3.zero, 1, o => o.transform.parent = hold.transform, typeof(LevelBordersScript));
		grid = make("Grid", Vector3.forward, 1, o =>
		{
			LevelGridScript g = o.GetComponent<LevelGridScript>();
			g.tilePrefab = tile;
			g.bordersPrefab = borders;
			g.padding = 4;
		}, typeof(LevelGridScript), typeof(LevelInterationManagerScript)).GetComponent<LevelGridScript>();
		timer = make("Timer", far, 1, null, typeof(TextMesh), typeof(TimerLabel)).GetComponent<TextMesh>();
		levelName = make("LevelName", far, 1, null, typeof(LevelNameScript)).GetComponent<TextMesh>();
		confirm = suppButton(NotificationCenter.confirmSuppositions, -100);
		clear = suppButton(NotificationCenter.clearSuppositions, -160);
		mode = make("SuppositionMode", new Vector3(300, 200), 40, o => o.GetComponent<ToggleButtonScript>().eventName = "suppositionMode", typeof(ToggleButtonScript));
		rules = make("Rules", new Vector3(300, 90), 40, o =>
		{
			TreeNumberIcon t = o.GetComponent<TreeNumberIcon>();
			t.buttonScript = o.GetComponent<ButtonScript>();
			t.buttonScript.eventName = "rulesPopupRecall";
			t.oneTreeMat = oneTree;
			t.twoTreesMat = twoTrees;
		}, typeof(ButtonScript), typeof(TreeNumberIcon));
		one = make("OneTree", far, 1, null);
		two = make("TwoTrees", far, 1, null);
		// Only the one-tree group starts shown; the rules popup switches the groups by the game's
		// tree number.
		two.SetActive(false);
		popup("rulesPopup", o =>
		{
			o.GetComponent<RulesPopup>().oneTreeGroup = one;
			o.GetComponent<RulesPopup>().twoTreesGroup = two;
		}, typeof(RulesPopup), typeof(RulesAnalytics));
		GameObject box = make("Box", far, 1, null, typeof(FlexContainer));
		// The five labels go under one FlexContainer and are given to the popup in order: level
		// name, time, congratulations, time text and record badge.
		done = new GameObject[5];
		for (int i = 0; i < 5; i++)
			done[i] = make("Line" + i, far, 1, o => o.transform.parent = box.transform, typeof(TextMesh));
		popup("levelCompletePopup", o =>
		{
			LevelCompletePopupContentManager m = o.GetComponent<LevelCompletePopupContentManager>();
			m.levelNumber = done[0];
			m.completionTime = done[1];
			m.congratulations = done[2];
			m.timeText = done[3];
			m.timeRecord = done[4];
		}, typeof(LevelCompletePopupContentManager));
		next = make("NextLevel", new Vector3(300, 150), 40, o =>
		{
			o.GetComponent<ButtonScript>().eventName = NotificationCenter.nextLevel;
			o.GetComponent<ButtonScript>().popupButton = true;
		}, typeof(ButtonScript));
		popup("ratePopup", o =>
		{
			RateManager r = o.GetComponent<RateManager>();
			r.nowEvent = "rateNow";
			r.laterEvent = "rateLater";
			r.neverEvent = "rateNever";
		}, typeof(RateManager));
		// Popups the tests only recall or dismiss by name need no content.
		foreach (string name in new[] { "levelPausedPopup", "categoryEndedPopup", "supremeVictoryPopup", "doubleLevelPopup" })
			popup(name, null);
	}

	/// An object as the editor gives it: a unit quad (pivot at its lower left corner) scaled to size,
	/// its components' fields set before they wake.
	protected static GameObject make(string name, Vector3 at, float size, Action<GameObject> set, params Type[] types)
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		// Vertices (0,0) and (1,1) give one unit of bounds from the pivot, so
		// renderer.bounds.center is the object's middle, where press and tap touch.
		o.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1, 1) } };
		o.AddComponent<MeshRenderer>();
		foreach (Type t in types)
			o.AddComponent(t);
		o.transform.position = at;
		o.transform.localScale = Vector3.one * size;
		if (set != null)
			set(o);
		o.SetActive(true);
		return o;
	}

	static GameObject popup(string name, Action<GameObject> set, params Type[] types)
	{
		return make(name, far, 1, o =>
		{
			// Each popup's name is what tests join with PopupScript.RECALL or DISMISS to show or
			// hide it.
			o.GetComponent<PopupScript>().popupName = name;
			if (set != null)
				set(o);
		}, new[] { typeof(PopupScript) }.Concat(types).ToArray());
	}

	/// The confirm and clear buttons, off screen until "suppButtons" shows them.
	static GameObject suppButton(string eventName, float y)
	{
		return make(eventName, new Vector3(600, y), 40, o =>
		{
			o.GetComponent<ButtonScript>().eventName = eventName;
			ToggleShown t = o.GetComponent<ToggleShown>();
			t.toggleName = "suppButtons";
			// ToggleShown moves the button between x 600 and x 300 at the same height; tests check
			// these exact positions.
			t.shownPosition = new Vector3(300, y);
			t.hiddenPosition = new Vector3(600, y);
		}, typeof(ButtonScript), typeof(ToggleShown));
	}

	/// The boot scene, then the title once the update check is done.
	protected void start()
	{
		serve(21, false);
		boot();
		until(() => EngineHost.loadedScene == "scTitle" && TouchableBehaviour.touchEnabled);
	}

	/// Goes to the picker and presses the level's icon; returns once the game has started and takes touches.
	protected Level play(Level.Categories category, int number)
	{
		// Boots only once per test, on the first play.
		if (EngineHost.loadedScene == null)
			start();
		pick = LevelsManager.instance.getLevel(number, category);
		load("scLevelSelect");
		// A changed GameEngine.instance marks the new game, because the previous one stays current
		// until the new scene starts it.
		GameEngine before = GameEngine.instance;
		press(icon);
		until(() => GameEngine.instance != before && TouchableBehaviour.touchEnabled);
		return pick;
	}

	protected static void load(string scene)
	{
		send(NotificationCenter.sceneLoad, new Hashtable { { "scene", scene } });
		// Returns only when the named scene is loaded and touches are taken again.
		until(() => EngineHost.loadedScene == scene && TouchableBehaviour.touchEnabled);
	}

	/// Sends the notification and waits until a new game has started and takes touches.
	protected static void restartBy(string name, Hashtable data = null)
	{
		GameEngine before = GameEngine.instance;
		send(name, data);
		until(() => GameEngine.instance != before && TouchableBehaviour.touchEnabled);
	}

	protected static void press(GameObject o)
	{
		touch(o.renderer.bounds.center);
	}

	/// <summary>
	/// hold is the number of frames the touch lasts: 1 is a plain tap, and the tests use 40 for a
	/// long press that makes a supposition.
	/// </summary>
	protected void tap(int row, int col, int hold = 1)
	{
		touch(grid[row, col].renderer.bounds.center, hold);
	}

	protected GameEngine.CellState cell(int row, int col)
	{
		// Every read also asserts that the tile shows the engine's state for that cell.
		Assert.Equal(GameEngine.instance.getCellState(row, col), grid[row, col].cellState);
		return grid[row, col].cellState;
	}

	/// Marks every tree of the solution (two taps each) after a second of play.
	protected void solve(Level level)
	{
		frames(60);
		for (int i = 0; i < level.size; i++)
			for (int j = 0; j < level.size; j++)
				if (char.IsUpper(level.field[i][j]))
				{
					// Two taps take an empty cell to fullMarked; all other cells stay empty, which
					// checkWin accepts.
					tap(i, j);
					tap(i, j);
				}
	}
}

public class BoardTests : BoardScene
{
	[Fact]
	public void boardChoosingALevelStartsItsGame()
	{
		List<Hashtable> started = listen("GaLevelStarted");
		Level level = play(Level.Categories.Easy, 2);

		Assert.Equal("scGame", EngineHost.loadedScene);
		Assert.Same(level, GameEngine.instance.getLevel());
		// Easy 2 is 6x6 here: 36 tiles, with row 0 drawn above row 5.
		Assert.Equal(36, grid.Cast<LevelTileScript>().Count());
		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 6; j++)
			{
				Assert.Equal(i, grid[i, j].row);
				Assert.Equal(j, grid[i, j].column);
				Assert.Equal(GameEngine.CellState.empty, cell(i, j));
			}
		Assert.True(grid[0, 0].transform.position.y > grid[5, 0].transform.position.y);
		Transform borders = grid.transform.Cast<Transform>().Single(t => t.name == "GridBorders");
		Assert.NotEmpty(borders.GetComponent<MeshFilter>().sharedMesh.vertices);
		Assert.Equal("Easy 2", levelName.text);
		// The number is converted, so its stored type is left open; the category must equal the
		// boxed int 2.
		Assert.Equal(2, Convert.ToInt32(Assert.Single(started)["number"]));
		Assert.Equal(2, started[0]["category"]);
	}

	[Fact]
	public void boardMarkingCellsByTouch()
	{
		play(Level.Categories.Easiest, 1);

		tap(0, 1);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(0, 1));
		tap(0, 1);
		Assert.Equal(GameEngine.CellState.fullMarked, cell(0, 1));
		tap(0, 1);
		Assert.Equal(GameEngine.CellState.empty, cell(0, 1));

		// a swipe marks empty every empty tile it passes over
		tap(2, 1);
		tap(2, 1);
		Vector3 a = grid[2, 0].renderer.bounds.center, c = grid[2, 2].renderer.bounds.center;
		foreach (Vector3 p in new[] { a, a + new Vector3(30, 0), grid[2, 1].renderer.bounds.center, c })
		{
			// Each point is held under the mouse for one frame; the release comes at the last
			// tile.
			EngineHost.SetMouse(Camera.main.WorldToScreenPoint(p), true);
			frames(1);
		}
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(c), false);
		frames(1);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(2, 0));
		// (2,1) was already fullMarked and keeps that; the swipe marks only the two empty tiles.
		Assert.Equal(GameEngine.CellState.fullMarked, cell(2, 1));
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(2, 2));

		// a long press makes a supposition and brings the supposition buttons in
		tap(3, 3, 40);
		Assert.Equal(GameEngine.CellState.supposeEmptyMarked, cell(3, 3));
		// ToggleShown takes frames to move; after 40 the buttons are at their shown positions.
		frames(40);
		Assert.Equal(new Vector3(300, -100), confirm.transform.position);
		Assert.Equal(new Vector3(300, -160), clear.transform.position);

		// the supposition switch makes plain taps suppositions
		press(mode);
		tap(3, 4);
		tap(3, 4);
		Assert.Equal(GameEngine.CellState.supposeFullMarked, cell(3, 4));
		Assert.Equal(2, GameEngine.instance.suppositionNumber);
		press(confirm);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(3, 3));
		Assert.Equal(GameEngine.CellState.fullMarked, cell(3, 4));
		frames(40);
		Assert.Equal(new Vector3(600, -100), confirm.transform.position);

		// The switch is still on, so one tap makes a supposition.
		tap(4, 4);
		Assert.Equal(GameEngine.CellState.supposeEmptyMarked, cell(4, 4));
		frames(40);
		press(clear);
		Assert.Equal(GameEngine.CellState.empty, cell(4, 4));
		Assert.Equal(0, GameEngine.instance.suppositionNumber);
		frames(40);
		Assert.Equal(new Vector3(600, -160), clear.transform.position);

		// Counts per mark made: emptyMarked from the first taps on (0,1) and (2,1) and the swipe's
		// two tiles is 4; fullMarked from the second taps is 2; supposeEmptyMarked at (3,3), (3,4)
		// and (4,4) is 3; supposeFullMarked at (3,4) is 1. Confirming adds none.
		Assert.Equal(4, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tileEmptyMarkedCount));
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tileFullMarkedCount));
		Assert.Equal(3, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tileSuppEmptyMarkedCount));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tileSuppFullMarkedCount));
	}

	[Fact]
	public void boardMarkingByFingerAndPinchingOnAPhone()
	{
		play(Level.Categories.Easiest, 1);
		// On a handheld device input comes from touches, as set by SetTouches, and the pinch is
		// tracked by MultiTouchCenter.
		EngineHost.deviceType = DeviceType.Handheld;
		new GameObject("Pinch", typeof(MultiTouchCenter));

		// one finger down, then up, marks the tile; the mouse is not read
		Vector2 at = Camera.main.WorldToScreenPoint(grid[0, 1].renderer.bounds.center);
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			EngineHost.SetTouches(new Touch { position = at, phase = phase });
			frames(1);
		}
		frames(1);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(0, 1));
		tap(0, 1);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(0, 1));

		// a second finger moving away from the first pinches out
		Vector2 first = new Vector2(100, 100);
		EngineHost.SetTouches(new Touch { position = first, phase = TouchPhase.Stationary }, new Touch { fingerId = 1, position = new Vector2(200, 100), phase = TouchPhase.Began });
		frames(1);
		EngineHost.SetTouches(new Touch { position = first, phase = TouchPhase.Stationary }, new Touch { fingerId = 1, position = new Vector2(250, 100), phase = TouchPhase.Moved });
		frames(1);
		// The fingers move from 100 apart to 150 apart as finger 1 goes from x 200 to 250, and the
		// expected delta is 50 with gradient (50,0).
		Assert.Equal(new Vector2(50, 0), MultiTouchCenter.touchGradient);
		Assert.Equal(50, MultiTouchCenter.touchDelta);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(0, 1));
	}

	[Fact]
	public void boardWinningKeepsTheRecord()
	{
		List<Hashtable> won = listen(NotificationCenter.winGame);
		Level level = play(Level.Categories.Easiest, 1);
		solve(level);

		int time = (int)Assert.Single(won)["time"];
		// solve waits 60 frames before its taps, so the win takes 1 to 3 seconds.
		Assert.InRange(time, 1, 3);
		Assert.True(level.won);
		Assert.Equal(time, level.completionTime);
		// The record is kept under "rec_" plus the level hash, and the game's "sav_" save is gone
		// after the win.
		Assert.Equal(time, EncryptedPlayerPrefs.GetInt("rec_" + level.hash));
		Assert.Equal("Easiest 1", done[0].GetComponent<TextMesh>().text);
		Assert.Equal(Utils.timeFormat(time), done[1].GetComponent<TextMesh>().text);
		Assert.True(done[4].activeSelf);
		// the popup recalled for a time that is no record hides the badge
		send("levelCompletePopup" + PopupScript.RECALL, new Hashtable { { "level", level }, { "time", time + 5 }, { "record", false } });
		Assert.False(done[4].activeSelf);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(LevelInterationManagerScript.totalLevelCount));
		Assert.False(EncryptedPlayerPrefs.HasKey("sav_" + level.hash));

		// a slower win keeps the record
		restartBy(NotificationCenter.reloadLevel);
		frames(180);
		solve(level);
		Assert.True((int)won[1]["time"] > time);
		Assert.Equal(false, won[1]["record"]);
		Assert.Equal(time, level.completionTime);
		Assert.False(done[4].activeSelf);
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt(LevelInterationManagerScript.totalLevelCount));
	}

	[Fact]
	public void boardSavedProgressComesBack()
	{
		Level level = play(Level.Categories.Easy, 1);
		frames(120);
		tap(0, 1);
		// A long press makes (1,2) a supposition, which is saved along with the plain mark.
		tap(1, 2, 40);
		int time = GameEngine.getCurrentTime();
		Assert.True(EncryptedPlayerPrefs.HasKey("sav_" + level.hash));

		load("scLevelSelect");
		// Coming back through the picker rebuilds the game from the "sav_" save: marks, the
		// supposition count and the clock within a second.
		play(Level.Categories.Easy, 1);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(0, 1));
		Assert.Equal(GameEngine.CellState.supposeEmptyMarked, cell(1, 2));
		Assert.Equal(GameEngine.CellState.empty, cell(1, 1));
		Assert.Equal(1, GameEngine.instance.suppositionNumber);
		Assert.InRange(GameEngine.getCurrentTime(), time, time + 1);
		frames(40);
		// A restored supposition brings the supposition buttons in, as one made by a tap does.
		Assert.Equal(new Vector3(300, -100), confirm.transform.position);

		// reloadLevel starts the level afresh and drops its save.
		restartBy(NotificationCenter.reloadLevel);
		Assert.Equal(GameEngine.CellState.empty, cell(0, 1));
		Assert.Equal(GameEngine.CellState.empty, cell(1, 2));
		Assert.Equal(0, GameEngine.instance.suppositionNumber);
		Assert.InRange(GameEngine.getCurrentTime(), 0, 1);
		Assert.False(EncryptedPlayerPrefs.HasKey("sav_" + level.hash));
	}

	[Fact]
	public void boardTimerRunsAndPopupsPauseIt()
	{
		play(Level.Categories.Normal, 1);
		// 150 frames is 2.5 seconds at 60 a second; the label may lag the clock by one second.
		frames(150);
		int time = GameEngine.getCurrentTime();
		Assert.InRange(time, 2, 4);
		Assert.Contains(timer.text, new[] { Utils.timeFormat(time - 1), Utils.timeFormat(time) });

		// While the paused popup is up the clock and label stand still and taps mark nothing.
		send("levelPausedPopup" + PopupScript.RECALL);
		string shown = timer.text;
		frames(120);
		Assert.Equal(time, GameEngine.getCurrentTime());
		Assert.Equal(shown, timer.text);
		tap(0, 0);
		Assert.Equal(GameEngine.CellState.empty, cell(0, 0));

		send("levelPausedPopup" + PopupScript.DISMISS);
		frames(120);
		// After dismissal, 120 frames add exactly 2 seconds.
		Assert.Equal(time + 2, GameEngine.getCurrentTime());
		Assert.Contains(timer.text, new[] { Utils.timeFormat(time + 1), Utils.timeFormat(time + 2) });
		tap(0, 0);
		Assert.Equal(GameEngine.CellState.emptyMarked, cell(0, 0));
	}

	[Fact]
	public void boardNextLevelFollowsTheUnsolvedOnes()
	{
		List<Hashtable> ended = listen("categoryEndedPopup" + PopupScript.RECALL);
		List<Hashtable> over = listen(LevelOver.categoryOverMustPurchase);
		Level first = play(Level.Categories.Easiest, 1);
		solve(first);
		GameEngine before = GameEngine.instance;
		// The next-level button loads Easiest 2 as a new game.
		press(next);
		until(() => GameEngine.instance != before && TouchableBehaviour.touchEnabled);
		Level second = GameEngine.instance.getLevel();
		Assert.Same(LevelsManager.instance.getLevel(2, Level.Categories.Easiest), second);
		Assert.Equal("Easiest 2", levelName.text);

		// the next free level is in another category and packs are for sale
		solve(second);
		press(next);
		// The game stays on Easiest 2 and categoryEndedPopup is recalled once, with no purchase
		// notice.
		frames(60);
		Assert.Single(ended);
		Assert.Empty(over);
		Assert.Same(second, GameEngine.instance.getLevel());

		// nothing left to play
		foreach (Level.Categories c in Enum.GetValues(typeof(Level.Categories)))
			foreach (Level l in LevelsManager.instance.getLevelsByCategory(c))
				l.won = true;
		// With every level won, nextLevel recalls categoryEndedPopup again and sends
		// categoryOverMustPurchase once.
		send(NotificationCenter.nextLevel);
		Assert.Equal(2, ended.Count);
		Assert.Single(over);
	}

	[Fact]
	public void boardRatePromptAfterEnoughLevels()
	{
		start();
		// With 10 levels played the prompt appears when the next game starts, and rateCounter
		// becomes 2.
		EncryptedPlayerPrefs.SetInt(LevelInterationManagerScript.totalLevelCount, 10);
		play(Level.Categories.Easiest, 2);
		Assert.Contains("Design:Rate:Show", GA.events);
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt(LevelInterationManagerScript.rateCounter));
		int time = GameEngine.getCurrentTime();
		// The prompt holds the clock for 90 frames.
		frames(90);
		Assert.Equal(time, GameEngine.getCurrentTime());

		// closing it without a choice counts as later and resumes the game
		EngineHost.PressKey(KeyCode.Escape);
		frames(90);
		Assert.Contains("Design:Rate:Later", GA.events);
		Assert.True(GameEngine.getCurrentTime() > time);

		// "never" sets rateCounter to 0; "now" opens the store page and sets it to -1; both turn
		// the prompt off, as BoardRulesTests shows.
		send(NotificationCenter.callRatePopup);
		send("rateNever");
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt(LevelInterationManagerScript.rateCounter));
		send(NotificationCenter.callRatePopup);
		send("rateLater");
		Assert.Equal(2, GA.events.Count(e => e == "Design:Rate:Later"));
		send(NotificationCenter.callRatePopup);
		send("rateNow");
		Assert.Equal("market://details?id=com.example.alberi2", EngineHost.lastURL);
		Assert.Equal(-1, EncryptedPlayerPrefs.GetInt(LevelInterationManagerScript.rateCounter));
		Assert.Contains("Design:Rate:Never", GA.events);
		Assert.Contains("Design:Rate:Now", GA.events);
	}

	[Fact]
	public void boardTwoTreeLevelsAreAnnounced()
	{
		List<Hashtable> announced = listen(NotificationCenter.callDoubleLevelPopup);
		play(Level.Categories.Easiest, 1);
		press(rules);
		Assert.Contains("Design:Rules:Single", GA.events);
		Assert.Same(oneTree, rules.renderer.sharedMaterial);

		Level hardest = LevelsManager.instance.getLevel(1, Level.Categories.Hardest);
		// sceneLoad with a level starts that level directly; Hardest 1 is a two-tree level here,
		// so the double-level popup is called and doubleLevelExecuted set to 1.
		restartBy(NotificationCenter.sceneLoad, new Hashtable { { "scene", "scGame" }, { "level", hardest } });
		Assert.Single(announced);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(LevelInterationManagerScript.doubleLevelExecuted));
		Assert.Same(twoTrees, rules.renderer.sharedMaterial);
		Assert.False(one.activeSelf);
		Assert.True(two.activeSelf);
		send("doubleLevelPopup" + PopupScript.DISMISS);
		frames(2);
		press(rules);
		Assert.Contains("Design:Rules:Double", GA.events);
		// a one-tree game after it shows the one-tree rules again
		send(NotificationCenter.gameStartedInfo, new Hashtable { { "treeNumber", (short)1 } });
		Assert.True(one.activeSelf);
		Assert.False(two.activeSelf);

		// Reloading the same two-tree level does not announce it again.
		restartBy(NotificationCenter.reloadLevel);
		Assert.Single(announced);
	}
}
