/// <summary>
/// State of one favor score step icon; only NORMAL shows its marker.
/// </summary>
public enum FavorScoreIconState
{
    RAW = 0,
    NORMAL,
    ABLE,
    DONE,
}
