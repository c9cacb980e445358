using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine, the notification centre and the game's statics are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Every test starts from a fresh engine: no objects, empty PlayerPrefs in a file of its own, the game's
/// statics as at load time, the boot scene list and a main camera, as the host gives them.
public abstract class GameTest : IDisposable
{
	static ServerStandIn server;
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		GoogleIAB.clearOwned();
		restart();
	}

	/// A fresh engine and fresh statics; a second call stands for a later run on the same prefs file.
	protected static void restart()
	{
		EngineHost.Reset();
		resetStatics(typeof(GameEngine).Assembly);
		GA.events.Clear();
		EngineHost.SetScenes(Enum.GetNames(typeof(ScenePrepare.LevelName)));
		EngineHost.CreateMainCamera();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		File.Delete(prefsFile);
	}

	static Dictionary<FieldInfo, object> initialStatics;

	/// Puts every static field of the game back to its value at load time, collections as fresh copies,
	/// so singletons, caches and pools start anew (the pools' container object is made again).
	static void resetStatics(Assembly assembly)
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
					continue;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral && !field.IsInitOnly)
						initialStatics[field] = copy(field.GetValue(null));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
			initial.Key.SetValue(null, copy(initial.Value));
		typeof(ObjectFetcher).GetField("objectContainer", BindingFlags.Static | BindingFlags.NonPublic)
			.SetValue(null, new GameObject("ReferenceContainer", typeof(ReferenceContainerScript)).transform);
	}

	static object copy(object value)
	{
		if (value is Array || value is Hashtable)
			return ((ICloneable)value).Clone();
		if (value is ICollection && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	/// The boot scene as the host builds it: one object with SingletonContainer, MainScript and CheckUpdate.
	protected GameObject boot()
	{
		return new GameObject("Main", typeof(SingletonContainer), typeof(MainScript), typeof(CheckUpdate));
	}

	/// Starts the server stand-in on a free port and points the engine's WWW at it.
	protected static void serve(int latest, bool sale)
	{
		if (server != null)
			server.Stop();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = ServerStandIn.Start(port, latest, sale);
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
	}

	/// Records every sending of a notification, with its data.
	protected static List<Hashtable> listen(string name)
	{
		List<Hashtable> heard = new List<Hashtable>();
		NotificationCenter.instance.addListener(name, data => heard.Add(data));
		return heard;
	}

	protected static void send(string name, Hashtable data = null)
	{
		NotificationCenter.instance.sendNotify(name, data);
	}

	protected static void frames(int n)
	{
		EngineHost.Frames(n);
	}

	/// Touches the screen over the given world point for hold frames, then lifts.
	protected static void touch(Vector3 world, int hold = 1)
	{
		Vector3 at = Camera.main.WorldToScreenPoint(world);
		EngineHost.SetMouse(at, true);
		frames(hold);
		EngineHost.SetMouse(at, false);
		frames(1);
	}

	/// Runs frames until the condition holds, waiting for real time where a request is out.
	protected static void until(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			EngineHost.Frame();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(condition(), "condition not reached");
	}
}
