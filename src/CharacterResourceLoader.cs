/*
 * Serves character models from two sources. SpawnByResourceName loads the shared ModelBase prefab
 * and assigns it Spine skeleton data by name. It then instantiates a copy and, the first time each
 * name is seen, registers a pooled template for that name in the "UICharPool" SpawnPool.
 * SpawnByResourceNameForPopup spawns from that pool by name. The instance is created on first
 * access, and Awake fetches the pool before any spawn or despawn.
 */
using UnityEngine;
using Spine.Unity;
using PathologicalGames;

public class CharacterResourceLoader : MonoBehaviour
{
    private static SpawnPool _charSpawnPool;

    private static CharacterResourceLoader _instance;
    /// <summary>
    /// AddComponent runs Awake immediately, so _charSpawnPool is assigned before Instance returns
    /// the new loader.
    /// </summary>
    public static CharacterResourceLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject newGameObject = new GameObject("~CharacterResourceLoader"); // create new obj
                _instance = newGameObject.AddComponent<CharacterResourceLoader>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _charSpawnPool = PathologicalGames.PoolManager.Pools["UICharPool"];
    }

    public GameObject SpawnByResourceNameForPopup(string resourceName)
    {
        // The name must match a prefab already registered in the pool, for example one added by
        // CreateCharPool.
        Transform spawnChar = _charSpawnPool.Spawn(resourceName);
        spawnChar.SetParent(transform);
        return spawnChar.gameObject;
    }

    public GameObject SpawnByResourceName(string resourceName)
    {
        // The prefab asset itself receives the skeleton data below. Each call overwrites it, and
        // the immediate Instantiate copies the current assignment.
        GameObject commonPrefabObj = Resources.Load<GameObject>("Prefabs/Models/ModelBase");
        if (commonPrefabObj == null)
        {
            Debug.LogErrorFormat("Failed to load Model prefab - {0}", resourceName);
            return null;
        }
        SkeletonAnimation sa = commonPrefabObj.GetComponent<SkeletonAnimation>();
        if (sa == null)
        {
            Debug.LogErrorFormat("Skeleton Animator is null");
            return null;
        }

        SkeletonDataAsset skeletonDataAsset = SpineLoader.LoadSkeletonDataAssetByName(resourceName);
        if (skeletonDataAsset == null)
        {
            return null;
        }

        sa.skeletonDataAsset = skeletonDataAsset;
        return Spawn(commonPrefabObj, resourceName);
    }

    /// <summary>
    /// The copy is unparented at the origin with unit scale, and a pool template is registered
    /// under the same name.
    /// </summary>
    private GameObject Spawn(GameObject prefab, string characterName = "")
    {
        GameObject go = Instantiate(prefab);
        go.name = characterName + " + (Spawned)";
        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.SetParent(null);

        CreateCharPool(go, characterName);

        return go;
    }

    /// <summary>
    /// Only the first call for a given name builds a pool; later calls return early. The template
    /// is a further copy, parented under the pool.
    /// </summary>
    public void CreateCharPool(GameObject prefab, string characterName)
    {
        if (prefab == null)
        {
            Debug.Log("A prefab is empty");
            return;
        }

        if (_charSpawnPool.prefabs.ContainsKey(characterName))
        {
            return;
        }

        GameObject go = Instantiate(prefab);
        go.name = characterName ?? "";
        go.transform.SetParent(_charSpawnPool.transform);
        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // No preload, at most 10 live instances with the oldest reused first once the limit is
        // hit, and despawned instances above 10 culled after a 1-unit delay.
        PrefabPool prefabPool = new PrefabPool(go.transform);
        prefabPool.preloadAmount = 0;
        prefabPool.cullDespawned = true;
        prefabPool.cullAbove = 10;
        prefabPool.cullDelay = 1;
        prefabPool.limitInstances = true;
        prefabPool.limitAmount = 10;
        prefabPool.limitFIFO = true;

        _charSpawnPool.CreatePrefabPool(prefabPool);
        // The template is deactivated after registration so it stays hidden while serving as the
        // pool's source.
        go.SetActive(false);
    }

    public void Despawn(Transform trans)
    {
        _charSpawnPool.Despawn(trans);
        // Reparenting under the pool after despawn detaches the object from whatever UI parent it
        // had.
        trans.SetParent(_charSpawnPool.transform);
    }

}
