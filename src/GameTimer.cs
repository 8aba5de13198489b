using UnityEngine;

[System.Serializable]
public class GameTimer
{
	public float end; // Time.time at Stop

	private float start;
	private bool running;

	public virtual void Start()
	{
		start = Time.time;
		running = true;
	}

	// stopping a stopped timer keeps the first stop time
	public virtual void Stop()
	{
		if (!running)
			return;
		end = Time.time;
		running = false;
	}

	public virtual long ElapsedMilliseconds()
	{
		float to = running ? Time.time : end;
		return (long)((to - start) * 1000f);
	}
}
