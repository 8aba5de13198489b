using System;
using System.Collections.Generic;
using UnityEngine;

// Keeps copies of a prefab and reuses them by activating and deactivating them.
public class GameObjectPool
{
	private GameObject prefab;
	private Action<GameObject> onCreate;
	private bool recursive;
	private List<GameObject> objects = new List<GameObject>();

	public GameObjectPool(GameObject prefab, int initialCount, Action<GameObject> onCreate, bool recursive)
	{
		this.prefab = prefab;
		this.onCreate = onCreate;
		this.recursive = recursive;
		for (int i = 0; i < initialCount; i++)
			Create();
	}

	public virtual GameObject Spawn(Vector3 position, Quaternion rotation)
	{
		GameObject obj = null;
		foreach (GameObject o in objects)
		{
			if (!o.active)
			{
				obj = o;
				break;
			}
		}
		if (obj == null)
			obj = Create();

		obj.transform.position = position;
		obj.transform.rotation = rotation;
		SetActive(obj, true);
		return obj;
	}

	// false when the object isn't one of ours or is already put away
	public virtual bool Unspawn(GameObject obj)
	{
		if (obj == null || !objects.Contains(obj) || !obj.active)
			return false;
		SetActive(obj, false);
		return true;
	}

	public virtual void UnspawnAll()
	{
		foreach (GameObject obj in objects)
			SetActive(obj, false);
	}

	public virtual void ForEach(Action<GameObject> action, bool activeOnly)
	{
		foreach (GameObject obj in objects)
		{
			if (!activeOnly || obj.active)
				action(obj);
		}
	}

	private GameObject Create()
	{
		// the copy is active and awake here, so onCreate can rely on its Awake/OnEnable
		GameObject obj = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		objects.Add(obj);
		if (onCreate != null)
			onCreate(obj);
		SetActive(obj, false);
		return obj;
	}

	private void SetActive(GameObject obj, bool active)
	{
		if (recursive)
			obj.SetActiveRecursively(active);
		else
			obj.active = active;
	}
}
