// Stand-in for the PathologicalGames PoolManager plug-in: named pools that clone prefabs, reuse despawned clones and send OnSpawned/OnDespawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	// The pools in the scene by name; a name with no pool fails (KeyNotFoundException).
	public class SpawnPoolsDict : Dictionary<string, SpawnPool> { }

	public class PrefabPool
	{
		public Transform prefab;
		internal List<Transform> spawned = new List<Transform>();
		internal List<Transform> despawned = new List<Transform>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

		void Awake()
		{
			if (poolName == "") poolName = gameObject.name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool pool;
			if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(string prefabName)
		{
			PrefabPool pp = _perPrefabPoolOptions.Find(p => p.prefab != null && p.prefab.name == prefabName);
			return pp == null ? null : Spawn(pp.prefab);
		}

		public Transform Spawn(Transform prefab)
		{
			PrefabPool pp = _perPrefabPoolOptions.Find(p => p.prefab == prefab);
			if (pp == null)
			{
				pp = new PrefabPool { prefab = prefab };
				_perPrefabPoolOptions.Add(pp);
			}
			Transform inst;
			if (pp.despawned.Count > 0)
			{
				inst = pp.despawned[pp.despawned.Count - 1];
				pp.despawned.RemoveAt(pp.despawned.Count - 1);
			}
			else
			{
				inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
				inst.parent = transform;
			}
			pp.spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			PrefabPool pp = _perPrefabPoolOptions.Find(p => p.spawned.Contains(instance));
			if (pp == null) return;
			pp.spawned.Remove(instance);
			pp.despawned.Add(instance);
			instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
		}

		public bool IsSpawned(Transform instance)
		{
			return _perPrefabPoolOptions.Exists(p => p.spawned.Contains(instance));
		}

		public void DespawnAll()
		{
			foreach (PrefabPool pp in _perPrefabPoolOptions)
				foreach (Transform t in pp.spawned.ToArray()) Despawn(t);
		}
	}
}
