using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventsTests : GameTest
{
	static NotificationMapping map(string input, string output, bool passName, int delay)
	{
		GameObject go = new GameObject("Mapping");
		go.SetActive(false);
		NotificationMapping mapping = go.AddComponent<NotificationMapping>();
		mapping.inputEvent = input;
		mapping.outputEvent = output;
		mapping.passInputEventName = passName;
		mapping.delayFrames = delay;
		go.SetActive(true);
		return mapping;
	}

	[Fact]
	public void mappingsForwardWithNameAndDelayUpdatersBroadcastAndHintsHideOnSceneChange()
	{
		List<Hashtable> forwarded = listen("b"), again = listen("b2"), delayed = listen("d");
		map("a", "b", true, 0);
		map("a", "b2", true, 0);
		map("c", "d", false, 2);
		Hashtable sent = new Hashtable { { "x", 1 } };
		send("a", sent);
		Assert.Single(forwarded);
		Assert.Equal("a", forwarded[0]["inputEventName"]);
		Assert.Equal(1, forwarded[0]["x"]);
		// a second mapping of the same data forwards it too, and the sender's table stays as it was
		Assert.Equal("a", Assert.Single(again)["inputEventName"]);
		Assert.False(sent.ContainsKey("inputEventName"));
		send("a");
		Assert.Equal("a", forwarded[1]["inputEventName"]);

		// each delayed send forwards its own data
		Hashtable one = new Hashtable(), two = new Hashtable();
		send("c", one);
		frames(1);
		send("c", two);
		Assert.Empty(delayed);
		frames(1);
		Assert.Same(one, Assert.Single(delayed));
		frames(1);
		Assert.Same(two, delayed[1]);

		List<Hashtable> each = listen(Updater.updateMessage), specific = listen(SpecificUpdater.updateMessage);
		new GameObject("Updater", typeof(Updater));
		GameObject go = new GameObject("SpecificUpdater");
		go.SetActive(false);
		go.AddComponent<SpecificUpdater>().intervalMultiplier = 3;
		go.SetActive(true);
		frames(2);
		Assert.Equal(2, each.Count);
		Assert.Empty(specific);
		frames(4);
		Assert.Equal(6, each.Count);
		Assert.Equal(2, specific.Count);

		GameObject hint = new GameObject("Hint", typeof(DisappearOnScreenChange));
		send(NotificationCenter.sceneLoad, new Hashtable { { "scene", "scTitle" } });
		Assert.False(hint.activeSelf);
	}

	[Fact]
	public void listenersRunInOrderAndRemovalTakesOneRegistrationFromTheNextSend()
	{
		NotificationCenter center = NotificationCenter.instance;
		List<string> calls = new List<string>();
		List<Hashtable> data = new List<Hashtable>();
		NotificationCenter.OnNotificationDelegate a = d => { calls.Add("a"); data.Add(d); }, b = d => calls.Add("b");
		NotificationCenter.OnNotificationDelegate remover = d => { calls.Add("r"); center.removeListener("e", b); };
		NotificationCenter.OnNotificationDelegate broken = d => { throw new MissingReferenceException("destroyed"); };
		center.addListener("e", a);
		center.addListener("e", broken);
		center.addListener("e", remover);
		center.addListener("e", b);
		center.addListener("e", a);
		center.sendNotify("e");
		Assert.Equal("a r b a", string.Join(" ", calls));
		Assert.Equal(new Hashtable[] { null, null }, data);
		Assert.Equal("e", center.lastNotificationID);

		calls.Clear();
		center.removeListener("e", a);
		center.removeListener("unknown", a);
		center.sendNotify("e", new Hashtable());
		Assert.Equal("r a", string.Join(" ", calls));

		center.removeListener("e", a);
		center.removeListener("e", broken);
		center.removeListener("e", remover);
		calls.Clear();
		center.sendNotify("nobody");
		center.sendNotify("e");
		Assert.Empty(calls);
		Assert.Equal("e", center.lastNotificationID);
		center.addListener("e", b);
		center.sendNotify("e");
		Assert.Equal("b", string.Join(" ", calls));
	}

	[Fact]
	public void everyGaNotificationReachesTheAnalyticsWithItsIdAndValue()
	{
		new GameObject("Main", typeof(SingletonContainer));
		Hashtable level = new Hashtable { { "number", (short)2 }, { "category", 3 } };
		send("GaDesignValue", new Hashtable { { "event", "Rate:Show" }, { "value", 2.5f } });
		send("GaDesignNoValue", new Hashtable { { "event", "Update:Click" } });
		send("GaBusiness", new Hashtable { { "name", "all" }, { "currency", "EUR" }, { "amount", 390 } });
		send("GaLevelWon", new Hashtable { { "number", (short)2 }, { "category", 3 }, { "time", 35 } });
		foreach (string name in new[] { "GaLevelStarted", "GaLevelQuitted", "GaLevelRestarted", "GaLevelPreview", "GaLevelWonBack", "GaLevelWonNormalNext", "GaLevelWonNoMoreNext" })
			send(name, level);
		send("GaPackCompleted", new Hashtable { { "number", 1 }, { "category", 3 } });
		send("GaGameCompleted", new Hashtable { { "levels", 12 } });
		send("GaCategoryOver", new Hashtable { { "category", "Hard" } });
		Assert.Equal(new[] {
			"Design:Rate:Show:2.5", "Design:Update:Click", "Business:all:EUR:390", "Design:Level:Won:3:2:35",
			"Design:Level:Started:3:2", "Design:Level:Quitted:3:2", "Design:Level:Restarted:3:2", "Design:Level:Preview:3:2",
			"Design:Level:Back:3:2", "Design:Level:Next:Normal:3:2", "Design:Level:Next:NoMore:3:2",
			"Design:Pack:Completed:3:1", "Design:Game:Completed:12", "Design:Category:Over:PacketDone:Hard" }, GA.events);

		MainScript.analyticsEnabled = false;
		send("GaLevelStarted", level);
		Assert.Equal(14, GA.events.Count);
	}
}
