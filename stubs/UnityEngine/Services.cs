// Stand-in for Unity (UnityEngine): Time, Input, PlayerPrefs, Application, Screen, Resources, Debug and the asset types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public enum KeyCode
	{
		Return, Escape, Space,
		Alpha1, Alpha2, Alpha3, Alpha4,
		A, D, S, W,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), thisFrame = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();

		/// The input settings: each named button and its keys, set by the host.
		public static Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>();

		/// Host calls: press or release a key.
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }

		internal static void BeginFrame() { lastFrame = thisFrame; thisFrame = new HashSet<KeyCode>(held); }
		internal static void Clear() { held.Clear(); thisFrame.Clear(); lastFrame.Clear(); }

		public static bool GetKey(KeyCode key) { return thisFrame.Contains(key); }
		public static bool GetButtonDown(string name) { KeyCode[] keys; return buttons.TryGetValue(name, out keys) && keys.Any(k => thisFrame.Contains(k) && !lastFrame.Contains(k)); }
		/// <summary>
		/// Always empty here, unlike Unity, which names the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
		public static void ResetInputAxes() { lastFrame = new HashSet<KeyCode>(thisFrame); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		/// <summary>
		/// Preferences live in a tab-separated text file under persistentDataPath here, whereas
		/// Unity keeps them in a platform store such as the Windows registry or a macOS plist file.
		/// </summary>
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return values;
			}
		}
		/// Host call: drop the values held in memory, as a quit without saving does.
		internal static void Forget() { values = null; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "skyscraper-brawler");
		/// The host may point this at a folder; PlayerPrefs then reads its file from there.
		public static string persistentDataPath { get { return dataPath; } set { dataPath = value; PlayerPrefs.Forget(); } }
		public static int loadedLevel = -1;
		public static bool isQuitting;
		public static void LoadLevel(int index) { World.Load(index, true, null); }
		public static void LoadLevelAdditive(int index) { World.Load(index, false, null); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { AsyncOperation op = new AsyncOperation(); World.Load(index, false, op); return op; }
		/// The player writes PlayerPrefs to disk as it quits.
		public static void Quit() { isQuitting = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
	}

	public static class Screen
	{
		public static int width = 1920, height = 1080;
		public static bool lockCursor;
		/// <summary>
		/// A fixed pair of modes here, unlike Unity, which reports the modes the display supports.
		/// </summary>
		public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public static class Resources
	{
		/// Reads src/Assets/Resources as copied beside the build: a TextAsset per text file, a placeholder Sprite per image.
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }
		static readonly string[] images = { ".png", ".jpg", ".psd", ".tga" };

		/// <summary>
		/// Every image becomes a blank 64 by 64 texture, or a sprite over one, unlike Unity, which
		/// loads the image's own pixels.
		/// </summary>
		static Object Read(string file, Type type)
		{
			bool image = images.Contains(Path.GetExtension(file).ToLowerInvariant());
			Object o = null;
			if (type.IsAssignableFrom(typeof(TextAsset)) && !image) o = new TextAsset(File.ReadAllText(file));
			else if (type.IsAssignableFrom(typeof(Sprite)) && image) o = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			else if (type.IsAssignableFrom(typeof(Texture2D)) && image) o = new Texture2D(64, 64);
			if (o != null) o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Select(f => Read(f, type)).FirstOrDefault(o => o != null);
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => Read(f, typeof(T))).OfType<T>().ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class JsonUtility
	{
		/// Fills the public and [SerializeField] fields of an object from JSON, as the data assets are read.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) Fill(doc.RootElement, objectToOverwrite);
		}

		static void Fill(JsonElement e, object target)
		{
			foreach (JsonProperty p in e.EnumerateObject())
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					// Any instance field of that name is filled here, including private fields
					// without SerializeField, whereas Unity's JsonUtility fills only the fields it
					// serializes.
					System.Reflection.FieldInfo f = t.GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
					if (f == null) continue;
					f.SetValue(target, Value(p.Value, f.FieldType));
					break;
				}
		}

		static object Value(JsonElement e, Type type)
		{
			if (type == typeof(string)) return e.GetString();
			if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
			if (type.IsPrimitive) return type == typeof(bool) ? e.GetBoolean() : Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				JsonElement[] items = e.EnumerateArray().ToArray();
				Array a = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Value(items[i], type.GetElementType()), i);
				return a;
			}
			if (typeof(System.Collections.IList).IsAssignableFrom(type))
			{
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item, type.GetGenericArguments()[0]));
				return list;
			}
			object o = Activator.CreateInstance(type, true);
			Fill(e, o);
			return o;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		/// <summary>
		/// Draws nothing here, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
