/// <summary>
/// Tile kinds for movement; ROW equals NormalTile, and both cross-road names equal CROSSROAD.
/// </summary>
public enum UsableTileType
{
    None = 0,        // random move ( npcMoveController in )
    NormalTile = 1,
    ROW = NormalTile,
    GoAwayTile = 2,
    CITY = 3,
    CROSSROAD = 4,
    CROSS_ROAD_LEFT = CROSSROAD,
    CROSS_ROAD_RIGHT = CROSSROAD,
}
