using UnityEngine;

/// <summary>
/// Log severity levels used by the object pool logging.
/// </summary>
public enum eLogType {
	TYPE_DEFAULT,
	TYPE_ERROR,
	TYPE_WARNING
}

/// <summary>
/// Game modes; SalipManager doubles overtaking bonus only in TWO_WAY.
/// </summary>
public enum eGameMode {
	FUEL,
	RUSH,
	TWO_WAY
}

public enum eGameState {
	STATE_PLAYING,
	STATE_PAUSE,
	STATE_OVER
}

/// <summary>
/// A pool of copies per prefab. Spawn reuses a recycled copy of the prefab when there is one, else
/// instantiates one; Recycle switches a copy off and keeps it for the next Spawn.
/// </summary>
public static class ObjectPoolExtensions {
	static readonly System.Collections.Generic.Dictionary<GameObject, GameObject> prefabOf = new System.Collections.Generic.Dictionary<GameObject, GameObject>();
	static readonly System.Collections.Generic.Dictionary<GameObject, System.Collections.Generic.List<GameObject>> recycled = new System.Collections.Generic.Dictionary<GameObject, System.Collections.Generic.List<GameObject>>();

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component {
		GameObject copy = null;
		System.Collections.Generic.List<GameObject> list;
		if (recycled.TryGetValue(prefab.gameObject, out list)) {
			// Copies destroyed with their scene are dropped.
			list.RemoveAll(o => o == null);
			if (list.Count > 0) {
				copy = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
			}
		}
		if (copy == null) {
			copy = Object.Instantiate(prefab.gameObject);
			prefabOf[copy] = prefab.gameObject;
		}
		copy.transform.position = position;
		copy.SetActive(true);
		return copy.GetComponent<T>();
	}

	public static void Recycle<T>(this T obj) where T : Component {
		GameObject go = obj.gameObject;
		GameObject prefab;
		if (!prefabOf.TryGetValue(go, out prefab)) {
			// Not made by the pool.
			Object.Destroy(go);
			return;
		}
		if (!recycled.ContainsKey(prefab)) {
			recycled[prefab] = new System.Collections.Generic.List<GameObject>();
		}
		if (recycled[prefab].Contains(go)) {
			return;
		}
		go.SetActive(false);
		recycled[prefab].Add(go);
	}
}
