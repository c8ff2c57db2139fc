/*
 * Loads effect prefabs from Resources by path and caches each result in a static dictionary that
 * lasts for the whole process. Instances are spawned and despawned through
 * ResourceManager.Instance. SpawnByPath runs Load and then Spawn. A null or empty path, or a null
 * prefab, gives null.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public static class EffectLoader
{
    private static Dictionary<string, GameObject> _cachedEffect = new Dictionary<string, GameObject>();

    public static GameObject Load(string path)
    {
        // An empty path returns null here without logging; SpawnByPath logs the error.
        if (string.IsNullOrEmpty (path))
			return null;

        GameObject tempEffect;

        if (_cachedEffect.TryGetValue(path, out tempEffect) == true)
        {
            return tempEffect;
        }

        // A null result is cached too, so a bad path keeps returning null from the cache without
        // loading again.
        tempEffect = Resources.Load(path) as GameObject;
        _cachedEffect.Add(path, tempEffect);

        return tempEffect;
    }

    public static Transform SpawnByPath(string path)
    {
        GameObject tempPrefab = Load(path);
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

        var retTrans = ResourceManager.Instance.Spawn(prefab);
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

        ResourceManager.Instance.Despawn(trans);
    }
}
