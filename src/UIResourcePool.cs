/*
 * Wraps one PathologicalGames SpawnPool for UI objects. Static Spawn and Despawn forward to the
 * first instance that woke. Spawned transforms are moved under this component, and despawned ones
 * go back under the pool before being returned.
 */
using UnityEngine;
using UnityEngine.Events;
using PathologicalGames;

public class UIResourcePool : MonoBehaviour
{
    private static UIResourcePool _instance;

    private PathologicalGames.SpawnPool _pool;

    /// <summary>
    /// Each read of Pool_Uid increments first, so the first pool is named UI_ResourcePool_1.
    /// </summary>
    private static int uid = 0;
    private static int Pool_Uid
    {
        get
        {
            return ++uid;
        }
    }

    void Awake()
    {
        // Only the first instance becomes _instance. A later instance's Awake calls CreatePool on
        // the existing one, which already has a pool, so it builds nothing.
        if (_instance == null)
        {
            _instance = this;
        }
        _instance.CreatePool();
    }

    private void CreatePool()
    {
        if (_pool == null)
        {
            GameObject go = new GameObject(string.Format("UI_ResourcePool_{0}", Pool_Uid) );
            _pool = go.AddComponent<PathologicalGames.SpawnPool>();
            _pool.poolName = go.name;
            _pool.transform.SetParent(this.transform);
            _pool.transform.localScale = Vector3.one;
        }
    }

    public static Transform Spawn(GameObject prefab)
    {
        if(_instance == null || prefab == null)
            return null;

        Transform resourceTransform = _instance.Spawn_Internal(prefab);
        if (resourceTransform == null)
            return null;

        return resourceTransform;
    }
    private Transform Spawn_Internal(GameObject prefab)
    {
        if (prefab == null)
            return null;

        Transform trans = _pool.Spawn(prefab);
        // The spawned object is reparented from the pool's transform to this component's
        // transform.
        trans.transform.SetParent(this.transform);

        return trans;
    }

    public static void Despawn(Transform trans)
    {
        if (_instance == null)
            return;
        _instance.Despawn_Internal(trans);
    }
    private void Despawn_Internal(Transform trans)
    {
        if (trans == null)
            return;

        // Transforms this pool did not spawn are ignored.
        if (!_pool.IsSpawned(trans))
            return;
        // The transform goes back under the pool's transform before Despawn, reversing the
        // reparent done in Spawn_Internal.
        trans.SetParent(_pool.transform);
        _pool.Despawn(trans);
    }
}
