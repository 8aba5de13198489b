using UnityEngine;

// Follows a target in x/y; the zoom sets how far back the camera stands (farther shows more).
public class CameraScrolling : MonoBehaviour
{
	public static int defaultZoom = 5;
	public static int maxZoom = 10;

	public float distance = 6; // from the z=0 plane at zoom 0
	public float distancePerZoom = 2;
	public float springiness = 4;

	private int zoom = defaultZoom;
	private Transform target;

	public virtual int GetZoom()
	{
		return zoom;
	}

	public virtual bool TryZoomIn(int units)
	{
		if (zoom <= 0)
			return false;
		zoom = Mathf.Max(0, zoom - units);
		return true;
	}

	public virtual bool TryZoomOut(int units)
	{
		if (zoom >= maxZoom)
			return false;
		zoom = Mathf.Min(maxZoom, zoom + units);
		return true;
	}

	// false when z was out of range (it is clamped)
	public virtual bool TrySetZoom(int z)
	{
		zoom = Mathf.Clamp(z, 0, maxZoom);
		return z >= 0 && z <= maxZoom;
	}

	public virtual void ResetZoom()
	{
		zoom = defaultZoom;
	}

	public virtual bool IsMinZoomed()
	{
		return zoom <= 0;
	}

	public virtual bool IsMaxZoomed()
	{
		return zoom >= maxZoom;
	}

	// null target: stay put in x/y
	public virtual void SetTarget(Transform target, bool snap)
	{
		this.target = target;
		if (snap && target != null)
			transform.position = GetGoalPosition();
	}

	public virtual void LateUpdate()
	{
		transform.position = Vector3.Lerp(transform.position, GetGoalPosition(), Time.deltaTime * springiness);
	}

	private Vector3 GetGoalPosition()
	{
		Vector3 goal = transform.position;
		if (target != null)
		{
			goal.x = target.position.x;
			goal.y = target.position.y;
		}
		goal.z = -(distance + zoom * distancePerZoom);
		return goal;
	}
}
