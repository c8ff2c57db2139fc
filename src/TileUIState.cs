/// <summary>
/// Tile UI states; None is -1, so the zero default is Normal, and Hide is 99.
/// </summary>
public enum TileUIState
{
    None = -1,
    Normal = 0,
    Using = 1,
    Upgradable = 2,
    Hide = 99,
}
