/*
 * Wraps one SpawnPool behind a lazily created singleton so callers can spawn prefab instances at
 * the scene root and hand them back for reuse. Awake builds the pool as a child object, Spawn
 * detaches each instance from it, and Despawn reattaches the instance before returning it to the
 * pool.
 */
using PathologicalGames;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{

    // Instance
    private static ResourceManager _instance;
    public static ResourceManager Instance
    {
        get
        {
            // The first access creates a host GameObject, and AddComponent runs Awake at once, so
            // the pool exists before the getter returns.
            if (_instance == null)
            {
                GameObject go = new GameObject("~ResourceManager");
                _instance = go.AddComponent<ResourceManager>();
            }

            return _instance;
        }
    }

    // Pool
    private SpawnPool _pool;
    private static int uid;
    private static int Pool_Uid
    {
        get
        {
            // Pre-increment: the first read yields 1 and the next yields 2, so each pool name gets
            // its own suffix, such as ResourcePool_1.
            return ++uid;
        }
    }
    private void Awake()
    {
        if (_pool == null)
        {
            var go = new GameObject(string.Format("ResourcePool_{0}", Pool_Uid));
            _pool = go.AddComponent<SpawnPool>();
            _pool.poolName = go.name;
            _pool.transform.SetParent(this.transform);
        }
    }

    public Transform Spawn(GameObject prefab)
    {
        // Check prefab
        if (prefab == null)
        {
            Debug.LogError("Invalid Prefab");
            return null;
        }

        // The instance is moved to the scene root below.
        var trans = _pool.Spawn(prefab);
        if (trans == null)
        {
            Debug.LogError("Failed to Spawn Resource");
            return null;
        }

        // Fit ParentTransform
        trans.transform.SetParent(null);

        return trans;
    }

    public void Despawn(Transform trans)
    {
        // Check trans
        if (trans == null)
        {
            Debug.LogError("Invalid Instance's Transform");
            return;
        }

        // Check Instance
        if (!_pool.IsSpawned(trans))
        {
            // Objects this pool does not track are logged and left untouched.
            Debug.Log(trans.name + " is not pooling object");
            return;
        }

        // Fit ParentTransform
        trans.SetParent(_pool.transform);

        // The instance is reparented first so that it sits back under the pool's object once
        // despawned.
        _pool.Despawn(trans);
    }
}
