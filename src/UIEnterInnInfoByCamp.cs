using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One camp's room tiles in the enter-inn popup: every room on the board with its guests, the
/// ones entering now dropping in as they arrive.
/// </summary>
public class UIEnterInnInfoByCamp : MonoBehaviour
{
    [SerializeField] private UITable _tableTiles;

    private readonly Dictionary<string, UIBoardTileOnStage> _boardTiles = new Dictionary<string, UIBoardTileOnStage>();
    private CampType _campType;

    /// <summary>
    /// Makes a tile for each room on the camp's board; rooms that have one already are skipped.
    /// </summary>
    public void Init(CampType campType)
    {
        _campType = campType;
        foreach (RoomTile room in InnTileManager.Instance.RoomTilesOnBoardOrderByUID(campType))
        {
            FindOrCreateTile(room);
        }
        Hide();
    }

    /// <summary>
    /// Shows the rooms now on the board, two per row; isEnterInn also puts their current guests in.
    /// </summary>
    public void Show(bool isEnterInn)
    {
        List<RoomTile> rooms = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_campType);
        for (int i = 0; i < rooms.Count; i++)
        {
            UIBoardTileOnStage boardTile = FindOrCreateTile(rooms[i]);
            boardTile.ShowAsRoomTile(isEnterInn);
            boardTile.transform.localPosition = CalculateTilePosition(i);
        }
    }

    public void Hide()
    {
        foreach (UIBoardTileOnStage boardTile in _boardTiles.Values)
        {
            boardTile.Hide();
        }
    }

    public void AddEnterInnVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
    {
        if (_boardTiles.TryGetValue(roomInfo.buildID, out UIBoardTileOnStage boardTile) && boardTile.gameObject.activeSelf)
        {
            boardTile.AddVisitor(character, roomInfo);
        }
    }

    public void AddStayingVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)
    {
        if (_boardTiles.TryGetValue(roomInfo.buildID, out UIBoardTileOnStage boardTile) && boardTile.gameObject.activeSelf)
        {
            boardTile.AddStayingVisitor(character, roomInfo);
        }
    }

    private UIBoardTileOnStage FindOrCreateTile(RoomTile room)
    {
        if (_boardTiles.TryGetValue(room.BuildID, out UIBoardTileOnStage boardTile))
        {
            return boardTile;
        }

        GameObject newTile = Instantiate(Resources.Load("Prefabs/UI/InGame/UIBoardTileOnStage"), Vector3.zero, Quaternion.identity) as GameObject;
        newTile.transform.SetParent(_tableTiles.transform);
        newTile.transform.localScale = Vector3.one;
        newTile.transform.localPosition = Vector3.zero;
        newTile.name = "tile_" + room.BuildID;

        boardTile = newTile.GetComponent<UIBoardTileOnStage>();
        boardTile.SetBoardTile(room.BuildID, room.PrefabName);
        _boardTiles.Add(room.BuildID, boardTile);
        return boardTile;
    }

    /// <summary>
    /// Two columns 460 apart, mirrored for the seaside camp, with rows every 228.
    /// </summary>
    private Vector3 CalculateTilePosition(int index)
    {
        int x = (_campType == CampType.SEASIDE) ? -460 : 460;
        return new Vector3((index % 2) * x, (index / 2) * 228, 0);
    }
}
