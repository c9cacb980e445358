using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NorvaBex.Motion;
using UnityEngine;
using Xunit;

public class MotionTests : LayoutScene
{
	static Material colored()
	{
		Material m = new Material((Material)null);
		m.SetColor("_Color", new Color(1, 1, 1));
		return m;
	}

	[Fact]
	public void pushedStripSpringsBackWhileLayersFollowTilesLoopAndEdgesFade()
	{
		screen();
		GameObject strip = quad("Strip", 0, 0, 100, 100);
		MotionManager motion = strip.AddComponent<MotionManager>();
		motion.frictionEnabled = true;
		wake<ConstraintBox2>(strip, c => { c.constraintBounds = new Bounds(Vector3.zero, new Vector3(400, 400)); c.margin = new Vector3(60, 60, 60); });
		GameObject hills = new GameObject("Hills"), sky = new GameObject("Sky");
		wake<ParallaxElement>(hills, p => { set(p, "_parallaxMaster", strip); p.parallaxValue = 2; });
#pragma warning disable 618
		wake<Parallax>(strip, p => { p.parallaxElements.Add(sky); p.parallaxValues.Add(4); });
#pragma warning restore 618
		GameObject background = quad("Background", 0, 0, 1600, 480);
		background.AddComponent<BackgroundTiling>();
		GameObject edge = quad("Edge", 350, 0, 20, 20), low = quad("Low", 0, -220, 20, 20);
		edge.renderer.sharedMaterial = colored();
		low.renderer.sharedMaterial = colored();
		edge.AddComponent<ElementLateralFade>();
		low.AddComponent<ElementLateralFade>().fadeY = true;
		frames(1);

		// pushed right, the strip sinks at most the margin past the box's edge, then springs back to rest on it
		motion.velocity = new Vector3(1500, 0);
		float furthest = 0;
		for (int i = 0; i < 300; i++)
		{
			frames(1);
			furthest = Math.Max(furthest, box(strip).max.x);
		}
		Assert.InRange(furthest, 201, 260);
		near(200, box(strip).max.x);
		same(Vector3.zero, motion.velocity);
		// the layers follow at half and a quarter of its travel
		near(75, hills.transform.position.x);
		near(37.5f, sky.transform.position.x);

		// the background is cut in two halves of its texture, and the halves wrap round to keep the screen covered
		Transform[] parts = background.transform.Cast<Transform>().ToArray();
		Assert.Null(background.renderer);
		Assert.Equal(new[] { 0f, 0.5f }, parts.Select(p => p.renderer.material.mainTextureOffset.x));
		Assert.All(parts, p => Assert.Equal(new Vector2(0.5f, 1), p.renderer.material.mainTextureScale));
		foreach (float x in new[] { -500f, -900, -300, 500 })
		{
			background.transform.position = new Vector3(x, 0);
			frames(1);
			float[] xs = parts.Select(p => p.renderer.bounds.min.x).OrderBy(v => v).ToArray();
			Assert.True(xs[0] <= -400 && xs[0] + 1600 >= 400 && Math.Abs(xs[1] - xs[0] - 800) < 0.01f, "covered at " + x);
		}

		// alpha falls from 1 to 0 over the last 100 units before a side
		near(0.5f, edge.renderer.material.GetColor("_Color").a);
		near(0.2f, low.renderer.material.GetColor("_Color").a);
	}
}

public class MotionRuleTests : LayoutScene
{
	[Fact]
	public void motionManagerLimitsSpeedAcceleratesAndBrakes()
	{
		MotionManager motion = new GameObject("Body").AddComponent<MotionManager>();
		List<Hashtable> pushed = listen("BodyVelocityChangedExternally"), moved = listen("BodyPositionChanged");
		motion.velocity = new Vector3(0.05f, 0);
		same(Vector3.zero, motion.velocity);
		motion.velocity = new Vector3(3600, 4800);
		same(new Vector3(1800, 2400), motion.velocity);
		same(new Vector3(1800, 2400), (Vector3)pushed.Last()["newVelocity"]);
		motion.velocity = new Vector3(float.PositiveInfinity, 1);
		same(new Vector3(3000, 0), motion.velocity);

		// a frame moves by velocity × 1/60, then friction takes friction/60 of the speed
		motion.velocity = new Vector3(600, 0);
		motion.frictionEnabled = true;
		frames(1);
		same(new Vector3(10, 0), (Vector3)moved.Single()["offset"]);
		near(570, motion.velocity.x);
		// acceleration adds before the move
		motion.frictionEnabled = false;
		motion.velocity = Vector3.zero;
		motion.acceleration = new Vector3(0, 120);
		frames(1);
		near(2, motion.velocity.y);
		near(2 / 60f, motion.transform.position.y);
		// an inactive motion stays put
		motion.isActive = false;
		frames(5);
		Assert.Equal(2, moved.Count);
	}

