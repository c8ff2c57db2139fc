/*
 * Shows the facility tiles newly unlocked for the mountain and seaside camps, each loaded from its
 * prefab into that camp's table. Show restores the panel's full alpha, fills both tile lists and
 * repositions the tables. Close fades the panel out over 0.1 seconds. After the fade it runs the
 * stored callback, destroys the loaded tiles and closes the base popup, so the next Show starts
 * from empty lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewFacilNoticePopup : FunctionPopupBase
{
    private static NewFacilNoticePopup _instance = null;

    public static NewFacilNoticePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateWindow<NewFacilNoticePopup>("Prefabs/UI/Popups/NewFacilNoticePopup");
            }

            return _instance;
        }
    }

    /// <summary>
    /// Indexed by the CampType value in LoadBoardTileGroup, so the array order must match the
    /// enum's order.
    /// </summary>
    [SerializeField] private UITable[] _tableTiles = null;
    [SerializeField] private UIPanel _popupPanel = null;

    private Action _callbackClose = null;

    /// <summary>
    /// Hold the tiles created for the current showing so ResetAllLists can destroy them. An entry
    /// is null where a prefab was missing.
    /// </summary>
    private List<UIBoardTileGroup> _tileListInMou = new List<UIBoardTileGroup>();
    private List<UIBoardTileGroup> _tileListInSea = new List<UIBoardTileGroup>();

    public override void Show(Action callback = null)
    {
        // Close leaves alpha at 0 after its fade, so it is reset here before showing again.
        _popupPanel.alpha = 1;
        _callbackClose = callback;

        InitFacilInfo(CampType.MOUNTAIN);
        InitFacilInfo(CampType.SEASIDE);
        base.Show();

        // Lays out the tiles that InitFacilInfo just parented under each table.
        foreach (var t in _tableTiles)
        {
            t.Reposition();
        }
    }

    public override void Close(Action callback = null)
    {
        TweenAlpha.Begin(_popupPanel.gameObject, 0.1f, 0).SetOnFinished(() =>
        {
            _callbackClose?.Invoke();
            ResetAllLists();
            base.Close(callback);
        });
    }

    private void InitFacilInfo(CampType campType)
    {
        var list = InnTileManager.Instance.GetNewUnlockedFacilTiles(campType);
        
        foreach(var tile in list)
        {
            Debug.Log(tile.L10N_Name);
            var boardTileGroup = LoadBoardTileGroup(tile.PrefabName, campType);

            // Any camp type other than MOUNTAIN goes into the sea list.
            if(campType == CampType.MOUNTAIN)
            {
                _tileListInMou.Add(boardTileGroup);
            }
            else
            {
                _tileListInSea.Add(boardTileGroup);
            }
        }
    }

    private UIBoardTileGroup LoadBoardTileGroup(string tilePrefabName, CampType campType)
    {
        var preset = Resources.Load("Prefabs/InnBoardTiles/" + tilePrefabName);

        // A missing prefab is logged and returns null, and InitFacilInfo still adds that null to
        // its list.
        if (!preset)
        {
            Debug.Log($"'{tilePrefabName}' doesn't exist.");
            return null;
        }
        
        var obj = Instantiate(preset, Vector3.zero, Quaternion.identity) as GameObject;

        obj.transform.SetParent(_tableTiles[(int)campType].transform);
        // Tiles are shown at 80% size and start at the table's origin until Reposition arranges
        // them.
        obj.transform.localScale = (Vector3.one) * 0.8f;
        obj.transform.localPosition = Vector3.zero;

        return obj.GetComponent<UIBoardTileGroup>();
    }

    private void ResetAllLists()
    {
        if (_tileListInMou.Count != 0)
        {
            // Iterates from the end so RemoveAt does not shift entries not yet visited. Null
            // entries are removed without a Destroy.
            for (int i = _tileListInMou.Count - 1; i >= 0; i--)
            {
                var tileGroup = _tileListInMou[i];
                _tileListInMou.RemoveAt(i);
                if (tileGroup != null) Destroy(tileGroup.gameObject);
            }
        }

        if (_tileListInSea.Count != 0)
        {
            for (int i = _tileListInSea.Count - 1; i >= 0; i--)
            {
                var tileGroup = _tileListInSea[i];
                _tileListInSea.RemoveAt(i);
                if (tileGroup != null) Destroy(tileGroup.gameObject);
            }
        }
    }
}
