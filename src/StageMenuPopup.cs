/*
 * Builds the stage menu popup and switches its tabs. Init hides the popup, resets it to today's
 * log and the mountain camp, sets whether the monthly report button shows, and rebuilds the
 * today's log tiles. ShowStageMenu then opens it, and SelectTab turns on one content object and
 * refreshes that tab's data each time it is picked. The today's log tiles are kept in a list, so
 * later selections only update them, and InitTodayLogTabDirectly can destroy them before building
 * new ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The stage menu: monthly report, today's log of the inn tiles by camp, the open events, and the
/// system menu, one tab each. The tab buttons and contents are indexed by StageMenuTab.
/// </summary>
public class StageMenuPopup : FunctionPopupBase
{
    private static StageMenuPopup _instance;
    public static StageMenuPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Made on first access from the popup prefab; later calls return that same object
                // until it is destroyed.
                _instance = CreateWindow<StageMenuPopup>("Prefabs/UI/Popups/StageMenuPopup", null);
            }
            return _instance;
        }
    }

    #region Components
    /// <summary>
    /// Both arrays follow the integer order of StageMenuTab, because SelectTab turns on only the
    /// content whose index equals the tab's value.
    /// </summary>
    [SerializeField] private UIButton[] _tabButtons;
    [SerializeField] private GameObject[] _tabContents;

    [SerializeField] private UIMGoalGroup _mgoalGroup;

    /// <summary> [0] mountain, [1] seaside. </summary>
    [SerializeField] private UIButton[] _todayLogSubTabButtons;
    /// <summary>
    /// Index 0 is the mountain part and 1 the seaside part, as SetSubTab picks them.
    /// </summary>
    [SerializeField] private GameObject[] _todayLogSubTabs;
    /// <summary>
    /// Only the first two tables are filled: 0 for mountain, 1 for seaside.
    /// </summary>
    [SerializeField] private UITable[] _todayLogTables;

    [SerializeField] private UILabel _labelEvents;

    [SerializeField] private UISystemMenu _systemMenu;
    #endregion

    private bool _isFreeMode;
    /// <summary>
    /// Kept between openings, so opening with AS_IS or NONE returns to the last tab picked.
    /// </summary>
    private StageMenuTab _curTab = StageMenuTab.TODAY_LOG;
    private CampType _curSubCamp = CampType.MOUNTAIN;
    private readonly List<UIBoardTileGroup> _todayLogTiles = new List<UIBoardTileGroup>();

    private void Awake()
    {
        for (int i = 0; i < _tabButtons.Length; i++)
        {
            // Copied to a local so each click handler keeps its own tab; capturing i would give
            // every button the value i has after the loop.
            StageMenuTab tab = (StageMenuTab)i;
            EventDelegate.Set(_tabButtons[i].onClick, () => SelectTab(tab));
        }
        for (int i = 0; i < _todayLogSubTabButtons.Length; i++)
        {
            // Any index other than 0 maps to the seaside camp.
            CampType camp = i == 0 ? CampType.MOUNTAIN : CampType.SEASIDE;
            EventDelegate.Set(_todayLogSubTabButtons[i].onClick, () => SetSubTab(camp));
        }
    }

    public void Init(bool isFreeMode)
    {
        _isFreeMode = isFreeMode;
        _curTab = StageMenuTab.TODAY_LOG;
        _curSubCamp = CampType.MOUNTAIN;
        gameObject.SetActive(false);

        // Story stage 1 has no monthly goals yet.
        if (_tabButtons.Length > (int)StageMenuTab.MONTHLY_REPORT)
        {
            // The length check keeps the index in range when fewer buttons are set than the
            // monthly report's position.
            _tabButtons[(int)StageMenuTab.MONTHLY_REPORT].gameObject.SetActive(_isFreeMode || RecordDataManager.Instance.CurStageNum != 1);
        }

        _systemMenu.Init();
        // Rebuilding on Init picks up rooms and facilities that were added or removed since the
        // last build.
        InitTodayLogTabDirectly();
    }

    /// <summary>
    /// Opens on the tab asked for; AS_IS and NONE keep the last one. The callback runs on close.
    /// </summary>
    public void ShowStageMenu(StageMenuTab stageMenuType, Action callbackClose)
    {
        Show(callbackClose);

        if (stageMenuType != StageMenuTab.AS_IS && stageMenuType != StageMenuTab.NONE)
        {
            _curTab = stageMenuType;
        }
        // Called even when the tab is unchanged, so its contents are refreshed on every opening.
        SelectTab(_curTab);
    }

    public override void Close(Action callback = null)
    {
        if (_systemMenu.IsOpened) _systemMenu.Hide();
        if (_curTab == StageMenuTab.MONTHLY_REPORT) _mgoalGroup.HideGroup();

        base.Close(callback);
    }

    public void SelectTab(StageMenuTab tab)
    {
        _curTab = tab;
        for (int i = 0; i < _tabContents.Length; i++)
        {
            // A tab value outside the array, such as AS_IS or NONE, leaves every content object
            // off.
            _tabContents[i].SetActive(i == (int)tab);
        }

        if (tab != StageMenuTab.SYSTEM && _systemMenu.IsOpened) _systemMenu.Hide();
        if (tab != StageMenuTab.MONTHLY_REPORT) _mgoalGroup.HideGroup();

        switch (tab)
        {
            case StageMenuTab.MONTHLY_REPORT:
                // Init comes before ShowGroup on each selection, so the goals reflect the current
                // data.
                _mgoalGroup.Init();
                _mgoalGroup.ShowGroup();
                break;
            case StageMenuTab.TODAY_LOG:
                foreach (UIBoardTileGroup tile in _todayLogTiles)
                {
                    // This only updates the existing tiles; changes to which tiles are on the
                    // board need InitTodayLogTabDirectly.
                    tile.UpdateTileInfo();
                }
                SetSubTab(_curSubCamp);
                break;
            case StageMenuTab.EVENTS:
                _labelEvents.text = MakeEventsText();
                break;
            case StageMenuTab.SYSTEM:
                _systemMenu.Show(null);
                break;
        }
    }

    /// <summary>
    /// Shows the camp's part of today's log.
    /// </summary>
    public void SetSubTab(CampType camp)
    {
        // Any camp other than SEASIDE is treated as MOUNTAIN.
        _curSubCamp = camp == CampType.SEASIDE ? CampType.SEASIDE : CampType.MOUNTAIN;
        for (int i = 0; i < _todayLogSubTabs.Length; i++)
        {
            _todayLogSubTabs[i].SetActive(i == (_curSubCamp == CampType.MOUNTAIN ? 0 : 1));
        }
    }

    /// <summary>
    /// Rebuilds the today's log boards from the room and facility tiles each camp has on the board.
    /// </summary>
    public void InitTodayLogTabDirectly()
    {
        foreach (UIBoardTileGroup tile in _todayLogTiles)
        {
            // The null check skips tiles already destroyed elsewhere.
            if (tile != null) Destroy(tile.gameObject);
        }
        _todayLogTiles.Clear();

        for (int i = 0; i < _todayLogTables.Length && i < 2; i++)
        {
            CampType camp = i == 0 ? CampType.MOUNTAIN : CampType.SEASIDE;

            foreach (RoomTile room in InnTileManager.Instance.RoomTilesOnBoardOrderByUID(camp))
            {
                UIBoardTileGroup tile = LoadBoardTile(room.PrefabName, _todayLogTables[i].transform);
                // The tile is null when its prefab is missing or has no UIBoardTileGroup; that
                // room is then left out.
                tile?.Init(room, true);
            }
            foreach (FacilTile facil in InnTileManager.Instance.FacilTilesOnBoardOrderByUID(camp))
            {
                UIBoardTileGroup tile = LoadBoardTile(facil.PrefabName, _todayLogTables[i].transform);
                tile?.Init(facil, true);
            }

            _todayLogTables[i].Reposition();
        }
    }

    private UIBoardTileGroup LoadBoardTile(string tilePrefabName, Transform parent)
    {
        GameObject preset = Resources.Load("Prefabs/InnBoardTiles/" + tilePrefabName) as GameObject;
        if (preset == null)
        {
            Debug.Log($"'{tilePrefabName}' doesn't exist.");
            return null;
        }

        GameObject obj = Instantiate(preset, parent);
        // Tiles are shown at 0.8 scale, so a 100-unit tile appears 80 units wide.
        obj.transform.localScale = Vector3.one * 0.8f;
        obj.transform.localPosition = Vector3.zero;

        UIBoardTileGroup tile = obj.GetComponent<UIBoardTileGroup>();
        if (tile != null) _todayLogTiles.Add(tile);
        return tile;
    }

    /// <summary>
    /// One line per open quest and happening case, with the turns left.
    /// </summary>
    private string MakeEventsText()
    {
        StringBuilder sb = new StringBuilder();
        // The format takes the turn count, for example 3 turns left fills its placeholder with 3.
        string remainedFormat = Localization.Get("STRSYS_UI_STAGE_COMMON_REMAINEDTURN", true);

        foreach (Quest quest in QuestManager.Instance.DrawedQuestItems)
        {
            if (quest.State != QuestState.IN_PROGRESS) continue;
            sb.AppendLine($"{quest.L10N_Title} ({string.Format(remainedFormat, quest.RemainedTurn)})");
        }
        foreach (HappeningCase hpnCase in HappeningCaseManager.Instance.DrawnHpnCases)
        {
            // Hidden cases are skipped, and only cases in the NORMAL or RESERVED state are listed.
            if (hpnCase.IsHidden || (hpnCase.State != HpnCaseState.NORMAL && hpnCase.State != HpnCaseState.RESERVED)) continue;
            sb.AppendLine($"{hpnCase.L10N_Title} ({string.Format(remainedFormat, hpnCase.RemainedTurn)})");
        }

        // TrimEnd drops the last line break; with no open quest or case, the localized "none" text
        // shows instead.
        return sb.Length > 0 ? sb.ToString().TrimEnd() : Localization.Get("STRSYS_UI_COMMON_NONE");
    }
}