	static MotionManager strip(string name, float width, Bounds constraint, bool rebound)
	{
		GameObject go = quad(name, 0, 0, width, 100);
		MotionManager motion = go.AddComponent<MotionManager>();
		wake<ConstraintBox2>(go, c => { c.constraintBounds = constraint; c.margin = new Vector3(60, 60, 60); c.borderRebound = rebound; });
		return motion;
	}

	[Fact]
	public void constraintBoxReboundsDampsOutsidePushesAndKeepsWideContentCovering()
	{
		Bounds area = new Bounds(Vector3.zero, new Vector3(400, 400));
		// rebound: back inside, it leaves with the speed it had on the way out, reversed
		MotionManager ball = strip("Ball", 100, area, true);
		frames(1);
		ball.velocity = new Vector3(1500, 0);
		Assert.True(EngineHost.RunUntil(() => ball.velocity.x < 0 && box(ball.gameObject).max.x <= 200, 60));
		near(-1500, ball.velocity.x);

		// a push while sunk halfway into the margin keeps cos(asin(1/2)) of its speed on that axis
		MotionManager sunk = strip("Sunk", 100, area, false);
		sunk.transform.position = new Vector3(180, 0);
		frames(1);
		sunk.velocity = new Vector3(600, 600);
		near(600 * Mathf.Cos(Mathf.Asin(0.5f)), sunk.velocity.x);
		near(600, sunk.velocity.y);

		// content wider than the box (the level picker) is pulled back until it covers the box again
		MotionManager wide = strip("Wide", 1000, new Bounds(Vector3.zero, new Vector3(600, 0)), false);
		wide.transform.position = new Vector3(300, 0);
		frames(1);
		near(-240, box(wide.gameObject).min.x);
		frames(120);
		near(-300, box(wide.gameObject).min.x);
		same(Vector3.zero, wide.velocity);
	}
}

public class MotionAnimationTests : LayoutScene
{
	static float alpha(GameObject part)
	{
		Color[] colors = part.GetComponent<MeshFilter>().mesh.colors;
		return colors.Length == 0 ? 1 : colors.Select(c => c.a).Distinct().Single();
	}

	/// A linear ramp from 0 to 1 between the two times.
	static BezierSpline ramp(float from, float to)
	{
		return new BezierSpline(new BezierSpline.Point(from, 0, (to - from) / 3), new BezierSpline.Point(to, 1, (to - from) / 3));
	}

	[Fact]
	public void ruleDemoFadesItsGroupsAlongTheSplineAndLoops()
	{
		GameObject hold = new GameObject("Prefabs");
		hold.SetActive(false);
		GameObject tile = quad("Tile", 0, 0, 1, 1, 0), image = quad("Image", 0, 0, 1, 1, 0), overlay = quad("Overlay", 0, 0, 1, 1, 0);
		foreach (GameObject part in new[] { image, overlay })
			part.transform.parent = tile.transform;
		foreach (GameObject part in new[] { tile, image, overlay })
			part.AddComponent<MeshAlpha>();
		TutorialTile prefab = tile.AddComponent<TutorialTile>();
		prefab.tileImage = image;
		prefab.overlayImage = overlay;
		tile.transform.parent = hold.transform;
		GameObject borders = new GameObject("Borders", typeof(MeshFilter), typeof(MeshRenderer), typeof(LevelBordersScript));
		borders.transform.parent = hold.transform;

		GameObject demo = new GameObject("RuleField");
		TileAnimator animator = demo.AddComponent<TileAnimator>();
		animator.tileGroups = new List<TileAnimator.TileGroup>();
		wake<RuleField>(demo, r =>
		{
			r.tilePrefab = tile;
			r.bordersPrefab = borders;
			animator.animatingField = r;
			CustomAnimator custom = demo.AddComponent<CustomAnimator>();
			custom.animable = animator;
			custom.bezierSpline = ramp(0, 1);
			TileAnimator.Coord icon = new TileAnimator.Coord(3, 0) { target = TileAnimator.Coord.AnimatingTarget.gameIcon };
			TileAnimator.Coord mark = new TileAnimator.Coord(3, 1) { target = TileAnimator.Coord.AnimatingTarget.overlayIcon };
			r.ruleAnimations.row = new List<TileAnimator.TileGroup> {
				new TileAnimator.TileGroup(Enumerable.Range(0, 5).Select(j => new TileAnimator.Coord(1, j)).ToArray(), 0, 1),
				new TileAnimator.TileGroup(new[] { icon, mark }, 0.5f, 1) };
			r.ruleAnimations.column = new List<TileAnimator.TileGroup>();
		});
		frames(1);
		send(RuleField.updateRuleMessage, new Hashtable { { "type", (int)RuleField.RuleName.row } });
		RuleField field = demo.GetComponent<RuleField>();

		// at 0.4 s the row's tiles are at the ramp's 0.4, the icons' group (from 0.5 s) not begun, the rest untouched
		frames(25);
		for (int j = 0; j < 5; j++)
			near(0.4f, alpha(field[1, j].gameObject));
		Assert.Equal(1, alpha(field[3, 0].tileImage));
		Assert.Equal(1, alpha(field[2, 2].gameObject));
		frames(20);
		near(44 / 60f, alpha(field[1, 4].gameObject));
		near(44 / 60f, alpha(field[3, 0].tileImage));
		near(44 / 60f, alpha(((TutorialTile)field[3, 1]).overlayImage));
		Assert.Equal(1, alpha(field[3, 0].gameObject));
		// one second later the loop is back at the same point
		frames(60);
		Assert.InRange(alpha(field[1, 4].gameObject), 0.71f, 0.75f);

		// another rule clears every fade
		send(RuleField.updateRuleMessage, new Hashtable { { "type", (int)RuleField.RuleName.column } });
		frames(10);
		Assert.Equal(1, alpha(field[1, 4].gameObject));
		Assert.Equal(1, alpha(field[3, 0].tileImage));
	}

