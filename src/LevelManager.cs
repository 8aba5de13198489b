using System.Collections.Generic;
using UnityEngine;

// Levels file format: the levels in order. Each level is its rows of cells as they are, one
// character a cell, the top row first. A line that starts with '-' separates one level from the
// next.
public class LevelManager
{
	private List<string> levels = new List<string>();

	public LevelManager(string levelsText)
	{
		string[] lines = levelsText.Replace("\r", "").TrimEnd('\n').Split('\n');
		var rows = new List<string>();
		foreach (string line in lines)
		{
			if (line.StartsWith("-"))
				CloseLevel(rows);
			else
				rows.Add(line);
		}
		CloseLevel(rows);
	}

	private void CloseLevel(List<string> rows)
	{
		if (rows.Count == 0)
			return;
		levels.Add(string.Join("\n", rows.ToArray()));
		rows.Clear();
	}

	public virtual int GetNumberOfLevels()
	{
		return levels.Count;
	}

	public virtual string GetLevelText(int index)
	{
		return levels[index];
	}

	// guessedLastAttempt: pick a different word if there is one
	public virtual string GetWord(int levelIndex, string currentWord, bool guessedLastAttempt)
	{
		string[] entry = StringResources.storyAndWords[levelIndex];
		var words = new List<string>();
		var otherWords = new List<string>();
		for (int i = 1; i < entry.Length; i++)
		{
			words.Add(entry[i]);
			if (entry[i] != currentWord)
				otherWords.Add(entry[i]);
		}

		if (guessedLastAttempt)
		{
			if (otherWords.Count > 0)
				return otherWords[Random.Range(0, otherWords.Count)];
			return words[Random.Range(0, words.Count)];
		}

		if (words.Contains(currentWord))
			return currentWord;
		return words[Random.Range(0, words.Count)];
	}
}
