using UnityEngine;

/// <summary>
/// Staying guest's part of the character tooltip: the room checked into, and per period of the day
/// the facility used there, the room when the guest stayed in it, or "-".
/// </summary>
public class CharacterInfoStaying : MonoBehaviour
{
    [SerializeField] private UILabel _labelRoomName;
    /// <summary>
    /// One label per period, morning first.
    /// </summary>
    [SerializeField] private UILabel[] _labelUsedPerPeriod;

    public void SetStayingInfo(CharacterInStage visitor)
    {
        RoomTile room = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
        string roomName = room != null ? room.L10N_Name : "-";
        _labelRoomName.text = roomName;

        for (int i = 0; i < _labelUsedPerPeriod.Length; i++)
        {
            string usedName = "-";
            if (visitor.UsedFacilTile(i))
            {
                FacilTile facil = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos(i), (int)visitor.Camp);
                if (facil != null)
                    usedName = facil.L10N_Name;
            }
            else if (visitor.StayedRoomTile(i))
            {
                usedName = roomName;
            }
            _labelUsedPerPeriod[i].text = usedName;
        }
    }
}
