/*
 * Loads every shipped level through LevelsManager and checks it at two levels. First the
 * catalogue: gapless numbering per category, at least two free levels in each, some level in pack
 * 1, two trees for every Hardest level, one level per file and unique hashes. Then each grid: n×n
 * letters a–p, n connected zones each holding t trees, t trees in every row and column, and no two
 * trees touching. Finally, marking its own trees in a fresh GameEngine must win.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Every shipped level, as the program loads it, is a valid puzzle and is solved by its own trees.
public class LevelDataTests : GameTest
{
	[Fact]
	public void everyShippedLevelIsValidAndSolvedByItsTrees()
	{
		// Console output is captured while loading, so a parse failure that is only printed still
		// fails the test; the finally restores the real writer even if loadLevels throws.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Assert.True(LevelsManager.instance.loadLevels());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.DoesNotContain("Failed to parse", log.ToString());

		List<Level> all = new List<Level>();
		bool sold = false;
		foreach (Level.Categories category in Enum.GetValues(typeof(Level.Categories)))
		{
			var levels = LevelsManager.instance.getLevelsByCategory(category);
			Assert.NotNull(levels);
			// Numbers in a category must run 1..Count in the order returned, so three levels must
			// read 1, 2, 3 with no gap or duplicate.
			Assert.Equal(Enumerable.Range(1, levels.Count), levels.Select(l => (int)l.number));
			Assert.True(levels.Count(l => l.packageNumber == 0) >= 2, category + ": two free levels");
			sold |= levels.Any(l => l.packageNumber == 1);
			if (category == Level.Categories.Hardest)
				Assert.All(levels, l => Assert.Equal(2, l.trees));
			all.AddRange(levels);
		}
		Assert.True(sold, "a level in pack 1");

		// rows written one after another with nothing between them are all read
		TextAsset compact = new TextAsset();
		typeof(TextAsset).GetProperty("text").SetValue(compact, "<level number=\"1\" size=\"2\" trees=\"1\" packageCategory=\"2\" packageNumber=\"0\" hash=\"h\"><row number=\"0\">Ab</row><row number=\"1\">bB</row></level>");
		// Both rows must be read even though no whitespace separates one row element from the
		// next; each row becomes one char array.
		Assert.Equal(new[] { "Ab", "bB" }, new Level(compact).field.Select(row => new string(row)));
		// One loaded level per file in Resources/Levels, and the next line requires every hash to
		// differ.
		Assert.Equal(Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels")).Length, all.Count);
		Assert.Equal(all.Count, all.Select(l => l.hash).Distinct().Count());

		frames(1);
		foreach (Level level in all)
		{
			string id = level.packageCategory + " " + level.number;
			int n = level.size, t = level.trees;
			char[][] f = level.field;
			Assert.True(f.Length == n && f.All(row => row.Length == n), id + ": size");
			Assert.True(f.All(row => row.All(c => char.ToLower(c) >= 'a' && char.ToLower(c) <= 'p')), id + ": letters a-p");
			// Cells are walked row-major, so for n = 5, k = 7 is row 1, column 2. The lowercased
			// letter names the zone and an uppercase letter holds a tree.
			var cells = Enumerable.Range(0, n * n).Select(k => new { r = k / n, c = k % n, z = char.ToLower(f[k / n][k % n]), tree = char.IsUpper(f[k / n][k % n]) }).ToList();
			var zones = cells.GroupBy(x => x.z).ToList();
			Assert.True(zones.Count == n, id + ": size zones");
			foreach (var zone in zones)
			{
				Assert.True(zone.Count(x => x.tree) == t, id + ": trees in zone " + zone.Key);
				// one connected zone: a flood fill from one cell reaches them all
				var seen = new HashSet<int> { zone.First().r * n + zone.First().c };
				// Passes repeat until one adds nothing; a cell joins only when it sits one
				// orthogonal step from a seen cell, since the Manhattan distance must be exactly
				// 1.
				for (bool grew = true; grew; )
				{
					grew = false;
					foreach (var x in zone)
						if (!seen.Contains(x.r * n + x.c) && seen.Any(s => Math.Abs(s / n - x.r) + Math.Abs(s % n - x.c) == 1))
							grew = seen.Add(x.r * n + x.c);
				}
				Assert.True(seen.Count == zone.Count(), id + ": zone " + zone.Key + " connected");
			}
			var trees = cells.Where(x => x.tree).ToList();
			for (int k = 0; k < n; k++)
				Assert.True(trees.Count(x => x.r == k) == t && trees.Count(x => x.c == k) == t, id + ": trees in row/column " + k);
			// Two distinct trees at most one step apart on both axes fail, so diagonal neighbours
			// count as touching.
			Assert.False(trees.Any(a => trees.Any(b => a != b && Math.Abs(a.r - b.r) <= 1 && Math.Abs(a.c - b.c) <= 1)), id + ": trees touch");

			// solved by marking its own trees, the time counted from the start
			GameEngine engine = new GameEngine(level);
			frames(31);
			foreach (var x in trees)
			{
				// checkWin is checked before each mark, so no partial set of the trees, marked in
				// row-major order, may count as a win.
				Assert.Equal(0, engine.checkWin());
				engine.updateCurrentFieldState(GameEngine.CellState.fullMarked, x.r, x.c, false);
			}
			Assert.True(engine.checkWin() > 0, id + ": solved");
		}
	}
}
