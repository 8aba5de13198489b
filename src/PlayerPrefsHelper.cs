/*
 * Stores the saved game's level, bombs and zooms, and keeps a separate bombs and zooms record per
 * level.
 */
using UnityEngine;

// The saved game, plus the bombs and zooms each level began with.
public static class PlayerPrefsHelper
{
	private const string levelKey = "SavedLevel";
	private const string bombsKey = "SavedBombs";
	private const string zoomsKey = "SavedZooms";

	public static bool HasSavedGame()
	{
		// Only the level key decides whether a saved game exists.
		return PlayerPrefs.HasKey(levelKey);
	}

	public static int GetSavedLevel()
	{
		// With nothing saved this returns 0.
		return PlayerPrefs.GetInt(levelKey);
	}

	public static int GetSavedBombs()
	{
		return PlayerPrefs.GetInt(bombsKey);
	}

	public static int GetSavedZooms()
	{
		return PlayerPrefs.GetInt(zoomsKey);
	}

	public static int GetSavedBombs(int level, int ifNone)
	{
		// The per-level key is "Bombs" plus the level, such as "Bombs3"; ifNone is returned when
		// it is absent.
		return PlayerPrefs.GetInt("Bombs" + level, ifNone);
	}

	public static int GetSavedZooms(int level, int ifNone)
	{
		return PlayerPrefs.GetInt("Zooms" + level, ifNone);
	}

	/// <summary>
	/// Writes both the current values and that level's record, then Save writes the prefs file.
	/// </summary>
	public static void SaveGame(int level, int bombs, int zooms)
	{
		PlayerPrefs.SetInt(levelKey, level);
		PlayerPrefs.SetInt(bombsKey, bombs);
		PlayerPrefs.SetInt(zoomsKey, zooms);
		PlayerPrefs.SetInt("Bombs" + level, bombs);
		PlayerPrefs.SetInt("Zooms" + level, zooms);
		PlayerPrefs.Save();
	}
}
