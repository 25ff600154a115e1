// Stand-in for the Unity engine: time, input devices, cursor, application, logging, prefs and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time => (float)Host.time;
	}

	public enum KeyCode { None, F, P, UpArrow, DownArrow }

	/// <summary>The host sets buttons (virtual buttons, key names, "mouse0") and axes between frames.</summary>
	public static class Input
	{
		static HashSet<string> down = new HashSet<string>(), before = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; set; } = new Vector3(960, 540, 0);

		public static void SetButton(string name, bool pressed) { if (pressed) down.Add(name); else down.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame() { before = new HashSet<string>(down); }
		internal static void Clear() { down.Clear(); before.Clear(); axes.Clear(); }

		/// <summary>
		/// A name that was never set reads as not pressed here; Unity throws an ArgumentException
		/// for a virtual button that is not set up in its input settings.
		/// </summary>
		public static bool GetButton(string name) => down.Contains(name);
		public static bool GetButtonDown(string name) => down.Contains(name) && !before.Contains(name);
		public static bool GetButtonUp(string name) => !down.Contains(name) && before.Contains(name);
		/// <summary>
		/// An axis that was never set reads 0 here; Unity throws an ArgumentException for an axis
		/// that is not set up in its input settings.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
		public static bool GetKey(KeyCode key) => GetButton(key.ToString());
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
		public static bool GetMouseButton(int button) => GetButton("mouse" + button);
		public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse" + button);
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogWarning(object message) => Write(message, LogType.Warning);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace);

		static void Write(object message, LogType type, string stack = "")
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Raise(text, stack, type);
		}
	}

	public sealed class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Raise(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FirstPersonPuzzle");
		/// <summary>Settable by the host.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set => dataPath = value;
		}

		public static void Quit() { Host.quitRequested = true; }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			Host.pendingOps.Add(op);
			SceneManagement.SceneManager.LoadScene(index);
			return op;
		}
	}

	/// <summary>Kept in a file in the data folder, written on every change, read again when the folder changes.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values()
		{
			string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
			if (loadedFrom != file)
			{
				loadedFrom = file;
				values = File.Exists(file)
					? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
					: new Dictionary<string, string>();
			}
			return values;
		}

		static void Set(string key, string value)
		{
			Values()[key] = value;
			File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value));
		}

		public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out string s) && int.TryParse(s, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		/// <summary>
		/// A value saved with a literal backslash followed by n reads back as a line break here;
		/// Unity gives back the string exactly as it was set.
		/// </summary>
		public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out string s) ? s.Replace("\\n", "\n") : defaultValue;
		public static void SetString(string key, string value) => Set(key, value.Replace("\n", "\\n"));
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads at the start of the next frame.</summary>
		public static void LoadScene(int buildIndex) { Host.pendingScene = buildIndex; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveListener(UnityAction a) { listeners.RemoveAll(l => l.Equals(a)); }
		/// <summary>Calls the listeners present when it began, in the order added.</summary>
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.PostProcessing
{
	/// <summary>Stand-in for the post-processing package's helper.</summary>
	public static class GraphicsUtils
	{
		public static void Destroy(Object obj) { Object.Destroy(obj); }
	}
}
