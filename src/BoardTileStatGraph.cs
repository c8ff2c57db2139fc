using UnityEngine;

/// <summary>
/// Bar graph of a room or facility tile's UI tiers, one bar per stat in the board's value order:
/// 0 charge, 1 fame, 2 doubt, 3 operation, 4 service, 5 food. A bar is full at tier SS.
/// </summary>
public class BoardTileStatGraph : MonoBehaviour
{
    [SerializeField] private UISprite[] _bars;

    public void SetGraph(RoomTile roomTile)
    {
        SetBars(roomTile.TierUICharge, roomTile.TierUIFame, roomTile.TierUIDoubt, roomTile.TierUIOper, roomTile.TierUIServ, roomTile.TierUIFood);
    }

    /// <summary>
    /// Facilities have no doubt tier, so that bar stays empty.
    /// </summary>
    public void SetGraph(FacilTile facilTile)
    {
        SetBars(facilTile.TierUICharge, facilTile.TierUIFame, facilTile.TierUIDoubt, facilTile.TierUIOper, facilTile.TierUIServ, facilTile.TierUIFood);
    }

    public void SetEmpty()
    {
        SetBars(InnStatTier.NONE, InnStatTier.NONE, InnStatTier.NONE, InnStatTier.NONE, InnStatTier.NONE, InnStatTier.NONE);
    }

    private void SetBars(params InnStatTier[] tiers)
    {
        // Extra bars beyond the six stats are left as they are.
        for (int i = 0; i < _bars.Length && i < tiers.Length; i++)
        {
            _bars[i].fillAmount = (float)tiers[i] / (float)InnStatTier.SS;
        }
    }
}
