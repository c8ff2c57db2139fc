/// <summary>
/// Values 0-10 are explicit, so a member inserted mid-list needs its own unused number.
/// </summary>
public enum TileType
{
    Normal           = 0,
    SpawnWP          = 1,
    Spawn            = 2,
    Crossroad        = 3,
    GoPast           = 4,
    GoAway           = 5,
    EnterWP          = 6, // 방문할 수 없는 출입구 - staffRoom .. 등
    Enter            = 7,
    Battle           = 8,
    Approach         = 9,
    Skill            = 10, // 스킬 타일
    ENEMY_PART1_2_TILE = 11, // above every tile type here, so no tile is >= it
}
