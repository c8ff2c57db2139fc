/*
 * Turns an inn reward tier into reward numbers by mapping each tier value to one row of fixed
 * eight-row tables. A row gives a fee range, a fixed room fee, fame and ability-experience ranges,
 * and a doubt range with a chance. The Find methods copy a row out, the Decide methods roll a
 * random value inside it, and the ExpectedValue methods return its midpoint. Every public method
 * goes through GetRowNum first, so a tier value it does not list falls back to row 0 of every
 * table.
 */
using UnityEngine;

public struct InnStatTierInfo
{
    // 주점/유곽 시설이용료 = { Min, Max }
    public static sbyte[] FindRewardInfoGold(int intRewardTierCharge)
    {
        // Row index is 0 to 7. The returned array is a fresh copy, so changing it leaves the table
        // untouched.
        var rowNum = GetRowNum(intRewardTierCharge);

       return new sbyte[]
        {
            _rewardInfoGold[rowNum, 0],
            _rewardInfoGold[rowNum, 1]
        };
    }

    /// <summary>
    /// The room fee table holds one fixed value per row, not a range; the top row gives 50.
    /// </summary>
    public static sbyte FindRewardInfoGoldAtRoom(int intRewardTierCharge)
    {
        var rowNum = GetRowNum(intRewardTierCharge, true);

        return _rewardInfoGoldAtRoom[rowNum];
    }

    // 보상평판 = { Min, Max }
    public static sbyte[] FindRewardInfoFame(int intRewardTierFame)
    {
        var rowNum = GetRowNum(intRewardTierFame);

       return new sbyte[]
        {
            _rewardInfoFame[rowNum, 0],
            _rewardInfoFame[rowNum, 1]
        };
    }

    // 보상의혹 = { Min, Max, 확률 }
    public static sbyte[] FindRewardInfoDoubt(int intRewardTierDoubt)
    {
        // The third element is the chance, in percent, that DecideDoubt grants any doubt at all.
        var rowNum = GetRowNum(intRewardTierDoubt);
        
       return new sbyte[]
        {
            _rewardInfoDoubt[rowNum, 0],
            _rewardInfoDoubt[rowNum, 1],
            _rewardInfoDoubt[rowNum, 2]
        };
    }

    // 보상 어빌리티 경험치 = { Min, Max }
    public static sbyte[] FindRewardInfoAbilExp(int intRewardTierAbility)
    {
        var rowNum = GetRowNum(intRewardTierAbility);

       return new sbyte[]
        {
            _rewardInfoAbilExp[rowNum, 0],
            _rewardInfoAbilExp[rowNum, 1]
        };
    }

    // 비용을 결정
    public static sbyte DecideCharge(int intRewardTierGold)
    {
        var row = FindRewardInfoGold(intRewardTierGold);
        // Integer Range excludes its upper bound, so max+1 makes both ends reachable: row {10, 15}
        // yields 10 to 15.
        var resultCost = UnityEngine.Random.Range(row[0], row[1] + 1); // [min, max+1)

        return (sbyte)resultCost;
    }
    // 평판을 결정
    public static sbyte DecideFame(int intRewardTierFame)
    {
        var row = FindRewardInfoFame(intRewardTierFame);
        var resultCost = UnityEngine.Random.Range(row[0], row[1] + 1); // [min, max+1)

        return (sbyte)resultCost;
    }
    // 의혹을 결정
    public static sbyte DecideDoubt(int intRewardTierDoubt)
    {
        var row = FindRewardInfoDoubt(intRewardTierDoubt);
        // Outside free mode, stage 1 never grants doubt, whatever the tier.
        if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum == 1) return 0;
        // The roll is 0 to 99 and passes while it is at most the chance; for a chance of 10, rolls
        // 0 to 10 pass.
        if (UnityEngine.Random.Range(0, 100) > row[2]) return 0;
        var resultCost = UnityEngine.Random.Range(row[0], row[1] + 1); // [min, max+1)

