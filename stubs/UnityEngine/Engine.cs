// Stand-in for the Unity engine: the player loop that runs frames, with time, input, application
// and quality settings, and PlayerPrefs kept in a plain text file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public double resumeTime;
			public int resumeFrame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool awake;
		static int frame;
		static double time;

		// Forgets the scene and the clock, for a fresh start.
		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			awake = false;
			frame = 0;
			time = 0;
			Time.time = Time.deltaTime = 0;
			Application.targetFrameRate = -1;
			Application.quitRequested = false;
			QualitySettings.SetQualityLevel(0);
			Input.keysHeld.Clear();
			Input.EndFrame();
		}

		// One frame: time, physics, Update, coroutines, LateUpdate, OnGUI. The scene made before the
		// first frame wakes at its start, in the order made.
		public static void RunFrame()
		{
			if (!awake)
			{
				awake = true;
				foreach (var go in objects.ToArray())
					if (go.inScene && go.activeSelf)
						go.Wake();
			}
			frame++;
			Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			time += Time.deltaTime;
			Time.time = (float)time;
			Physics.Step();
			var behaviours = Running();
			foreach (var b in behaviours)
				if (!b.started && b.gameObject.activeSelf)
				{
					b.started = true;
					b.Call("Start");
				}
			foreach (var b in behaviours)
				if (b.gameObject.activeSelf)
					b.Call("Update");
			foreach (var c in coroutines.ToArray())
				if (coroutines.Contains(c) && frame >= c.resumeFrame && time >= c.resumeTime)
					Step(c);
			foreach (var b in Running())
				b.Call("LateUpdate");
			GUI.labels.Clear();
			foreach (var b in Running())
				b.Call("OnGUI");
			Input.EndFrame();
		}

		static List<MonoBehaviour> Running() { return Active<MonoBehaviour>().ToList(); }

		// Runs to the first yield at once, then resumes after Update once its wait is over.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
		}

		static void Step(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return;
			}
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeFrame = frame + 1;
			c.resumeTime = time + (wait == null ? 0 : wait.seconds) - 1e-6;
		}

		internal static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (var o in objects)
				if (o.inScene && o.activeSelf)
					foreach (var c in o.components)
						if (c is T t)
							yield return t;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
	}

	public enum KeyCode { Escape, LeftWindows, RightWindows, LeftCommand, RightCommand }

	public static class Input
	{
		// Stand-in: fed by whoever runs the frames: the keys held in this frame (Unity's key names, as
		// "left", "space", "escape", "left shift", "a"), the buttons' keys and the axes' keys.
		public static readonly HashSet<string> keysHeld = new HashSet<string>();
		public static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>();
		public static readonly Dictionary<string, (string[] negative, string[] positive)> axes = new Dictionary<string, (string[], string[])>();
		static HashSet<string> lastHeld = new HashSet<string>();

		internal static void EndFrame() { lastHeld = new HashSet<string>(keysHeld); }

		public static bool GetKey(string name) { return keysHeld.Contains(name); }

		public static bool GetKey(KeyCode key)
		{
			return GetKey(key.ToString().ToLowerInvariant());
		}

		public static bool GetButton(string buttonName) { return Keys(buttonName).Any(keysHeld.Contains); }

		public static bool GetButtonDown(string buttonName)
		{
			return GetButton(buttonName) && !Keys(buttonName).Any(lastHeld.Contains);
		}

		public static float GetAxisRaw(string axisName)
		{
			if (!axes.TryGetValue(axisName, out var keys))
				throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return (keys.positive.Any(GetKey) ? 1 : 0) - (keys.negative.Any(GetKey) ? 1 : 0);
		}

		static string[] Keys(string buttonName)
		{
			if (!buttons.TryGetValue(buttonName, out var keys))
				throw new ArgumentException("Input Button " + buttonName + " is not setup.");
			return keys;
		}
	}

	public static class Application
	{
		public static bool isEditor;
		public static bool isWebPlayer { get { return false; } }
		public static int targetFrameRate = -1;
		// Stand-in: set by Quit, for whoever runs the frames.
		public static bool quitRequested;

		public static void Quit() { quitRequested = true; }

		// The host page's functions: the call is printed as one line.
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}

	public enum QualityLevel { Fastest, Fast }

	public static class QualitySettings
	{
		static int level;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Screen
	{
		public static int width { get { return 800; } }
		public static int height { get { return 500; } }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;

		// Stand-in: the plain text file ("key=value" lines) that keeps the prefs; setting it loads it.
		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values.Clear();
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file))
					{
						var parts = line.Split('=');
						values[parts[0]] = int.Parse(parts[1]);
					}
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out var v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}
}
