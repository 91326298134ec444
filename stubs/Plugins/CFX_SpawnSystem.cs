// Stand-in for the Cartoon FX plug-in's CFX_SpawnSystem: a pool of effect instances per prefab. GetNextObject hands out
// an idle instance of the prefab (making one when all are in use); UnloadObjects destroys the pool.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
	static CFX_SpawnSystem instance;

	readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>The scene's spawn system, made on first use when the scene has none.</summary>
	public static CFX_SpawnSystem Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("CFX_SpawnSystem").AddComponent<CFX_SpawnSystem>();
			return instance;
		}
	}

	void Awake() { if (instance == null) instance = this; }

	/// <summary>An inactive instance of the prefab, activated when asked; null for no prefab.</summary>
	public GameObject GetNextObject(GameObject sourceObj, bool activateObject)
	{
		if (sourceObj == null) return null;
		List<GameObject> pool;
		if (!pools.TryGetValue(sourceObj, out pool)) pools[sourceObj] = pool = new List<GameObject>();
		pool.RemoveAll(o => o == null);

		GameObject next = pool.Find(o => !o.activeSelf);
		if (next == null)
		{
			next = (GameObject)Instantiate(sourceObj);
			next.SetActive(false);
			pool.Add(next);
		}
		next.SetActive(activateObject);
		return next;
	}

	public void UnloadObjects()
	{
		foreach (List<GameObject> pool in pools.Values)
			foreach (GameObject o in pool)
				if (o != null) Destroy(o);
		pools.Clear();
	}
}