	[Fact]
	public void splineValuesBoundsGroupWindowsAndAShiftedStart()
	{
		BezierSpline hill = new BezierSpline(new BezierSpline.Point(0, 0, 0), new BezierSpline.Point(2, 0, 0), new List<BezierSpline.Point> { new BezierSpline.Point(1, 1, 0) });
		Assert.Equal(new[] { 0f, 0.15625f, 0.5f, 1, 0.5f, 0 }, new[] { 0, 0.25f, 0.5f, 1, 1.5f, 2 }.Select(t => hill.valueAt(t)));
		Assert.Throws<ArgumentOutOfRangeException>(() => hill.valueAt(2.5f));

		// a group animates strictly inside its window, the time wrapped by its loop threshold
		TileAnimator.TileGroup group = new TileAnimator.TileGroup(new TileAnimator.Coord[0], 0.2f, 0.4f) { loopThreshold = 0.5f };
		Assert.Equal(new[] { false, true, false, true, false }, new[] { 0.2f, 0.3f, 0.45f, 0.8f, 0.95f }.Select(group.shouldAnimate));

		// an animator whose spline starts later runs through it from its start
		GameObject glow = quad("Glow", 0, 0, 1, 1);
		MeshAlpha fade = glow.AddComponent<MeshAlpha>();
		CustomAnimator late = wake<CustomAnimator>(glow, c => { c.animable = fade; c.bezierSpline = ramp(0.5f, 1.5f); });
		frames(46);
		near(0.75f, alpha(glow));
		// and a reset takes it back to that start
		late.reset();
		Assert.Equal(0.5f, late.currentTime);
		// clearing writes full alpha even when it is already set
		fade.alpha = 1;
		fade.clear();
		Assert.All(glow.GetComponent<MeshFilter>().mesh.colors, c => Assert.Equal(1, c.a));
	}
}

public class MotionPoolTests : LayoutScene
{
	[Fact]
	public void poolFilledAtLoadIsReusedCappedAndClearedWhenTheSceneGoes()
	{
		GameObject hold = new GameObject("Prefabs");
		hold.SetActive(false);
		GameObject star = quad("Star", 5, 5, 2, 2);
		star.transform.parent = hold.transform;
		PoolInitializer.PoolSetup setup = new PoolInitializer.PoolSetup { prefab = star };
		setup.others.initialNumber = 3;
		setup.others.maxNumber = 4;
		GameObject scene = new GameObject("Pools");
		scene.AddComponent<PoolClear>().prefabs = new[] { star };
		wake<PoolInitializer>(scene, p => p.pools = new[] { setup });
		frames(1);

		ObjectFetcher pool = ObjectFetcher.getInstance(star);
		Transform free = ((GameObject)typeof(ObjectFetcher).GetField("container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pool)).transform;
		Assert.Null(scene.GetComponent<PoolInitializer>());
		Transform[] made = free.Cast<Transform>().ToArray();
		Assert.Equal(3, made.Length);

		// fetching takes the waiting ones first, back at the prefab's place, then makes new ones
		GameObject[] used = Enumerable.Range(0, 5).Select(i => pool.Fetch()).ToArray();
		Assert.Equal(made.Select(t => t.gameObject), used.Take(3));
		Assert.All(used, g => { Assert.Null(g.transform.parent); same(new Vector3(5, 5), g.transform.position); });
		used[0].transform.position = Vector3.zero;
		// releasing beyond the cap destroys; allocating tops up only to the cap
		foreach (GameObject g in used)
			pool.Release(g);
		pool.allocate(10);
		frames(1);
		Assert.Equal(4, free.childCount);
		Assert.True(used[4] == null);
		Assert.Equal(used[0], pool.Fetch());
		same(new Vector3(5, 5), used[0].transform.position);

		// the plain pool hands back the last released first
		FetchableObject stack = new FetchableObject(star);
		GameObject first = stack.fetch(), second = stack.fetch();
		stack.release(first);
		stack.release(second);
		Assert.Same(second, stack.fetch());
		Assert.Same(first, stack.fetch());
		Assert.NotSame(first, stack.fetch());

		// leaving the scene destroys the waiting instances; the pool's holder stays
		Application.LoadLevel("scTitle");
		frames(2);
		Assert.Equal(0, free.childCount);
		Assert.True(used[1] == null && free != null);
	}
}
