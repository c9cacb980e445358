/*
 * Builds the tutorial scene and plays it through. The slides, the rule demo field and a 5 x 5
 * board are made in code, with one tile prefab shared by both fields. The board is tapped by
 * screen position, and a table of taps solves it one step at a time. The test goes from the
 * first-run Play button through the slides and the board, counts each completion, and returns to
 * the picker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class TutorialTests : PickerScene
{
	TutorialManager manager;
	RuleField rules;
	TutorialField board;

	/// The tutorial scene: slides with texts, next and previous buttons, the rule demo and the board.
	void tutorialScene()
	{
		GameObject tile = quad("Tile", prefabs, 1, 1, default(Vector3), 0.5f);
		TutorialTile t = tile.AddComponent<TutorialTile>();
		tile.AddComponent<MeshAlpha>();
		t.tileEffect = tile.AddComponent<ParticleSystem>();
		t.tileImage = quad("Image", tile.transform, 1, 1);
		t.overlayImage = quad("Overlay", tile.transform, 1, 1);
		t.tileImage.AddComponent<MeshAlpha>();
		t.overlayImage.AddComponent<MeshAlpha>();
		GameObject borders = part("Borders", prefabs);
		borders.AddComponent<MeshFilter>();
		borders.AddComponent<MeshRenderer>();
		borders.AddComponent<LevelBordersScript>();

		GameObject demo = part("RuleField");
		demo.transform.position = new Vector3(0, 1000, 1);
		rules = demo.AddComponent<RuleField>();
		rules.tilePrefab = tile;
		rules.bordersPrefab = borders;
		// Every list in RuleAnimations is given an empty list, so the demo has no animations to
		// play.
		foreach (var f in typeof(RuleField.RuleAnimations).GetFields())
			f.SetValue(rules.ruleAnimations, new List<TileAnimator.TileGroup>());
		TileAnimator animator = demo.AddComponent<TileAnimator>();
		animator.animatingField = rules;
		animator.tileGroups = new List<TileAnimator.TileGroup>();
		CustomAnimator custom = demo.AddComponent<CustomAnimator>();
		custom.animable = animator;
		// As the scene holds it: deserialized, its constructor not run, its points set.
		custom.bezierSpline = (BezierSpline)RuntimeHelpers.GetUninitializedObject(typeof(BezierSpline));
		typeof(BezierSpline).GetField("_points", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(custom.bezierSpline, new List<BezierSpline.Point> { new BezierSpline.Point(0, 0, 0), new BezierSpline.Point(1, 1, 0) });
		on(demo);

		GameObject field = part("TutorialField");
		field.transform.position = new Vector3(0, 0, 1);
		board = field.AddComponent<TutorialField>();
		board.tilePrefab = tile;
		board.bordersPrefab = borders;
		// Fourteen hint texts, one for each board step, matching the fourteen entries of the steps
		// table.
		board.stepStrings = Enumerable.Range(0, 14).Select(i => part("Hint" + i, field.transform).AddComponent<TextMesh>()).ToArray();
		on(field);

		GameObject slides = part("Tutorial");
		manager = slides.AddComponent<TutorialManager>();
		manager.steps = Enumerable.Range(0, 11).Select(i => part("Step" + i, slides.transform)).ToArray();
		manager.texts = Enumerable.Range(0, 11).Select(i => part("Text" + i, slides.transform)).ToArray();
		manager.popup = part("Popup", slides.transform);
		manager.nextButton = button(TutorialManager.NEXT_BUTTON_NOTIFICATION, new Vector3(350, -200), slides.transform).gameObject;
		manager.previousButton = button(TutorialManager.PREVIOUS_BUTTON_NOTIFICATION, new Vector3(-350, -200), slides.transform).gameObject;
		manager.ruleField = rules;
		manager.tutorialField = board;
		manager.backScene = ScenePrepare.LevelName.scTitle;
		// The confirm button is the only child made under slide 10, which lets the test find it as
		// child 0.
		button(TutorialManager.CONFIRM_WIN, new Vector3(0, 200), manager.steps[10].transform);
		on(slides);
	}

	int slide()
	{
		// Returns -1 when no slide is active; hint() works the same way over the hint texts.
		return Array.FindIndex(manager.steps, s => s.activeSelf);
	}

	int hint()
	{
		return Array.FindIndex(board.stepStrings, s => s.gameObject.activeSelf);
	}

	/// Taps the board's cell (row, column) n times; the board is 380 units wide, 5 x 5, centred.
	void tap(int row, int col, int n = 1)
	{
		// Each cell is 380 / 5 = 76 units wide. Cell (3, 1) has its centre at x = -190 + 76 × 1.5
		// = -76 and y = 190 - 76 × 3.5 = -76.
		for (int i = 0; i < n; i++)
			touch(new Vector3(-190 + 76 * (col + 0.5f), 190 - 76 * (row + 0.5f)));
	}

	/// The taps that solve the board from a fresh start, step by step: row, column, how many times.
	static readonly int[][][] steps = {
		new[] { new[] { 3, 1, 2 } },
		new[] { new[] { 2, 0, 1 }, new[] { 2, 1, 1 }, new[] { 2, 2, 1 }, new[] { 3, 0, 1 }, new[] { 3, 2, 1 }, new[] { 4, 0, 1 }, new[] { 4, 1, 1 }, new[] { 4, 2, 1 } },
		new[] { new[] { 3, 3, 1 }, new[] { 3, 4, 1 } },
		new[] { new[] { 0, 1, 1 }, new[] { 1, 1, 1 } },
		new[] { new[] { 1, 0, 2 } },
		new[] { new[] { 0, 0, 1 } },
		new[] { new[] { 1, 2, 1 }, new[] { 1, 3, 1 }, new[] { 1, 4, 1 } },
		new[] { new[] { 0, 2, 2 } },
		new[] { new[] { 0, 3, 1 } },
		new[] { new[] { 0, 4, 1 } },
		new[] { new[] { 2, 4, 2 } },
		new[] { new[] { 2, 3, 1 } },
		new[] { new[] { 4, 4, 1 } },
		new[] { new[] { 4, 3, 2 } },
	};

	/// <summary>
	/// Runs steps from up to but not including to; each entry's taps move the hint from s to s + 1.
	/// </summary>
	void solve(int from, int to)
	{
		for (int s = from; s < to; s++)
			foreach (int[] t in steps[s])
				tap(t[0], t[1], t[2]);
	}

	[Fact]
	public void tutorialFromFirstRunThroughSlidesAndBoardToThePicker()
	{
		BarGoBackScript play = null;
		start(() => {
			play = quad("Play", null, 100, 60).AddComponent<BarGoBackScript>();
			play.destinationScene = ScenePrepare.LevelName.scLevelSelect;
			play.gameObject.AddComponent<TutorialOnFirstRun>();
			on(play.gameObject);
		});
		scene("scTutorial", tutorialScene);
		// Clicking Play opens the tutorial on a first run and records tutorial_seen.
		open("scTutorial", () => click(play));
		Assert.True(EncryptedPlayerPrefs.HasKey("tutorial_seen"));

		// A first run opens on slide 1, and Escape goes back to slide 0, where previous is hidden.
		Assert.Equal(1, slide());
		Assert.True(manager.texts[1].activeSelf);
		click(manager.nextButton.GetComponent<ButtonScript>());
		Assert.Equal(2, slide());
		Assert.Contains("Design:Tutorial:FindTreasure:StepButton", GA.events);
		click(manager.previousButton.GetComponent<ButtonScript>());
		Assert.Equal(1, slide());
		press(KeyCode.Escape);
		Assert.Equal(0, slide());
		Assert.False(manager.previousButton.activeSelf);
		send("tutorialButtonLetsgo");
		for (int i = 0; i < 3; i++)
			send(TutorialManager.NEXT_BUTTON_NOTIFICATION);
		Assert.Equal(4, slide());
		Assert.Same(manager.steps[4].transform, rules.transform.parent);
		// trees[r] is the column of the one marked cell in row r; every other cell of the demo is
		// empty.
		int[] trees = { 1, 4, 2, 0, 3 };
		for (int r = 0; r < 5; r++)
			for (int c = 0; c < 5; c++)
				Assert.Equal(c == trees[r] ? GameEngine.CellState.fullMarked : GameEngine.CellState.empty, rules[r, c].cellState);

		// Step 0 asks for a tree at (3, 1): a mark elsewhere, or an empty mark there, does not advance.
		Assert.Equal(0, hint());
		Assert.True(((TutorialTile)board[3, 1]).isEmphatised);
		// The tap on (4, 3) does not advance the step.
		tap(4, 3);
		tap(3, 1);
		Assert.Equal(0, hint());
		tap(3, 1);
		Assert.Equal(1, hint());
		solve(1, 2);
		Assert.Equal(2, hint());
		solve(2, 13);
		Assert.Equal(13, hint());
		Assert.Equal(-1, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tutorialCompleteCount));
		// One tap is enough here: step 13 lists two taps on (4, 3), and the stray tap at the start
		// already counted as one.
		tap(4, 3);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tutorialCompleteCount));
		Assert.Equal(10, slide());
		Assert.False(manager.nextButton.activeSelf);
		Assert.False(manager.previousButton.activeSelf);

		// No builder for the picker; the test only checks that the confirm button loads it.
		scene("scLevelSelect", null);
		open("scLevelSelect", () => click(manager.steps[10].transform.GetChild(0).GetComponent<ButtonScript>()));

		// a second completion is counted too
		open("scTutorial");
		// The tutorial reopens on a fresh board; the whole table solves it, and the count rises to
		// 2.
		solve(0, 14);
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.tutorialCompleteCount));
	}
}
