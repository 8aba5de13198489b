// The start: does the Unity player's part. It builds the scene, then plays the keys typed on
// standard input, a line at a time, and prints what the screen shows after each line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	static CentralController cc;
	static readonly Dictionary<string, string> keyNames = new Dictionary<string, string> { { "esc", "escape" }, { "shift", "left shift" } };

	public static void Main(string[] args)
	{
		Application.isEditor = args.Contains("--editor");
		PlayerPrefs.path = Path.Combine(Directory.GetCurrentDirectory(), "game.prefs");
		Start(Path.Combine(AppContext.BaseDirectory, "levels.txt"));
		Console.Write(Screen());
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Play(line);
			Console.Write(Screen());
		}
	}

	// Builds the scene and runs 0.3 s, so that the menu is there.
	public static CentralController Start(string levelsPath)
	{
		cc = Scene.Build(levelsPath);
		Pause();
		return cc;
	}

	// A line: keys held down together for a number of frames (default 1), then released for 0.3 s;
	// a bare number waits that many frames; "send NAME" is the host page's call.
	public static void Play(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
		if (words.Count == 2 && words[0] == "send")
		{
			cc.gameObject.SendMessage(words[1], null, SendMessageOptions.RequireReceiver);
			Frames(1);
			return;
		}
		int frames = 1;
		if (words.Count > 0 && int.TryParse(words[words.Count - 1], out frames))
			words.RemoveAt(words.Count - 1);
		else
			frames = 1;
		if (words.Count == 0)
		{
			Frames(frames);
			return;
		}
		foreach (var word in words)
			Input.keysHeld.Add(keyNames.TryGetValue(word, out var name) ? name : word);
		Frames(frames);
		Input.keysHeld.Clear();
		Pause();
	}

	static void Pause()
	{
		Frames((int)Math.Ceiling(0.3 * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60)));
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quitRequested; i++)
			Engine.RunFrame();
	}

	// The text picture of what the camera sees, the frame's GUI labels, the tooltips, the hint
	// shown, the sounds played since the last screen and the music that plays.
	public static string Screen()
	{
		var sb = new StringBuilder("========\n");
		sb.Append(Camera.main.Draw());
		foreach (var label in GUI.labels.Where(l => !string.IsNullOrEmpty(l)))
			sb.Append("--------\n").Append(label.Trim('\n')).Append('\n');
		sb.Append("--------\n");
		foreach (var tooltip in GameObject.FindGameObjectsWithTag("Tooltip"))
			sb.Append("tooltip: ").Append(tooltip.GetComponent<TextMesh>().text.Replace("\n", " ")).Append('\n');
		foreach (Transform hint in cc.hints.transform)
			if (cc.hints.active && hint.gameObject.active)
				sb.Append("hint: ").Append(hint.name).Append('\n');
		if (AudioSource.played.Count > 0)
			sb.Append("sounds: ").Append(string.Join(", ", AudioSource.played)).Append('\n');
		AudioSource.played.Clear();
		var music = cc.musicSource;
		sb.Append("music: ").Append(music.isPlaying ? music.clip.name : "none").Append(music.mute ? " (muted)" : "").Append('\n');
		return sb.ToString();
	}
}
