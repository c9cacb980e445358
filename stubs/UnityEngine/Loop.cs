// Stand-in for the Unity engine: the player loop (EngineHost, for the host program and tests), Time, coroutines, Application, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine {

	// Drives the engine: scenes, frames, input for the next frame, and what a test observes.
	public static class EngineHost {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<string> scenes = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string pendingScene;

		public static bool quitRequested { get; internal set; }
		public static string loadedScene { get; private set; }
		public static string lastURL { get; internal set; }
		public static TouchScreenKeyboard keyboard { get; internal set; }
		// What SystemInfo.deviceType answers: Desktop reads the mouse, Handheld the touches.
		public static DeviceType deviceType { get; set; } = DeviceType.Desktop;

		public static void SetScenes(params string[] names) {
			scenes.Clear();
			scenes.AddRange(names);
		}

		// Tests only: creates the scene's objects when it is loaded.
		public static void SetSceneBuilder(string name, Action build) { builders[name] = build; }

		// Orthographic main camera, world 800x480 units centred on the origin for the default 800x480 screen.
		public static Camera CreateMainCamera() {
			var go = new GameObject("Main Camera") { tag = "MainCamera" };
			go.transform.position = new Vector3(0, 0, -10);
			var camera = go.AddComponent<Camera>();
			camera.orthographicSize = 240;
			return camera;
		}

		public static void SetMouse(Vector3 screenPos, bool held) { Input.setMouse(screenPos, held); }
		public static void SetTouches(params Touch[] touches) { Input.setTouches(touches); }
		public static void PressKey(KeyCode key) { Input.pressKey(key); }

		// One frame: input, Start, Update, coroutines, end of frame (WaitForEndOfFrame, destroys, a pending level load).
		public static void Frame() {
			if (WWW.pending > 0) Thread.Sleep(1);
			Time.advance();
			Input.nextFrame();
			foreach (MonoBehaviour mb in scripts())
				if (mb.onEnabled && !mb.started && !mb.destroyed) {
					mb.started = true;
					Messages.send(mb, "Start");
				}
			foreach (MonoBehaviour mb in scripts())
				if (mb.onEnabled && mb.started && !mb.destroyed) Messages.send(mb, "Update");
			stepRoutines(false);
			stepRoutines(true);
			endFrame();
		}

		public static void Frames(int n) {
			for (int i = 0; i < n && !quitRequested; i++) Frame();
		}

		public static bool RunUntil(Func<bool> cond, int maxFrames) {
			for (int i = 0; i < maxFrames && !cond() && !quitRequested; i++) Frame();
			return cond();
		}

		// Destroys all objects at once and clears time, input, scenes, builders, quit, the device type, coroutines and the in-memory PlayerPrefs.
		public static void Reset() {
			// OnDisable/OnDestroy may create objects: a few passes, then whatever is left goes silently.
			for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
				foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) go.destroyNow();
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			pendingDestroys.Clear();
			routines.Clear();
			scenes.Clear();
			builders.Clear();
			pendingScene = null;
			loadedScene = null;
			quitRequested = false;
			lastURL = null;
			keyboard = null;
			deviceType = DeviceType.Desktop;
			Time.reset();
			Input.reset();
			Screen.reset();
			PlayerPrefs.reset();
		}

		static IEnumerable<MonoBehaviour> scripts() {
			return objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
		}

		static void endFrame() {
			// OnDestroy may destroy more: those go in this frame too.
			while (pendingDestroys.Count > 0) {
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in batch) {
					if (o is GameObject go) go.destroyNow();
					else if (o is Component c) c.destroyNow();
					else o.destroyed = true;
				}
			}
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				loadScene(name);
			}
		}

		internal static void loadLevel(string name) {
			if (!scenes.Contains(name)) {
				Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = name;
		}

		// Every object not kept by DontDestroyOnLoad goes; the scene's builder (if any) runs; then OnLevelWasLoaded(index) to all.
		static void loadScene(string name) {
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) go.destroyNow();
			loadedScene = name;
			if (builders.TryGetValue(name, out Action build)) build();
			int index = scenes.IndexOf(name);
			foreach (MonoBehaviour mb in scripts()) if (!mb.destroyed) Messages.send(mb, "OnLevelWasLoaded", index);
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, method = method };
			c.stack.Push(routine);
			routines.Add(c);
			c.step();
			return c;
		}

		internal static void stopCoroutines(MonoBehaviour owner, string method) {
			foreach (Coroutine c in routines.ToArray())
				if (c.owner == (object)owner && (method == null || c.method == method)) {
					c.done = true;
					routines.Remove(c);
				}
		}

		// Resumes each coroutine whose wait is over, once per pass; endOfFrame: those waiting for WaitForEndOfFrame.
		static void stepRoutines(bool endOfFrame) {
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done) continue;
				if (c.ready(endOfFrame)) c.step();
				if (c.done) routines.Remove(c);
			}
		}
	}

	public static class Time {
		internal static int frameCount;

		// Frame n runs at n/60 s (0 before the first frame).
		public static float time { get { return frameCount / 60f; } }
		public static float deltaTime { get { return 1f / 60; } }

		internal static void advance() { frameCount++; }
		internal static void reset() { frameCount = 0; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitFor;
		int yieldFrame;
		float resumeTime;

		internal bool ready(bool endOfFrame) {
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= yieldFrame) return false;
			if (waitFor is WaitForSeconds) return Time.time >= resumeTime;
			if (waitFor is WWW www) return www.isDone;
			if (waitFor is Coroutine inner) return inner.done;
			return true;
		}

		internal void step() {
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.logException(e);
					done = true;
					return;
				}
				if (done) return;
				if (!more) {
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) {
					stack.Push(nested);
					continue;
				}
				waitFor = top.Current;
				yieldFrame = Time.frameCount;
				if (waitFor is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
		}
	}

	public static class Application {
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;

		// The level loads at the end of the frame.
		public static void LoadLevel(string name) { EngineHost.loadLevel(name); }

		public static void Quit() { EngineHost.quitRequested = true; }

		// No browser here: the URL is printed and kept.
		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL: " + url);
			EngineHost.lastURL = url;
		}
	}

	public static class Debug {
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Console.WriteLine(message); }

		internal static void logException(Exception e) { Console.Error.WriteLine(e); }
	}
}
