/*
 * Moves its object up one unit per second for lifespan seconds after each enable, then passes it
 * to the controller's UnspawnTooltip. It stays still until a controller is set.
 */
using UnityEngine;

[System.Serializable]
public class Tooltip : MonoBehaviour
{
	public float lifespan = 3;
	public CentralController cc;
	
	float awakeTime;
	
	public virtual void OnEnable()
	{
		awakeTime = Time.time;
	}
	
	public virtual void SetCentralController(CentralController cc)
	{
		this.cc = cc;
	}
	
	public virtual void Update()
	{
		if (cc == null) return;
		
		if (awakeTime + lifespan > Time.time)
		{
			transform.Translate(Vector3.up * Time.deltaTime);
		}
		else
		{
			cc.UnspawnTooltip(gameObject);
		}
	}
}
