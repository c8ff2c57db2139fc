/// <summary>
/// Named plots of the inn board (TileSpaceData.tilePos): the upper-left and lower-right spaces
/// a camp owns from the start of a new game.
/// </summary>
public static class InnTilePos
{
    public const int LU = 0;
    public const int RD = 11;
}
