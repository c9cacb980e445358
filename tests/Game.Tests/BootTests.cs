using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// The start as the host makes it, and the title scene with what it holds for a test (its camera and curtain first).
public abstract class BootScenes : GameTest
{
	/// Boots and waits for the title scene, built by build(), with touch enabled after the curtain.
	protected void toTitle(Action build = null)
	{
		builder("scTitle", build);
		boot();
		until(() => EngineHost.loadedScene == "scTitle" && TouchableBehaviour.touchEnabled);
	}

	/// The scene's objects: its camera and curtain, then build()'s.
	protected static void builder(string name, Action build)
	{
		EngineHost.SetSceneBuilder(name, () => {
			EngineHost.CreateMainCamera();
			new GameObject("Curtain", typeof(CurtainScript));
			if (build != null)
				build();
		});
	}

	/// An object with a quad of the given size at (x, y) and the component T, whose fields set() fills before it wakes.
	protected static T make<T>(string name, float x, float y, Action<T> set = null, float w = 40, float h = 40) where T : Component
	{
		GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
		go.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0) } };
		go.transform.position = new Vector3(x, y, 0);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		if (set != null)
			set(c);
		go.SetActive(true);
		return c;
	}

	/// The mouse at world point (x, y): the camera shows 800x480 world units centred on the origin.
	protected static void mouse(float x, float y, bool held)
	{
		EngineHost.SetMouse(new Vector3(x + 400, y + 240, 0), held);
		frames(1);
	}

	protected static void tap(float x, float y)
	{
		touch(new Vector3(x, y));
	}

	protected static Hashtable scene(string name)
	{
		return new Hashtable { { "scene", name } };
	}
}

