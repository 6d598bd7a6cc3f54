// Stand-in for the Unity engine: input fed by the host, time, scene loading, player prefs in a plain
// text file, logging, cursor, screen, immediate-mode GUI (draws nothing) and layers. Not Unity's
// code; written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum KeyCode { Return, Escape, Space }

	//Keys and buttons by name (KeyCode names, or button names such as Shoot), set by the host
	public static class Input {
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("Mouse" + button); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }

		//Host side: pressed from the next frame on, down for that frame only
		public static void Press(string name) {
			if (held.Add(name)) down.Add(name);
		}

		public static void Release(string name) { held.Remove(name); }

		public static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame() { down.Clear(); }

		internal static void Reset() {
			held.Clear();
			down.Clear();
			axes.Clear();
		}
	}

	public static class Time {
		public static float deltaTime { get { return (float)Engine.deltaTime; } }
		public static float time { get { return (float)Engine.time; } }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }

		//Loads at the end of the frame
		public static void LoadLevel(int index) { Engine.pendingLoad = index; }
	}

	public static class PlayerPrefs {
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, string>();
					if (System.IO.File.Exists(File)) {
						foreach (string line in System.IO.File.ReadAllLines(File)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }

		public static void SetString(string key, string value) {
			Prefs[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void DeleteKey(string key) {
			Prefs.Remove(key);
			Save();
		}

		public static void DeleteAll() {
			Prefs.Clear();
			Save();
		}

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Prefs) lines.Add(p.Key + "\t" + p.Value);
			System.IO.File.WriteAllLines(File, lines);
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) {
			Engine.errors.Add(message.ToString());
			Console.Error.WriteLine(message);
		}
	}

	public static class Cursor {
		public static bool visible { get; set; } = true;
	}

	public static class Screen {
		public static int height { get { return 1280; } }
	}

	public static class GUI {
		public static void DrawTexture(Rect position, Texture image) {
		}
	}

	public static class LayerMask {
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		//Unknown names get the next user layer
		public static int NameToLayer(string layerName) {
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName);
		}
	}
}
