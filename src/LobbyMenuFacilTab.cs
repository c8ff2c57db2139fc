/*
 * Lobby tab that shows the two inn boards, with index 0 as SEASIDE and index 1 as MOUNTAIN, plus
 * one shared tile detail panel. Each ShowTab re-initialises both boards and selects the initial
 * tile on board 0. Tile selection goes through SelectTileAndShowDetail, which clears both boards,
 * shows the detail and stores the selected UIBoardTile. RefreshBoardInfAfterTrade later refreshes
 * the board and the detail panel, and on a purchase plays the expand effect on that stored tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyMenuFacilTab : TabMenuBase
{
    /// <summary>
    /// Needs at least two entries, with index 0 as the seaside board and 1 as the mountain board;
    /// fewer entries make InitInnBoards throw.
    /// </summary>
    [SerializeField] private List<UIInnBoard> _innBoards = new List<UIInnBoard>();
    [SerializeField] private BoardTileDetail _boardTileDetail;

    private bool isOpened = false;

    private UIBoardTile _selectedUIBoardtile;

    public UIBoardTile SelectedUIBoardTile { get { return _selectedUIBoardtile; } }
    public BoardTileDetail BoardTileDetail { get { return _boardTileDetail; } }

    public override void ShowTab()
    {
        base.ShowTab();
        Init();
    }

    private void Init()
    {
        InitInnBoards();
    }

    private void InitInnBoards()
    {
        _innBoards[0].Init(0, CampType.SEASIDE);
        _innBoards[1].Init(1, CampType.MOUNTAIN);

        // Board 0 gets the initial selection each time the tab is shown. isOpened only records
        // that the first showing has happened.
        if (!isOpened)
        {
            _innBoards[0].SelectTileOnInitialize();
            isOpened = true;
        }
        else
        {
            _innBoards[0].SelectTileOnInitialize();
        }
    }
    public void RefreshBoardInfAfterTrade(CampType targetCampBoard, bool isPurchased)
    {
        // A camp other than MOUNTAIN or SEASIDE refreshes no board, but the detail panel and the
        // expand effect below still run.
        switch (targetCampBoard)
        {
            case CampType.MOUNTAIN:
                _innBoards[1].ReflectTiles(isRefreshTileSpaceInfo: true, isPurchased);
                break;
            case CampType.SEASIDE:
                _innBoards[0].ReflectTiles(isRefreshTileSpaceInfo: true, isPurchased);
                break;
            default:
                break;
        }
        _boardTileDetail.RefreshInfoAfterTrade(isPurchased);

        if (isPurchased && _selectedUIBoardtile != null)
        {
            _selectedUIBoardtile.ShowExpandEffect();
        }
    }

    public void SelectTileAndShowDetail(TileSpace refSpace)
    {
        _innBoards[0].DeselectTile();
        _innBoards[1].DeselectTile();

        // Both boards are already deselected here, so a null space leaves no selection and the
        // detail panel is not updated.
        if (refSpace == null)
        {
            Debug.Log("TileSpace Error");
            _selectedUIBoardtile = null;
            return;
        }
        _boardTileDetail.Show(refSpace);

        // Every camp other than MOUNTAIN, including NONE, is routed to board 0.
        if (refSpace.CampType == CampType.MOUNTAIN)
        {
            _selectedUIBoardtile = _innBoards[1].SelectTileSpace(refSpace);
        }
        else
        {
            _selectedUIBoardtile = _innBoards[0].SelectTileSpace(refSpace);
        }
    }

    public void ShowHighlight(CampType campeType, int nTileIndex)
    {
        // Any camp other than SEASIDE maps to board index 1.
        _innBoards[campeType == CampType.SEASIDE ? 0 : 1].ShowHighlightTile(nTileIndex);
    }

    private void OnEnable()
    {
        CheckDialogueOnEnable();
    }

    private bool CheckDialogueOnEnable()
    {
        // Acts only in week theme01_stage02. Once event w02_lobby_03 has occurred, it highlights
        // mountain tile 1 and seaside tile 8 for each of the two named tiles that is not yet owned
        // or bought. It returns whether that event occurred.
        if (RecordDataManager.Instance.CurWeekCode != "theme01_stage02")
        {
            return false;
        }

        bool bFinishedCheckTileDialogue = RecordDataManager.Instance.IsOccuredEvent("w02_lobby_03");
        if (bFinishedCheckTileDialogue)
        {
            if (!InnTileManager.Instance.IsOwnedOrBought("tavernM_Normal_lv1"))
            {
                ShowHighlight(CampType.MOUNTAIN, 1);
            }

            if (!InnTileManager.Instance.IsOwnedOrBought("standardTw08S_lv1"))
            {
                ShowHighlight(CampType.SEASIDE, 8);
            }
        }

        return bFinishedCheckTileDialogue;
    }
}
