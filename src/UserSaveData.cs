public struct FmWispieItemInfo
{
    public bool isHidden;
    public int itemUid;
};

public struct FmWeeklyRecordData
{
    public VerInfoMigration curVerInfo;

    public int curFmThemeInfoUID;

    public int[] weekInitUIDs;

    public int spawnNumsOnWeekMou;
    public int spawnNumsOnWeekSea;

    public int defaultQUidOnWeek;

    public byte curWeekTotal;           // 몇째주차이니
    /// <summary>
    /// A short tops out at 32767 turns, and curWeekTotal, a byte, tops out at 255.
    /// </summary>
    public short curTurnTotal;
    public byte curDifficulty;

    public int[] upgradedWrUids;

    public int curTotalVisitorsCount_Mou;
    public int curTotalVisitorsCount_Sea;
    public int curTotalBattleCount;

    public int beUpgradeSkillUID;
    public string equipMoveSkillUNames;
    public string equipBattleSkillUNames;

    public string refParam;
};

/// <summary>
/// In a default instance camp is 0 (KALSTAJ_MOUNT) and wrType is 0 (DIRECT_SPAWN). WITHOUT_CAMP and
/// NONE must be set explicitly.
/// </summary>
public struct FmWeeeklyRewardInfos
{
    public CampType camp;
    public int tokenCost;

    public WrCompoType wrType;
    public int refValue1;
    public int refValue2;

    public string cardIllust;
    public string effectIconName;

    public bool isBought;
};

public struct SaveSlotInfo
{
    public int curWeek;
    public string curWeekTitleKey;
    public string timeInfo;

    public bool isInterimClear;
    public bool isFreeMode;
};

#if false // kept out: same name as the enum VerInfoMigration that the callers use; nothing uses this
public struct VerInfoMigration
{
    public int minYY;
    public int minMM;
    public int minDD;
    
    public int capYY;
    public int capMM;
    public int capDD;
};
#endif