        return (sbyte)resultCost;
    }

    // 어빌리티 경험치를 결정
    public static sbyte DecideAbilExp(int intRewardTierAbilExp)
    {
        var row = FindRewardInfoAbilExp(intRewardTierAbilExp);
        var resultCost = UnityEngine.Random.Range(row[0], row[1] + 1); // [min, max+1)

        return (sbyte)resultCost;
    }

    // 주점/유곽 시설이용료 기대값
    public static sbyte ExpectedValueGold(int intRewardTierGold)
    {
        var row = FindRewardInfoGold(intRewardTierGold);
        // The midpoint is truncated by the cast: {3, 7} gives 5, and {5, 8} gives 6.5, which
        // returns 6.
        var result = (row[0] + row[1]) * 0.5f;

        return (sbyte)result;
    }
    public static sbyte GetValueGoldAtRoom(int intRewardTierGold)
    {
        // Returns the table value directly; unlike the fee range, nothing random is involved.
        var row = FindRewardInfoGoldAtRoom(intRewardTierGold);

        return row;
    }
    
    // 보상 평판 기대값
    public static sbyte ExpectedValueFame(int intRewardTierFame)
    {
        var row = FindRewardInfoFame(intRewardTierFame);
        var result = (row[0] + row[1]) * 0.5f;

        return (sbyte)result;
    }

    // 보상 의혹 기대값
    public static float ExpectedValueDoubt(int intRewardTierDoubt)
    {
        var row = FindRewardInfoDoubt(intRewardTierDoubt);
        // Average roll times chance over 100, kept as a float: {2, 5, 20} gives 7 × 20 × 0.005 =
        // 0.7.
        var result = (row[0] + row[1]) * row[2] * .005f;

        return result;
    }

    // 보상 어빌리티 경험치 기대값
    public static sbyte ExpectedValueAbilExp(int intRewardTierAbilExp)
    {
        var row = FindRewardInfoAbilExp(intRewardTierAbilExp);
        var result = (row[0] + row[1]) * 0.5f;

        return (sbyte)result;
    }

    /// <summary>
    /// Maps the tier to its table row, from SS at 7 down to CC at 1. All tables share this order,
    /// so higher tiers read larger values.
    /// </summary>
    private static int GetRowNum(int RewardTier, bool isForRoomCost = false)
    {
        var type = (InnStatTier)RewardTier;
        int row;
        switch (type)
        {
           
            case InnStatTier.SS:
                row = 7;
                break;
            
            case InnStatTier.S:
                row = 6;
                break;
            
            case InnStatTier.AA:
                row = 5;
                break;
          
            case InnStatTier.A:
                row = 4;
                break;
          
            case InnStatTier.BB:
                row = 3;
                break;
        
            case InnStatTier.B:
                row = 2;
                break;
        
            case InnStatTier.CC:
                row = 1;
                break;
          
            // Any other value, including integers outside the enum, lands on row 0, the smallest
            // entry of each table.
            default:
                row = 0;
                break;
        
        }

        return row; 
    }

    #region InnData

    // 숙박시설 등급 목록 for 방 생성
    private static sbyte[] _rewardInfoGoldAtRoom = new sbyte[]
    {
        5,
        8,
        12,
        16,
        20,
        25,
        35,
        50,
    };
    
    // 주점/유곽 시설이용료 목록
    private static sbyte[,] _rewardInfoGold = new sbyte[,]
    {
        { 3, 7 },
        { 5, 8 },
        { 10, 15 },
        { 13, 17 },
        { 20, 25 },
        { 23, 27 },
        { 30, 40 },
        { 35, 45 },
    };
    
    // 보상 평판 목록
    private static sbyte[,] _rewardInfoFame = new sbyte[,]
    {
        { 1, 2 },
        { 1, 3 },
        { 2, 3 },
        { 2, 4 },
        { 3, 4 },
        { 3, 5 },
        { 4, 6 },
        { 5, 6 },
    };

    // 보상 어빌리티 경험치 목록
    private static sbyte[,] _rewardInfoAbilExp = new sbyte[,]
    {
        { 1, 2 },
        { 1, 3 },
        { 2, 4 },
        { 3, 4 },
        { 3, 6 },
        { 4, 6 },
        { 5, 8 },
        { 6, 8 },
    };

    // 의혹 보상 목록
    private static sbyte[,] _rewardInfoDoubt = new sbyte[,]
    {
        { 1, 1, 10 },
        { 1, 2, 10 },
        { 2, 2, 15 },
        { 2, 3, 15 },
        { 2, 5, 20 },
        { 3, 5, 20 },
        { 3, 5, 25 },
        { 4, 5, 25 },
    };
    
    #endregion
}
