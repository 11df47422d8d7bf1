// Stand-in for the TrashMan object pool: spawn reuses an inactive instance of the prefab or makes
// one, and activates it; despawn deactivates an instance and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

public class TrashMan
{
	private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject spawn(GameObject prefab)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		// Instances destroyed with their scene compare equal to null and are dropped.
		pool.RemoveAll(instance => instance == null);
		GameObject result = pool.Find(instance => !instance.activeSelf);
		if (result == null)
		{
			result = Object.Instantiate(prefab);
			pool.Add(result);
		}
		result.SetActive(true);
		return result;
	}

	public static void despawn(GameObject go)
	{
		if (go != null)
		{
			go.SetActive(false);
		}
	}
}
