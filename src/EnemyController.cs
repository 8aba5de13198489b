/*
 * Moves an enemy along its platform each frame once Spawn has given it the controller, and reports
 * contact with the player to that controller as either a stomp or a hit.
 */
using UnityEngine;

// Walks back and forth along its platform, turning at walls and edges.
public class EnemyController : MonoBehaviour
{
	public float speed = 1.5f;

	private CentralController cc;
	private Vector3 direction = Vector3.right;

	public virtual void Spawn(CentralController cc)
	{
		this.cc = cc;
		direction = Vector3.right;
	}

	public virtual void Update()
	{
		// Until Spawn is called the enemy neither moves nor touches the player.
		if (cc == null)
			return;

		Vector3 pos = transform.position;
		Transform player = cc.plangman.transform;
		RaycastHit hit;
		// A wall is anything within 0.6 units ahead, other than the player.
		bool wallAhead = Physics.Raycast(pos, direction, out hit, 0.6f) && hit.transform != player;
		// An edge is found by probing 0.55 units ahead and casting down one unit; no hit means no
		// floor.
		bool edgeAhead = !Physics.Raycast(pos + direction * 0.55f, Vector3.down, out hit, 1f);
		// On a turn the enemy does not move that frame.
		if (wallAhead || edgeAhead)
			direction = -direction;
		else
			transform.position = pos + direction * (speed * Time.deltaTime);

		Vector3 d = player.position - transform.position;
		// Contact is within 1.05 in both x and y; for example, the player 0.8 above is a stomp and
		// 0.3 above is a hit.
		if (cc.plangman.active && Mathf.Abs(d.x) < 1.05f && Mathf.Abs(d.y) < 1.05f)
		{
			// the player landed on it from above
			if (d.y > 0.5f)
				cc.OnEnemySmash(gameObject, true);
			else
				cc.OnPlayerHitEnemy(gameObject);
		}
	}
}
