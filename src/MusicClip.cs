using UnityEngine;

[System.Serializable]
public class MusicClip
{
	public AudioClip clip;
	public float volume = 1;
	public int startLevel; // 1-based level where this music begins
}