public class BootTests : BootScenes
{
	[Fact]
	public void bootLoadsLevelsSetsPrefsChecksUpdateAndCountsRuns()
	{
		serve(22, false);
		List<Hashtable> firstBoot = listen(NotificationCenter.firstBoot);
		// the click trap covers the whole screen
		Assert.Equal(new Vector3(800, 480, 0), boot().GetComponent<BoxCollider>().size);
		until(() => EngineHost.loadedScene == "scTitle");
		Assert.Equal(5, LevelsManager.instance.getLevelsCount());
		Assert.Equal(3, LevelsManager.instance.getLevelsCount(Level.Categories.Easiest));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("rateNoMoreShow"));
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("totalLevelPlayedCount"));
		Assert.True(PurchaseManager.billingInitialized);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(CheckUpdate.updatePopupKey));
		Assert.Single(firstBoot);
		Assert.Equal(new[] { "Design:Platform:Android" }, GA.events.Where(e => e.Contains("Platform")));
		Assert.Equal(1, PlayerPrefs.GetInt("bootCount"));

		// The player said "never" to the rate prompt; the next run keeps that.
		EncryptedPlayerPrefs.SetInt("rateNoMoreShow", 0);
		restart();
		firstBoot = listen(NotificationCenter.firstBoot);
		boot();
		until(() => EngineHost.loadedScene == "scTitle");
		Assert.Equal(2, PlayerPrefs.GetInt("bootCount"));
		Assert.Empty(firstBoot);
		Assert.DoesNotContain(GA.events, e => e.Contains("Platform"));
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("rateNoMoreShow"));
		Assert.Equal(3, LevelsManager.instance.getLevelsCount(Level.Categories.Easiest));
	}

	[Fact]
	public void updateButtonShowsItsStoreLinkAndReportsAPress()
	{
		serve(22, false);
		LinkOnClick button = null;
		toTitle(() => button = make<LinkOnClick>("UpdateButton", 0, 0, b => {
			b.optionalEventToSend = "updateButton";
			b.gameObject.AddComponent<ShowUpdate>();
		}));
		Assert.True(button.gameObject.activeSelf);
		Assert.Contains("Design:Update:Shown", GA.events);
		tap(0, 0);
		Assert.Equal("market://details?id=com.mitatro.alberi2", EngineHost.lastURL);
		Assert.Contains("Design:Update:Click", GA.events);
	}

	[Fact]
	public void updateButtonHidesOnAnswerZeroAndOnAFailedRequest()
	{
		string server = Environment.GetEnvironmentVariable("WWW_SERVER");
		foreach (bool online in new[] { true, false })
		{
			if (online)
				serve(21, false);
			else
				Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:1");
			EncryptedPlayerPrefs.SetInt(CheckUpdate.updatePopupKey, 1, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
			List<Hashtable> done = listen(CheckUpdate.checkDone);
			new GameObject("Check", typeof(CheckUpdate));
			until(() => done.Count > 0);
			Assert.Equal(0, EncryptedPlayerPrefs.GetInt(CheckUpdate.updatePopupKey));
			ShowUpdate shown = make<ShowUpdate>("UpdateButton", 0, 0);
			frames(1);
			Assert.False(shown.gameObject.activeSelf);
		}
		Environment.SetEnvironmentVariable("WWW_SERVER", server);
	}

	[Fact]
	public void saleAnswerShowsTheSaleMarkOrSoldOutOnceAllIsOwned()
	{
		serve(22, true);
		toTitle(() => new GameObject("Sale", typeof(CheckSale)));
		until(() => EncryptedPlayerPrefs.GetInt(CheckSale.saleKey) == 1);
		GameObject sale = null, soldOut = null;
		builder("scLevelSelect", () => {
			sale = new GameObject("SaleMark");
			soldOut = new GameObject("SoldOut");
			sale.SetActive(false);
			soldOut.SetActive(false);
			make<OverlayAll>("Overlay", 0, 0, o => { o.sale = sale; o.soldOut = soldOut; });
		});
		send(NotificationCenter.sceneLoad, scene("scLevelSelect"));
		until(() => sale != null);
		frames(1);
		Assert.True(sale.activeSelf);
		Assert.False(soldOut.activeSelf);

		GoogleIAB.markOwned("all");
		send("levelPurchasePopupRecall");
		sale = null;
		send(NotificationCenter.sceneLoad, scene("scLevelSelect"));
		until(() => sale != null);
		frames(1);
		Assert.False(sale.activeSelf);
		Assert.True(soldOut.activeSelf);
	}

	[Fact]
	public void titleStatsGreetThenSumUpWinsAndScrollInALoopThatStopsWhileDragged()
	{
		serve(22, false);
		TextMesh first = null, second = null;
		Action build = () => {
			SwiperScript swiper = make<SwiperScript>("StatsSwiper", 0, -200, s => { s.swipingBounds = s.gameObject.AddComponent<BoxCollider>(); s.moveableFromOutside = false; }, 800, 80);
			swiper.swipingBounds.size = new Vector3(800, 80, 0);
			first = make<TextMesh>("Stats1", 0, -200, null, 1000, 30);
			second = make<TextMesh>("Stats2", 0, -200, null, 1000, 30);
			make<StatSlider>("Slider", 0, 0, s => { s.firstString = first.gameObject; s.secondString = second.gameObject; s.statsSwiper = swiper; });
		};
		toTitle(build);
		Assert.Equal("Welcome! Test your skills and find all the treasure chests!", first.text);
		Assert.Equal(first.text, second.text);

		mouse(0, -200, true);
		mouse(20, -200, true);
		float x = first.transform.position.x;
		mouse(20, -200, true);
		mouse(20, -200, true);
		Assert.Equal(x, first.transform.position.x);
		mouse(20, -200, false);
		frames(6);
		Assert.True(first.transform.position.x < x - 9);

		// dragged out of its area, the swiper lets go: the ticker moves on under the held finger
		mouse(0, -200, true);
		mouse(20, -200, true);
		x = first.transform.position.x;
		mouse(20, -200, true);
		Assert.Equal(x, first.transform.position.x);
		for (int i = 0; i < 6; i++)
			mouse(20, 0, true);
		Assert.True(first.transform.position.x < x - 9);
		mouse(20, 0, false);

		// Wins, marks and suppositions of this session, seen by the next run.
		LevelsManager.instance.getLevel(1, Level.Categories.Easiest).completionTime = 40;
		LevelsManager.instance.getLevel(2, Level.Categories.Hard).completionTime = 95;
		EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tileEmptyMarkedCount, 7, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
		EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tileFullMarkedCount, 3, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
		EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tileSuppEmptyMarkedCount, 2, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
		EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.tileSuppFullMarkedCount, 1, EncryptedPlayerPrefs.SecurityLevel.basicEncryption);
		restart();
		toTitle(build);
		string s5 = LevelsStats.separator;
		Assert.Equal("Completed maps: 2" + s5 + "Completion rate: 16.67%" + s5
			+ " Completed Easiest maps: 1" + s5 + " Completed Easy maps: 0" + s5 + " Completed Normal maps: 0" + s5
			+ " Completed Hard maps: 1" + s5 + " Completed Hardest maps: 0" + s5
			+ "Shortest completion time: 40 seconds" + s5 + "Longest completion time: 95 seconds" + s5
			+ "Marks placed: 10" + s5 + "Supposition used: 3" + s5, first.text);
		Assert.Equal(first.text, second.text);

		// The first copy leaves on the left and comes back behind the second on the right.
		frames(1000);
		Assert.True(first.transform.position.x > 400);
		Assert.True(second.transform.position.x < first.transform.position.x);
	}

	[Fact]
	public void statsCountWinsPerCategoryInOrderPickExtremesAndReportAFullGameOnce()
	{
		LevelsManager.instance.loadLevels();
		List<Hashtable> completed = listen("GaGameCompleted");
		Assert.Equal(new[] { "Welcome! Test your skills and find all the treasure chests!" }, LevelsManager.instance.getStats().toStringList());

		foreach (var win in new[] { (Level.Categories.Normal, 2, 30), (Level.Categories.Hardest, 1, 300), (Level.Categories.Hard, 1, 12) })
		{
			Level level = LevelsManager.instance.getLevel(win.Item2, win.Item1);
			level.won = true;
			level.completionTime = win.Item3;
		}
		LevelsStats stats = LevelsManager.instance.getStats();
		List<string> lines = stats.toStringList();
		Assert.Equal("Completed maps: 3" + LevelsStats.separator, lines[0]);
		Assert.Equal("Completion rate: 25.00%" + LevelsStats.separator, lines[1]);
		string[] order = { "Easiest", "Easy", "Normal", "Hard", "Hardest" };
		Assert.Equal(order, order.OrderBy(c => lines[2].IndexOf(" " + c + " ")));
		Assert.Contains(" Completed Hard maps: 1", lines[2]);
		Assert.Equal("Shortest completion time: 12 seconds" + LevelsStats.separator, lines[3]);
		Assert.Equal("Longest completion time: 300 seconds" + LevelsStats.separator, lines[4]);
		Assert.Empty(completed);

		foreach (Level.Categories category in Enum.GetValues(typeof(Level.Categories)))
			foreach (Level level in LevelsManager.instance.getLevelsByCategory(category))
				level.won = true;
		Assert.Equal(100.0, LevelsManager.instance.getStats().completionRate);
		LevelsManager.instance.getStats();
		Assert.Single(completed);
		Assert.Equal(12, completed[0]["levels"]);
	}

	[Fact]
	public void quitButtonLeavesThenQuitsAfterAMomentAndALinkOpensItsUrl()
	{
		serve(22, false);
		toTitle(() => {
			make<ApplicationQuitButton>("QuitButton", -100, 0);
			make<LinkOnClick>("Facebook", 100, 0, l => { l.link = "https://www.facebook.example/treasuremaps"; l.optionalEventToSend = "loveFacebook"; });
		});
		List<Hashtable> link = listen("loveFacebook"), leave = listen(NotificationCenter.leaveGame);
		tap(100, 0);
		Assert.Single(link);
		Assert.Equal("https://www.facebook.example/treasuremaps", EngineHost.lastURL);
		Assert.Empty(leave);

		tap(-100, 0);
		Assert.Single(leave);
		frames(9);
		Assert.False(EngineHost.quitRequested);
		frames(5);
		Assert.True(EngineHost.quitRequested);
	}
}
