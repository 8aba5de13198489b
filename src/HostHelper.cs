using UnityEngine;

// Talks to the web page hosting the game and remembers the highest level completed.
public class HostHelper : MonoBehaviour
{
	private const string highestLevelKey = "HighestLevelCompleted";

	// level is 1-based; 0 at a new game
	public virtual void LevelComplete(int level, long milliseconds)
	{
		Application.ExternalCall("LevelComplete", level, milliseconds);
		if (level > GetHighestLevelCompleted())
		{
			PlayerPrefs.SetInt(highestLevelKey, level);
			PlayerPrefs.Save();
		}
	}

	// a level can be skipped once it has been completed
	public virtual bool CanSkipLevel(int level)
	{
		return level > 0 && level <= GetHighestLevelCompleted();
	}

	public virtual void GotHoverboard()
	{
		Application.ExternalCall("GotHoverboard");
	}

	public virtual string GetDiagnostics()
	{
		return "level " + GetHighestLevelCompleted() + "\nquality " + QualitySettings.GetQualityLevel() + "\n" + Application.targetFrameRate + " fps";
	}

	private int GetHighestLevelCompleted()
	{
		return PlayerPrefs.GetInt(highestLevelKey, 0);
	}
}
