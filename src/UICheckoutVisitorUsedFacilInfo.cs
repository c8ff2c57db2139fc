/*
 * Fills one period's row from a room or facility usage record, looking up the tile name by its
 * build ID at the stage and showing the total charge with a plus sign. InitForEmpty clears the row
 * and hides its info object; the fill methods leave visibility to ShowUsedFacilitiesInfo.
 */
using UnityEngine;

/// <summary>
/// One period's row of a checkout panel: the room or facility the guest used, and what it paid.
/// </summary>
public class UICheckoutVisitorUsedFacilInfo : MonoBehaviour
{
    [SerializeField] private UILabel _labelTileName;
    [SerializeField] private UILabel _labelCharge;
    [SerializeField] private GameObject _objInfo;

    public void InitForEmpty()
    {
        _labelTileName.text = "";
        _labelCharge.text = "";
        ShowUsedFacilitiesInfo(false);
    }

    public void InitUsedRoomInfo(UsingInfoAtRoom roomInfo)
    {
        RoomTile room = InnTileManager.Instance.FindRoomTileAtStage(roomInfo.buildID);
        // When no tile at the stage has this build ID, the name stays blank but the charge is
        // still shown.
        _labelTileName.text = room != null ? room.L10N_Name : "";
        _labelCharge.text = TextEffect.AddPlusSign(roomInfo.totalCharge);
    }

    public void InitUsedFacilInfo(UsingInfoAtFacil facilInfo)
    {
        FacilTile facil = InnTileManager.Instance.FindFacilTileAtStage(facilInfo.buildID);
        _labelTileName.text = facil != null ? facil.L10N_Name : "";
        _labelCharge.text = TextEffect.AddPlusSign(facilInfo.totalCharge);
    }

    public void ShowUsedFacilitiesInfo(bool isShow)
    {
        _objInfo.SetActive(isShow);
    }
}
