/*
 * Builds minimal picker, popup and transition scenes through EngineHost scene builders, then
 * drives them with touches, keys and notifications. A test calls start first, which registers the
 * title scene, boots and waits until touches are on. It then registers each further scene with
 * scene before opening it with open. The protected fields are reassigned by whichever builder ran
 * last, so they point at the latest loaded scene's objects; a test that compares scenes keeps its
 * own copy first. Root objects start inactive and are switched on by on once their fields are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Cat = Level.Categories;

/// What the picker, shop and tutorial scenes hold, and the player's moves on them.
public abstract class PickerScene : GameTest
{
	/// <summary>
	/// These are overwritten on every scene load, so after open they refer to the new scene's
	/// objects.
	/// </summary>
	protected Transform prefabs;
	protected LevelSelect strip;
	protected CategoryLabelScript label;
	protected GameObject[] skulls;
	protected CurtainScript curtain;

	/// The game as the host starts it, run until the title scene (built by `title`) takes touches.
	protected void start(Action title = null)
	{
		serve(21, false);
		// The title builder is registered before boot, so the first load uses it.
		scene("scTitle", title);
		boot();
		// Touches stay off while a transition runs, so waiting for touchEnabled as well means the
		// title is ready to take input.
		until(() => EngineHost.loadedScene == "scTitle" && TouchableBehaviour.touchEnabled);
	}

	/// Every scene holds the main camera, the curtain and an inactive holder of its prefabs; `build` adds the rest.
	protected void scene(string name, Action build)
	{
		// The builder runs on every load of that name, so reopening a scene builds fresh objects
		// and rebinds the fields.
		EngineHost.SetSceneBuilder(name, () => {
			EngineHost.CreateMainCamera();
			// The holder is a root part and is never activated, so anything built under it stays
			// inactive and serves only as a template.
			prefabs = part("Prefabs").transform;
			curtain = on(part("Curtain")).AddComponent<CurtainScript>();
			if (build != null)
				build();
		});
	}

	/// Asks for the scene (or does `go`), then waits until it is loaded and the curtain is up.
	protected static void open(string name, Action go = null)
	{
		// The listener is attached before the load is asked for, so the notification raised during
		// the load is not missed.
		List<Hashtable> shown = listen(NotificationCenter.transitionShowingCompleted);
		if (go == null)
			send(NotificationCenter.sceneLoad, new Hashtable { { "scene", name } });
		else
			go();
		until(() => EngineHost.loadedScene == name && shown.Count > 0 && TouchableBehaviour.touchEnabled);
	}

	/// A new object; a root one starts inactive, so that Awake and OnEnable see the fields set (see on).
	protected static GameObject part(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// A child is not deactivated itself; it is inactive only while its parent is.
		if (parent == null)
			go.SetActive(false);
		else
			go.transform.parent = parent;
		return go;
	}

	protected static GameObject on(GameObject go)
	{
		go.SetActive(true);
		return go;
	}

	/// An object with a w x h rectangle mesh (centred on c) and a renderer.
	protected static GameObject quad(string name, Transform parent, float w, float h, Vector3 at = default(Vector3), float c = 0)
	{
		GameObject go = part(name, parent);
		go.transform.position = at;
		// The corners run bottom-left, bottom-right, top-left, top-right around (c, c). For
		// example, w = h = 60 with c = 0 gives (-30, -30) to (30, 30), which sets the bounds that
		// click aims at.
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(c - w / 2, c - h / 2), new Vector3(c + w / 2, c - h / 2), new Vector3(c - w / 2, c + h / 2), new Vector3(c + w / 2, c + h / 2) } };
		go.AddComponent<MeshRenderer>();
		return go;
	}

	protected static Material mat(string name)
	{
		return new Material((Material)null) { name = name };
	}

	protected static ButtonScript button(string eventName, Vector3 at, Transform parent = null)
	{
		ButtonScript b = quad(eventName, parent, 60, 60, at).AddComponent<ButtonScript>();
		b.eventName = eventName;
		// A button built under a parent counts as a popup button and follows its parent's
		// activity; a root button is switched on at once.
		b.popupButton = parent != null;
		if (parent == null)
			on(b.gameObject);
		return b;
	}

	/// A popup whose content (one child) it shows and hides.
	protected static Transform popup(string name)
	{
		GameObject go = part(name);
		go.AddComponent<PopupScript>().popupName = name;
		Transform content = part("Content", go.transform).transform;
		// The content starts hidden; PopupScript shows it when the popup's recall arrives.
		content.gameObject.SetActive(false);
		on(go);
		return content;
	}

	protected static void click(Component c)
	{
		// The touch lands on the centre of the renderer's bounds, so the object needs a renderer
		// over a mesh, as quad builds.
		touch(c.renderer.bounds.center);
	}

	protected static void press(KeyCode key)
	{
		EngineHost.PressKey(key);
		// One frame lets the pressed key be handled before the test checks its effects.
		frames(1);
	}

	/// The level picker: the icon pool, the strip of categories with swiper and constraint, the label.
	protected void picker()
	{
		GameObject icon = quad("Icon", prefabs, 80, 80);
		icon.AddComponent<IconScript>();
		part("Number", icon.transform).AddComponent<TextMesh>();
		GameObject pool = part("Icons");
		IconFetchScript fetch = pool.AddComponent<IconFetchScript>();
		fetch.iconElement = icon;
		fetch.incompleteMaterial = mat("incomplete");
		fetch.completedMaterial = mat("completed");
		on(pool);

		CategoryScript category = part("Category", prefabs).AddComponent<CategoryScript>();
		category.moreLevelsIconPrefab = quad("MoreLevels", prefabs, 40, 40);
		category.backgroundPrefab = part("Background", prefabs).AddComponent<CategoryBackgroundScript>();
		category.backgroundPrefab.leftModulePrefab = quad("Left", prefabs, 20, 100);
		category.backgroundPrefab.centerModulePrefab = quad("Middle", prefabs, 20, 100);
		category.backgroundPrefab.rightModulePrefab = quad("Right", prefabs, 20, 100);

		GameObject swiper = part("ParallaxSwiper");
		strip = swiper.AddComponent<LevelSelect>();
		strip.categoryPrefab = category.gameObject;
		strip.categoryPadding = 600;
		swiper.AddComponent<SwiperScript>();
		swiper.AddComponent<ConstraintBox2>().margin = new Vector3(100, 100, 100);
		on(swiper);

		GameObject bar = part("Label");
		label = bar.AddComponent<CategoryLabelScript>();
		label.currLabel = part("Text", bar.transform).AddComponent<TextMesh>();
		// Five markers, Skull1 to Skull5; the tests expect the first n to be visible for the nth
		// category.
		skulls = Enumerable.Range(1, 5).Select(i => quad("Skull" + i, bar.transform, 10, 10)).ToArray();
		label.skull1 = skulls[0];
		label.skull2 = skulls[1];
		label.skull3 = skulls[2];
		label.skull4 = skulls[3];
		label.skull5 = skulls[4];
		label.skullSpawner = part("Spawner", bar.transform);
		on(bar);
	}

	/// The icons a category shows now, by level number.
	protected static string[] shown(Cat c)
	{
		// Only children carrying IconScript are counted, so backgrounds and the more-levels icon
		// are left out. Names are sorted as strings, so "10" would come before "2".
		return LevelSelect.categoryObjects[c].transform.Cast<Transform>().Where(t => t.GetComponent<IconScript>() != null).Select(t => t.name).OrderBy(n => n).ToArray();
	}

	protected static Level level(int number, Cat c)
	{
		return LevelsManager.instance.getLevel(number, c);
	}
}

public class PickerTests : PickerScene
{
	ButtonScript left, right;

	void arrows()
	{
		picker();
		left = button(NotificationCenter.selectorLeft, new Vector3(-350, 200));
		right = button(NotificationCenter.selectorRight, new Vector3(350, 200));
	}

	bool[] skullsShown()
	{
		return skulls.Select(s => s.renderer.enabled).ToArray();
	}

	[Fact]
	public void pickerShowsOwnedLevelsByCategory()
	{
		start();
		// Progress is set before the picker opens, so the first build already sees the won levels.
		level(1, Cat.Easiest).won = true;
		foreach (Level l in LevelsManager.instance.getLevelsByCategory(Cat.Easy))
			l.won = true;
		List<Hashtable> packs = listen("GaPackCompleted");
		scene("scLevelSelect", arrows);
		open("scLevelSelect");

		Assert.Equal(Enum.GetValues(typeof(Cat)).Cast<Cat>(), LevelSelect.categoryObjects.Keys);
		Assert.Equal(3, LevelsManager.instance.getLevelsCount(Cat.Easiest));
		// Each category holds two icons even though Easiest has three levels.
		Assert.Equal(new[] { 2, 2, 2, 2, 2 }, LevelSelect.categoryObjects.Values.Select(c => c.icons.Count));
		Assert.Equal(new[] { "1", "2" }, shown(Cat.Easiest));
		Assert.Empty(shown(Cat.Easy));
		Transform easiest = LevelSelect.categoryObjects[Cat.Easiest].transform;
		Func<string, string> material = n => easiest.Cast<Transform>().First(t => t.name == n).renderer.sharedMaterial.name;
		Assert.Equal("completed", material("1"));
		Assert.Equal("incomplete", material("2"));
		Assert.Equal("Easiest", label.currLabel.text);
		Assert.Equal(new[] { true, false, false, false, false }, skullsShown());
		// Winning every Easy level yields exactly one GaPackCompleted, and reopening the picker
		// must not send another.
		Assert.Single(packs);
		Assert.Equal(2, packs[0]["category"]);
		Assert.Equal(0, packs[0]["number"]);

		click(right);
		frames(60);
		Assert.Equal("Easy", label.currLabel.text);
		Assert.Equal(new[] { true, true, false, false, false }, skullsShown());
		Assert.Equal(new[] { "1", "2" }, shown(Cat.Easy));
		Assert.Contains("Design:CategoryChanged:Button", GA.events);
		click(right);
		frames(60);
		// Easiest's icons were released when it left the screen, and Normal's are those same icons.
		Assert.Equal(new[] { "1", "2" }, shown(Cat.Normal));
		Assert.Empty(shown(Cat.Easiest));
		click(left);
		frames(60);
		Assert.Equal("Easy", label.currLabel.text);

		// back again, the picker shows the category it was left at
		float x = strip.transform.position.x;
		open("scLevelSelect");
		Assert.Single(packs);
		Assert.Equal("Easy", label.currLabel.text);
		Assert.Equal(x, strip.transform.position.x);
	}

	[Fact]
	public void categoryNavigationStopsAtTheEnds()
	{
		start();
		scene("scLevelSelect", picker);
		open("scLevelSelect");
		float x = strip.transform.position.x;
		// At the first category a left move changes neither the label nor the strip's position.
		send(NotificationCenter.selectorLeft);
		frames(60);
		Assert.Equal("Easiest", label.currLabel.text);
		Assert.Equal(x, strip.transform.position.x);

		foreach (Cat c in new[] { Cat.Easy, Cat.Normal, Cat.Hard, Cat.Hardest })
		{
			send(NotificationCenter.selectorRight);
			frames(60);
			Assert.Equal(c.ToString(), label.currLabel.text);
		}
		x = strip.transform.position.x;
		// At the last category a right move is ignored in the same way.
		send(NotificationCenter.selectorRight);
		frames(60);
		Assert.Equal("Hardest", label.currLabel.text);
		Assert.Equal(x, strip.transform.position.x);

		for (int i = 0; i < 4; i++)
		{
			send(NotificationCenter.selectorLeft);
			frames(60);
		}
		Assert.Equal("Easiest", label.currLabel.text);
	}

	[Fact]
	public void backKeyClosesPopupsAsksToQuitAndGoesBack()
	{
		start();
		List<Hashtable> quit = listen(NotificationCenter.mainPopupRecall);
		// On the title scene, Escape raises the quit popup's recall once.
		press(KeyCode.Escape);
		Assert.Single(quit);

		Transform content = null;
		scene("scLevelSelect", () => content = popup("levelPurchasePopup"));
		open("scLevelSelect");
		send("levelPurchasePopupRecall");
		Assert.True(content.gameObject.activeSelf);
		// With a popup open, Escape closes it instead of asking to quit, so the recall count stays
		// at one.
		press(KeyCode.Escape);
		Assert.False(content.gameObject.activeSelf);
		Assert.Single(quit);
		// On the picker, Escape leads back to the title scene.
		open("scTitle", () => press(KeyCode.Escape));

		scene("scGame", null);
		open("scGame");
		// In the game scene Escape raises the quit recall again, but the scene stays and no quit
		// is requested even 60 frames later.
		press(KeyCode.Escape);
		Assert.Equal(2, quit.Count);
		frames(60);
		Assert.Equal("scGame", EngineHost.loadedScene);
		Assert.False(EngineHost.quitRequested);
	}

	[Fact]
	public void sceneChangeSlidesOutLoadsThenSlidesIn()
	{
		BarMovementScript bar = null;
		Action build = () => bar = on(part("Bar")).AddComponent<BarMovementScript>();
		start(build);
		CurtainScript oldCurtain = curtain;
		BarMovementScript oldBar = bar;
		scene("scLevelSelect", build);
		List<Hashtable> fallen = listen(NotificationCenter.transitionLoadingCompleted);
		List<Hashtable> loaded = listen(NotificationCenter.sceneLoaded);
		List<Hashtable> up = listen(NotificationCenter.transitionShowingCompleted);
		Hashtable data = new Hashtable { { "scene", "scLevelSelect" } };

		send(NotificationCenter.sceneLoad, data);
		// Touches are switched off as soon as the load is asked for.
		Assert.False(TouchableBehaviour.touchEnabled);
		int n = 0;
		// Counts the frames the old scene stays loaded while the curtain falls; the test allows 42
		// to 44.
		for (; EngineHost.loadedScene == "scTitle"; n++)
			frames(1);
		Assert.InRange(n, 42, 44);
		// Both the old curtain and the old bar report loading completed, and both must have
		// finished at their end positions.
		Assert.Equal(2, fallen.Count);
		Assert.Equal(new Vector3(400, 240), oldCurtain.transform.position);
		Assert.Equal(new Vector3(400, 480), oldBar.transform.position);
		Assert.Same(data, loaded.Single());
		// The new scene's builder replaced the curtain field with a new instance.
		Assert.NotSame(oldCurtain, curtain);

		// Touches stay off through 15 frames after the load, and must be back on within 10 more
		// frames.
		frames(15);
		Assert.False(TouchableBehaviour.touchEnabled);
		Assert.Empty(up);
		frames(10);
		Assert.True(TouchableBehaviour.touchEnabled);
		until(() => up.Count == 2);
		// After both slide-in notices, the curtain and the bar rest at their shown positions.
		Assert.Equal(new Vector3(400, 720), curtain.transform.position);
		Assert.Equal(new Vector3(400, 0), bar.transform.position);
	}
}
