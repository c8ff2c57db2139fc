/*
 * A persistent coroutine host that switches scenes. LoadScene starts Load_Internal, which clears
 * loop sounds, facility tiles, all pools and popups. It then waits one frame, forces a garbage
 * collection and loads the scene asynchronously. Progress is reported each frame, and the
 * completion callback runs at the end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
    private static string _currentSceneName;
    public static string CurrentSceneName { get { return _currentSceneName; } }

    private static SceneLoader _instance;
	public static SceneLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("~SceneLoader");
				_instance = go.AddComponent<SceneLoader>();
			}
			return _instance;
		}
	}

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Start also claims Instance, which covers a SceneLoader placed in a scene rather than
        // created by the getter.
        _instance = this;
    }

    public void LoadScene(string sceneName,Action<float> progressCallback, Action completeCallback)
    {
        StartCoroutine(Load_Internal(sceneName, progressCallback, completeCallback));
        // StartCoroutine has already run the cleanup up to the first yield, so the name is stored
        // after cleanup but before the new scene has loaded.
        _currentSceneName = sceneName;
    }

    public IEnumerator Load_Internal(string sceneName, Action<float> progressCallback, Action completeCallback)
    {
       
        if (SoundManager.Instance != null)
            SoundManager.Instance.ClearLoopSounds();

        if(InnTileManager.Instance != null)
            InnTileManager.Instance.ClearAllFacilityTiles();

        // Record data is cleared only when the target scene is "Title".
        if (RecordDataManager.Instance != null && sceneName == "Title")
        {
            RecordDataManager.Instance.ClearRecordData(sceneName);
        }

        PathologicalGames.PoolManager.Pools.DestroyAll();
        FunctionPopupBase.CleanUpNeedlessPopups();
        PopupBase.CleanUpNeedlessPopups();
        // The one-frame wait comes after pool and popup cleanup and before the garbage collection
        // and the load.
        yield return null;
        
        GC.Collect();
        
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync(sceneName);
        // The progress callback gets the raw asyncOp.progress value once per frame until isDone;
        // both callbacks may be null.
        while (asyncOp.isDone == false)
        {
            if (progressCallback != null)
                progressCallback(asyncOp.progress);
            yield return null;
        }

        if (completeCallback != null)
            completeCallback();
    }
}
