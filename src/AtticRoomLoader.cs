/*
 * Loads attic room prefabs from Resources by name, keeps each loaded room group in a table under
 * that name, and switches which group is active. LoadRoom starts the Load coroutine, which reuses
 * a cached group or instantiates a new one under RoomLayer. It then hides the old group, shows the
 * new one, prunes destroyed entries and, after a short delay, runs the caller's finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AtticRoomLoader : MonoBehaviour
{
    private static AtticRoomLoader _instance;
    private Dictionary<string, AtticRoomGroup> _roomGroupTable = new Dictionary<string, AtticRoomGroup>();
    /// <summary>
    /// Empty until the first successful load, so CurrentRoomGroup finds no entry and returns null.
    /// </summary>
    private string _currentRoomGroupName = "";
    public AtticRoomGroup CurrentRoomGroup
    {
        get
        {
            AtticRoomGroup result;
            _roomGroupTable.TryGetValue(_currentRoomGroupName, out result);
            return result;
        }
    }

    public static AtticRoomLoader Instance
    {
        get
        {
            // Created on first access as a new GameObject, so a loader exists even if none was
            // placed in the scene.
            if (_instance == null)
            {
                GameObject go = new GameObject("~AtticRoomLoader");
                _instance = go.AddComponent<AtticRoomLoader>();
            }
            return _instance;
        }
    }

    private Action _actionLoadFinish;
    private bool isLoading;

    public void LoadRoom(string roomName, Action actionFinish)
    {
        isLoading = true;
        StartCoroutine(Load(roomName));
        // A second LoadRoom before the first ends replaces this, so both running loads end by
        // invoking the most recently stored callback.
        _actionLoadFinish = actionFinish;
    }

    IEnumerator Load(string roomName)
    {
        AtticRoomGroup targetRoomGroup;
        _roomGroupTable.TryGetValue(roomName, out targetRoomGroup);

        if (targetRoomGroup == null)
        {
            // For example, roomName "AtticLobby_s03" loads the resource at
            // "Prefabs/Attics/AtticLobby_s03".
            var request = Resources.LoadAsync(string.Format("{0}{1}", "Prefabs/Attics/", roomName));
            GameObject prefab = request.asset as GameObject;

            if (prefab == null)
            {
                Debug.LogErrorFormat("Can't Load Prefab - {0}", roomName);
                // On this and the two failures below, the coroutine ends without FinishLoading, so
                // isLoading stays true and the callback is not invoked.
                yield break;
            }

            while (!request.isDone)
            {
                Debug.Log(roomName + " is loading now... " + request.progress);
                yield return null;
            }

            GameObject prefabInstance = Instantiate(prefab);
            if (prefabInstance == null)
            {
                Debug.LogErrorFormat("Can't Instantiate View - {0}", roomName);
                yield break;
            }

            targetRoomGroup = prefabInstance.GetComponent<AtticRoomGroup>();
            if (targetRoomGroup == null)
            {
                Debug.LogErrorFormat("Require View Component - {0}", roomName);
                yield break;
            }
            targetRoomGroup.gameObject.SetActive(true);
            targetRoomGroup.transform.SetParent(RoomLayer.Instance.transform);
            targetRoomGroup.transform.localPosition = Vector3.zero;
            targetRoomGroup.transform.localScale = Vector3.one;
            _roomGroupTable.Add(roomName, targetRoomGroup);
        }

        // This must run before the name changes, because CurrentRoomGroup resolves through
        // _currentRoomGroupName; reloading the current room hides it and shows it again.
        DeactiveCurrentRoomGroup();
        _currentRoomGroupName = roomName;
        ActiveCurrentRoomGroup();

        CleanUpNeedlessView();

        yield return new WaitForSeconds(0.3f);
        FinishLoading();
    }

    private void ActiveCurrentRoomGroup()
    {
        if (CurrentRoomGroup != null)
        {
            CurrentRoomGroup.gameObject.SetActive(true);
        }
    }

    private void DeactiveCurrentRoomGroup()
    {
        if (CurrentRoomGroup != null)
        {
            CurrentRoomGroup.DespawnIndicatorUIs();
            CurrentRoomGroup.gameObject.SetActive(false);
        }
    }

    private void FinishLoading()
    {
        isLoading = false;
        _actionLoadFinish?.Invoke();
    }

    private void CleanUpNeedlessView()
    {
        // A destroyed Unity object compares equal to null, so this finds entries whose group was
        // destroyed; ToList copies them first because the dictionary cannot change while
        // enumerated.
        var needlessViewList = _roomGroupTable.Where(v => v.Value == null).ToList();
        for (int i = 0; i < needlessViewList.Count; i++)
        {
            _roomGroupTable.Remove(needlessViewList[i].Key);
        }
    }
}
