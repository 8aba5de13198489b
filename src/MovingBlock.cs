using UnityEngine;

// Rises height units above where it was placed and back down, until it is selected and falls.
public class MovingBlock : MonoBehaviour
{
	public int height = 1;
	public float speed = 1;

	private Vector3 origin;
	private float elapsed;

	// the pool places the block before activating it
	public virtual void OnEnable()
	{
		origin = transform.position;
		elapsed = 0;
	}

	public virtual void Update()
	{
		// once selected, physics takes over
		if (!rigidbody.isKinematic)
			return;

		elapsed += Time.deltaTime;
		Vector3 pos = origin;
		pos.y = origin.y + Mathf.PingPong(elapsed * speed, height);
		transform.position = pos;
	}
}
