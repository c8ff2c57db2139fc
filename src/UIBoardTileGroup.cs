/*
 * Thin wrapper that forwards init, update, empty state and the sound-effect name to a single
 * UIBoardTileBase.
 */
using UnityEngine;

public class UIBoardTileGroup : MonoBehaviour
{
    [SerializeField] private UIBoardTileBase _baseTile;
    public UIBoardTileBase BaseTile { get { return _baseTile; } }

    public void Init(RoomTile roomTile, bool isOnTodayLog = false)
    {
        _baseTile.Init(roomTile, isOnTodayLog);
    }

    public void Init(FacilTile facilTile, bool isOnTodayLog = false)
    {
        _baseTile.Init(facilTile, isOnTodayLog);
    }

    public void UpdateTileInfo()
    {
        _baseTile.UpdateTileInfo();
    }

    public void SetEmpty()
    {
        _baseTile.SetEmpty();
    }

    public string SfxNameOnTile { get { return _baseTile.SfxName; } }
}
