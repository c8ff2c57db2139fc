using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;

public static class SpineLoader
{
    // Cache
    private static Dictionary<string, SkeletonDataAsset> _cachedDataAssets = new Dictionary<string, SkeletonDataAsset>();
        
    public static SkeletonDataAsset LoadSkeletonDataAsset(string resourceName)
    {
        if (resourceName.Split(new string[] { "_SkeletonData" }, System.StringSplitOptions.None).Length == 0)
        {
            Debug.LogError("Invalid ResourceName");
            return null;
        }

        // The folder and the cache key are the name without the suffix, as in
        // LoadSkeletonDataAssetByName.
        string tempSkeletonDataName = resourceName.Split(new string[] { "_SkeletonData" }, System.StringSplitOptions.None)[0];
        SkeletonDataAsset tempDataAasset;
        
        if (_cachedDataAssets.TryGetValue(tempSkeletonDataName, out tempDataAasset))
        {
            return tempDataAasset;
        }

        // Example: "Hero_SkeletonData" loads "Spine/Hero/Hero_SkeletonData".
        SkeletonDataAsset tempSDAsset = Resources.Load<SkeletonDataAsset>("Spine/" + tempSkeletonDataName + "/" + resourceName);
        if (tempSDAsset == null)
        {
            Debug.Log("Spine/" + tempSkeletonDataName + "/" + resourceName);
            Debug.LogErrorFormat("Failed to load {0}", resourceName);
            return null;
        }

        _cachedDataAssets.Add(tempSkeletonDataName, tempSDAsset);

        return tempSDAsset;
    }

    /// <summary>
    /// This overload appends the suffix itself. Example: "Hero" loads
    /// "Spine/Hero/Hero_SkeletonData" and is cached under "Hero", the same key as the other
    /// overload's. Failed loads are not cached and are retried on every call.
    /// </summary>
    public static SkeletonDataAsset LoadSkeletonDataAssetByName(string resourceName)
    {
        SkeletonDataAsset tempDataAasset;
        
        if (_cachedDataAssets.TryGetValue(resourceName, out tempDataAasset))
        {
            return tempDataAasset;
        }

        SkeletonDataAsset tempSDAsset = Resources.Load<SkeletonDataAsset>("Spine/" + resourceName + "/" + resourceName + "_SkeletonData");
        if (tempSDAsset == null)
        {
            Debug.Log(string.Format("Spine/{0}/{0}_SkeletonData", resourceName));
            Debug.LogErrorFormat("Failed to load {0}'s Skeleton Data", resourceName);
            return null;
        }

        _cachedDataAssets.Add(resourceName, tempSDAsset);

        return tempSDAsset;
    }
}
