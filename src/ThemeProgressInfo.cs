/*
 * Holds one theme's monthly progress as public fields: the week reached, difficulty per week, the
 * income goal range, rank, gold and token tallies, and int-keyed quest and goal flags.
 */
using System.Collections.Generic;

/// <summary>
/// As a struct, a copy gets its own fields but shares the arrays and dictionaries with the
/// original.
/// </summary>
public struct ThemeProgressInfo
{
    public int                          monthNum;
    public string                       themeUName;
    public WeekProgress                 weekProgress;
    public DifficultyType[]             diffcultiesEachWeek;
    public (int min, int max)           monthlyIncomeGoals;
    public ThemeRank                    themeRank;
    public int                          earnGolds;          // rank등급 산정용 
    public int                          saraGold ;          // 사라 금화
    public short[]                      earnTokensAtStage;
    public short                        rewardTokenByEarnGold;
    public short[]                      remainTokens;
    public Dictionary<int, bool>        quests;             // 0: 성공 루트를 건지지 못한 날, 1: 성공적으로 일을 끝낸 날
    public Dictionary<int, bool>        monthlyGoals;       // 0: opened, 1: complete
}
/// <summary>
/// RANK_S is 0, so a zeroed ThemeProgressInfo reads as rank S; NONE stands apart at 99.
/// </summary>
public enum ThemeRank
{
    RANK_S = 0,
    RANK_A = 1,
    RANK_B = 2,
    NONE = 99,
}
