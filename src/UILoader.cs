/*
 * Loads UI prefabs from Resources by path and caches each result statically. Instances are spawned
 * and despawned through UIResourcePool. SpawnByPath runs LoadPrefab and then Spawn. Null or empty
 * paths, null prefabs and null transforms end with null or an early return.
 */
using UnityEngine;

using System.Collections.Generic;

public static class UILoader
{
    private static Dictionary<string, GameObject> _cachedUI = new Dictionary<string, GameObject>();

    public static GameObject LoadPrefab(string path)
    {
        // An empty path returns null here quietly; the caller SpawnByPath is the one that logs.
        if (string.IsNullOrEmpty(path))
			return null;
        GameObject tempUI;

        if (_cachedUI.TryGetValue(path, out tempUI) == true)
        {
            return tempUI;
        }

        // A failed load stores null under the path, so later calls return null from the cache
        // without retrying.
        tempUI = Resources.Load(path) as GameObject;
        _cachedUI.Add(path, tempUI);

        return tempUI;
    }

    public static Transform SpawnByPath(string path)
    {
        GameObject tempPrefab = LoadPrefab(path);
        if(tempPrefab == null)
        {
            Debug.LogError(path + " is invalid path");
            return null;
        }

        return Spawn(tempPrefab);
    }

    public static Transform Spawn(GameObject prefab)
    {
        if(prefab == null)
        {
            Debug.LogError("Invalid Prefab");
            return null;
        }

        // Returns null when no UIResourcePool instance exists yet.
        var retTrans = UIResourcePool.Spawn(prefab);
        if (retTrans != null) 
            return retTrans;

        return null;
    }

    public static void Despawn(Transform trans)
    {
        if (trans == null)
        {
            Debug.LogError("Invalid Transform");
            return;
        }

        UIResourcePool.Despawn(trans);
    }
}
