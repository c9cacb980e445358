// Stand-in for the Unity engine: the device (Screen, Input fed by EngineHost, SystemInfo, TouchScreenKeyboard) and its enums.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {

	public static class Screen {
		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 480;
		public static int sleepTimeout { get; set; }

		internal static void reset() {
			width = 800;
			height = 480;
			sleepTimeout = 0;
		}
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27, LeftShift = 304 }

	// What EngineHost feeds in is seen from the next frame on; button down/up come from the previous frame's state.
	public static class Input {
		static Vector3 mouse, nextMouse;
		static bool held, wasHeld, nextHeld;
		static Touch[] current = new Touch[0], nextTouches;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// GetKeyUp is true in the frame after a PressKey call, the same frame as GetKey, unlike
		/// Unity, where it is true only in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return current.ToArray(); } }
		public static Touch GetTouch(int index) { return current[index]; }

		internal static void setMouse(Vector3 position, bool isHeld) {
			nextMouse = position;
			nextHeld = isHeld;
		}
		internal static void setTouches(Touch[] touches) { nextTouches = touches.ToArray(); }
		internal static void pressKey(KeyCode key) { nextKeys.Add(key); }

		internal static void nextFrame() {
			wasHeld = held;
			held = nextHeld;
			mouse = nextMouse;
			current = nextTouches ?? new Touch[0];
			nextTouches = null;
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
		}

		internal static void reset() {
			mouse = nextMouse = Vector3.zero;
			held = wasHeld = nextHeld = false;
			current = new Touch[0];
			nextTouches = null;
			keys = new HashSet<KeyCode>();
			nextKeys = new HashSet<KeyCode>();
		}
	}

	public enum DeviceType { Handheld = 1, Desktop = 3 }

	public static class SystemInfo {
		public static DeviceType deviceType { get { return EngineHost.deviceType; } }

		// Stable for the machine.
		public static string deviceUniqueIdentifier {
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public enum RuntimePlatform { Android = 11, WP8Player = 20 }

	public enum TouchScreenKeyboardType { Default = 0 }

	// The player (host or test) fills in text, done and wasCanceled of the keyboard EngineHost.keyboard gives.
	public class TouchScreenKeyboard {
		public string text { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }

		/// <summary>
		/// keyboardType, autocorrection and multiline are ignored in this stub, unlike Unity, where
		/// they set the kind of on-screen keyboard shown.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) {
			var keyboard = new TouchScreenKeyboard { text = text };
			EngineHost.keyboard = keyboard;
			return keyboard;
		}
	}
}
