// Stand-in for the Unity engine: PlayerPrefs kept in a file (PLAYERPREFS_FILE), Resources read from disk as TextAssets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {

	// Loaded from the file on first use; the file is rewritten on every Set/Delete. Values are typed, as in Unity.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string file { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }

		static Dictionary<string, string> prefs {
			get {
				if (values == null) values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return values;
			}
		}

		/// <summary>
		/// Writes the whole file on every change, unlike Unity, which keeps changes in memory until
		/// PlayerPrefs.Save or the application quits.
		/// </summary>
		static void set(string key, string typed) {
			prefs[key] = typed;
			save();
		}

		static void save() { File.WriteAllText(file, JsonSerializer.Serialize(prefs)); }

		static bool get(string key, char type, out string value) {
			value = null;
			if (!prefs.TryGetValue(key, out string typed) || typed[0] != type) return false;
			value = typed.Substring(2);
			return true;
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }

		public static void DeleteKey(string key) {
			if (prefs.Remove(key)) save();
		}

		public static void SetInt(string key, int value) { set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, "s:" + value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			return get(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) {
			return get(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, 's', out string v) ? v : defaultValue; }

		internal static void reset() { values = null; }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	// Assets are the files of the Resources folder beside the running program; a path has no extension.
	public static class Resources {
		static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static TextAsset read(string file) {
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
		}

		/// <summary>
		/// Any file that is not a .meta file loads as a TextAsset of its text, where Unity gives
		/// the asset's imported type.
		/// </summary>
		public static Object Load(string path) {
			string dir = Path.GetDirectoryName(Path.Combine(root, path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
			return file == null ? null : read(file);
		}

		public static Object[] LoadAll(string path) {
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
				.OrderBy(f => f, StringComparer.Ordinal).Select(read).ToArray();
		}

		/// <summary>
		/// Does nothing here, while Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
