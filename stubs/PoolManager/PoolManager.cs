// Plain stand-in for PoolManager (PathologicalGames: PoolManager, SpawnPool, PrefabPool): not the library itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    /// <summary>
    /// Keeps spawn pools by name in one static dictionary and reuses deactivated instances of each
    /// prefab. A SpawnPool registers itself on Awake and unregisters on OnDestroy, and Create adds
    /// a new pool at once. Spawn takes a despawned instance before making a new one, and Despawn
    /// deactivates an instance and returns it to its pool.
    /// </summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The pools by name. Asking for a name no pool has yet makes that pool (as the scene would hold it).</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>
        /// An unknown name makes and registers a new pool here, unlike PoolManager, whose indexer
        /// throws KeyNotFoundException for a name with no pool.
        /// </summary>
        public SpawnPool this[string key] => TryGetValue(key, out SpawnPool pool) ? pool : Create(key);

        public bool TryGetValue(string poolName, out SpawnPool pool)
        {
            if (pools.TryGetValue(poolName, out pool) && pool != null) return true;
            pools.Remove(poolName);
            pool = null;
            return false;
        }

        /// <summary>Makes a GameObject "&lt;poolName&gt;Pool" holding a new SpawnPool named poolName.</summary>
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName + "Pool");
            var pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }

        internal void Add(SpawnPool pool)
        {
            if (!string.IsNullOrEmpty(pool.poolName)) pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out SpawnPool had) && had == pool) pools.Remove(pool.poolName);
        }

        /// <summary>Destroys every pool's GameObject (and so its instances) and forgets the pools.</summary>
        public void DestroyAll()
        {
            foreach (SpawnPool pool in pools.Values) if (pool != null) Object.Destroy(pool.gameObject);
            pools.Clear();
        }
    }

    /// <summary>Instances of one prefab: those spawned and those despawned (inactive, kept for reuse).</summary>
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;
        public bool limitInstances, limitFIFO, cullDespawned;
        public int limitAmount = 100, cullAbove = 50, cullDelay = 60;
        public SpawnPool spawnPool { get; internal set; }
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        internal bool culling;

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
        public string prefabName => prefab.name;
        public int totalCount => spawned.Count + despawned.Count;
    }

    /// <summary>Spawns prefabs through UnityEngine.Object.Instantiate and reuses despawned instances.</summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Prefabs by name, one per prefab pool.</summary>
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        int made;

        public Transform group => transform;

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() { PoolManager.Pools.Remove(this); }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null) throw new ArgumentException("A prefab pool for " + prefabPool.prefabName + " already exists.");
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
            prefabs[prefabPool.prefabName] = prefabPool.prefab;
            for (int i = prefabPool.totalCount; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = Make(prefabPool);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pp in prefabPools) if (pp.prefab == prefab) return pp;
            return null;
        }

        public Transform Spawn(string prefabName)
        {
            if (!prefabs.TryGetValue(prefabName, out Transform prefab))
                throw new KeyNotFoundException("SpawnPool " + poolName + " has no prefab named " + prefabName);
            return Spawn(prefab, Vector3.zero, Quaternion.identity, null);
        }

        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform, Vector3.zero, Quaternion.identity, null);

        /// <summary>Takes a despawned instance of the prefab or makes a new one (the oldest spawned one is reused when
        /// the pool's limit is reached with limitFIFO; null without), activates it at pos/rot under parent (or
        /// the pool).</summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp == null) CreatePrefabPool(pp = new PrefabPool(prefab));
            pp.spawned.RemoveAll(t => t == null);
            pp.despawned.RemoveAll(t => t == null);

            Transform inst;
            if (pp.despawned.Count > 0) { inst = pp.despawned[0]; pp.despawned.RemoveAt(0); }
            else if (pp.limitInstances && pp.totalCount >= pp.limitAmount)
            {
                if (!pp.limitFIFO || pp.spawned.Count == 0) return null;
                inst = pp.spawned[0];
                pp.spawned.RemoveAt(0);
            }
            else inst = Make(pp);

            pp.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : group, false);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        Transform Make(PrefabPool pp)
        {
            GameObject go = Object.Instantiate(pp.prefab.gameObject);
            go.name = pp.prefabName + (++made).ToString("#000");
            go.transform.SetParent(group, false);
            return go.transform;
        }

        public bool IsSpawned(Transform instance)
        {
            if (instance == null) return false;
            foreach (PrefabPool pp in prefabPools) if (pp.spawned.Contains(instance)) return true;
            return false;
        }

        /// <summary>Deactivates the instance under the pool and keeps it for reuse; with cullDespawned, despawned
        /// instances above cullAbove are destroyed cullDelay seconds later.</summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (!pp.spawned.Remove(instance)) continue;
                pp.despawned.Add(instance);
                instance.gameObject.SetActive(false);
                instance.SetParent(group, false);
                if (pp.cullDespawned && !pp.culling && pp.despawned.Count > pp.cullAbove && isActiveAndEnabled)
                    StartCoroutine(Cull(pp));
                return;
            }
            Debug.LogError(string.Format("SpawnPool {0}: {1} was not spawned by this pool.", poolName, instance == null ? "null" : instance.name));
        }

        IEnumerator Cull(PrefabPool pp)
        {
            pp.culling = true;
            yield return new WaitForSeconds(pp.cullDelay);
            while (pp.despawned.Count > pp.cullAbove && pp.despawned.Count > 0)
            {
                Transform inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
                if (inst != null) Destroy(inst.gameObject);
            }
            pp.culling = false;
        }
    }
}
