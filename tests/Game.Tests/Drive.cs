// Shared by the tests: each starts the game with the start's own code and a prefs file of its
// own, then drives it with keys through the start's input path and reads what the screen shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();
	protected readonly StringWriter console = new StringWriter();
	readonly TextWriter stdout = Console.Out;
	protected CentralController cc;

	protected GameTest()
	{
		File.Delete(prefs);
		Console.SetOut(console);
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		Application.isEditor = false;
		File.Delete(prefs);
	}

	// The main menu is up when it returns.
	protected CentralController Start(bool editor = false)
	{
		PlayerPrefs.path = prefs;
		Application.isEditor = editor;
		return cc = Program.Start(Path.Combine(AppContext.BaseDirectory, "levels.txt"));
	}

	// In editor mode: a new game, then L up to the level of that index, each one active.
	protected void GoTo(int index)
	{
		Start(true);
		Play("n", "100");
		Skip(index);
	}

	protected static void Skip(int levels)
	{
		for (int i = 0; i < levels; i++)
			Play("l", "100");
	}

	protected static string Play(params string[] lines)
	{
		foreach (var line in lines)
			Program.Play(line);
		return Program.Screen();
	}

	// Frames with keys held, fed to the same Input as the start's.
	protected static void Frames(int count, params string[] keys)
	{
		for (int i = 0; i < count; i++)
		{
			Input.keysHeld.UnionWith(keys);
			Engine.RunFrame();
		}
		Input.keysHeld.Clear();
	}

	// Runs frames with keys held until done (at most max frames).
	protected static bool Until(Func<bool> done, int max = 1500, params string[] keys)
	{
		for (int i = 0; i < max && !done(); i++)
			Frames(1, keys);
		return done();
	}

	protected PlangmanController P => cc.plangmanController;
	protected Vector3 Pos => cc.plangman.transform.position;
	protected static int Zoom => ((CameraScrolling)Camera.main.GetComponent(typeof(CameraScrolling))).GetZoom();
	protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	protected static string Text(GameObject o) => ((TextMesh)o.transform.Find("Text").GetComponent(typeof(TextMesh))).text;
	protected static GameObject Block(string tag, char c) => Tagged(tag).First(o => Text(o) == c.ToString());
	protected static GameObject At(int x) => Tagged("Letter").First(o => Mathf.RoundToInt(o.transform.position.x) == x);
	protected static string Picture(string screen) => screen.Substring(0, screen.IndexOf("--------"));
	protected string Word => console.ToString().Split('\n').Last(l => l.StartsWith("Word: ")).Substring(6).Trim();

	// Holds an arrow until the player is about to reach x, then lets it stop; again if it missed.
	protected void WalkTo(float x)
	{
		for (int i = 0; i < 8 && Math.Abs(x - Pos.x) > 0.2f; i++)
		{
			bool right = x > Pos.x;
			for (int n = 0; n < 600 && (x > Pos.x) == right && Math.Abs(x - Pos.x) > P.movement.speed / 12 + 0.05f; n++)
				Frames(1, right ? "right" : "left");
			Frames(30);
		}
	}

	// Jumps up high, then moves over to x and lands there (on a block one or two units higher).
	protected void HopTo(float x)
	{
		Frames(14, "up");
		bool right = x > Pos.x;
		for (int n = 0; n < 60 && (x > Pos.x) == right && Math.Abs(x - Pos.x) > 0.4f; n++)
			Frames(1, "up", right ? "right" : "left");
		Frames(40);
		WalkTo(x);
	}

	// Walks to x, then nudges right a little at a time until the ground is gone.
	protected void StepOff(float x)
	{
		WalkTo(x);
		for (int i = 0; i < 300 && P.IsGrounded(); i++)
			Frames(1, i % 5 == 0 ? new[] { "right" } : new string[0]);
	}

	protected string Select(GameObject block)
	{
		WalkTo(block.transform.position.x);
		return Play("space");
	}

	// Selects each letter of the word, left to right.
	protected string Solve(string word)
	{
		string screen = null;
		foreach (var letter in Tagged("Letter").Where(o => word.Contains(Text(o))).OrderBy(o => o.transform.position.x).ToList())
			screen = Select(letter);
		return screen;
	}
}
