using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of copies, one per prefab, so projectiles and effects are reused instead of instantiated
/// and destroyed at every shot.
/// </summary>
public class ObjectPoolManager {
	
	// Inactive copies waiting for reuse, by prefab.
	static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	// The prefab each copy came from.
	static Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();
	
	/// <summary>
	/// A reused copy is placed, activated and, when activate is set, gets Activate on its
	/// IPoolables (Weapon passes false to set the fuze first and activate it itself). A new copy
	/// activates itself in its own Start/Init, so it gets no Activate here, and is deactivated
	/// again when activate is not set.
	/// </summary>
	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation, bool activate = true) {
		List<GameObject> pool;
		if(!pools.TryGetValue(prefab, out pool)) {
			pool = new List<GameObject>();
			pools.Add(prefab, pool);
		}
		while(pool.Count > 0) {
			GameObject obj = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			// Copies destroyed by a level load are dropped.
			if(obj == null) {
				prefabs.Remove(obj);
				continue;
			}
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
			if(activate)
				obj.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
			return obj;
		}
		GameObject copy = (GameObject) Object.Instantiate(prefab, position, rotation);
		prefabs.Add(copy, prefab);
		if(!activate)
			copy.BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
		return copy;
	}
	
	/// <summary>
	/// Deactivates the copy back into its pool; an object the pool did not create is only
	/// deactivated.
	/// </summary>
	public static void DestroyPooled(GameObject obj) {
		obj.BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
		obj.SetActive(false);
		GameObject prefab;
		if(prefabs.TryGetValue(obj, out prefab))
			pools[prefab].Add(obj);
	}
}
