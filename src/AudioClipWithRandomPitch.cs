using UnityEngine;

// A sound that plays at a slightly different pitch each time.
[System.Serializable]
public class AudioClipWithRandomPitch
{
	public AudioClip clip;
	public float volume = 1;
	public float minPitch = 0.9f, maxPitch = 1.1f;

	public virtual void Play(AudioSource source)
	{
		source.pitch = Random.Range(minPitch, maxPitch);
		source.PlayOneShot(clip, volume);
	}
}
