/*
 * Plain value-type records and two small enums that describe one stage's saved state, with no
 * behavior of their own. StageSaveData is the top record: a current day, the spawn data array and
 * an array of StageDailyRecordData. Each daily record gathers workers, skills, tiles, inn and
 * per-camp stats, units, drawn ids, happenings, quests and monthly goals. Many fields named for
 * states are stored as plain int, byte or sbyte instead of enum types. Copying any of these
 * structs copies its field values, but arrays and lists inside are references, so the original and
 * the copy share them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// UNIT is 0 and the skill members start at 11, so SKILL_GLOBAL is 12 and ETC is 99.
/// </summary>
public enum StageObjType
{
    UNIT,

    SKILL_ROW = 11,
    SKILL_GLOBAL,

    ETC = 99,
};

/// <summary>
/// In a default instance isError is false, every counter is 0 and totalVisitOfEachGrade is null.
/// </summary>
public struct SaveInfo_CampStat
{
    public bool isError;
    public int curDoubt;
    public int curBattleCount;
    public int curFame;

    /// <summary>
    /// An sbyte holds only -128 to 127.
    /// </summary>
    public sbyte curFameTier;

    public int totalVisit;
    /// <summary>
    /// No length is set here, so a reader must check the array for null and for its length before
    /// indexing it.
    /// </summary>
    public int[] totalVisitOfEachGrade;
    public int totalDeath;
    public int totalBreakAway;

    public int sumIncomeOnDay;
    public int sumDirectIncome;

};

public struct SaveInfo_InnStat
{
    public bool isError;
    public int curGold;

    public int curTokenAll;
    public int curTokenMou;
    public int curTokenSea;

    public int curAbilityOperExps;
    public int curAbilityServExps;
    public int curAbilityFoodExps;

    /// <summary>
    /// A reference field, so it is null in a default instance, and a copied struct shares the same
    /// list.
    /// </summary>
    public List<SaveInfo_SupEffect> supFxInfosOnInn;

    // 이벤트용 카운팅

    public int curSeTickCount;

    public int curDeTickCount;
    public int curDeDeathCountM;
    public int curDeDeathCountS;

    public int curReBtCountM;
    public int curReBtCountS;

    public int curLeInitCount;
    public int curLeCurCount;

    public int curGold_FM;

    public int curGoldSum_FM;
    public int curToken_FM;
    public int curBattleNumSum_FM;

    public bool didVolunteer;
};

public struct SaveInfo_SpawnData
{
    public int baseUID;
    public string SkinNameForNormal;
    /// <summary>
    /// Both attrScore here and favorScore and curDoubtInstant in SaveInfo_UnitStat are sbyte,
    /// limited to -128..127.
    /// </summary>
    public sbyte attrScore;
    public string spawnID;
    public string facilNameToWant;
    public bool notCalculSpawnPath;

    public string markedQuestsUNameOnMe;

    public string beAddMSEbaseDataUNames;
};

public struct SaveInfo_UnitStat
{
    public string spawnID;
    public string uName;
    public string skinName;
    public string strName;
    public string strTitle;
    /// <summary>
    /// The tile position is kept as two separate ints, row and lane.
    /// </summary>
    public int curTilePosRow;
    public int curTilePosLane;
    public int curState;
    public sbyte attrScore;
    public sbyte favorScore;
    public sbyte curDoubtInstant;
    public string facilityIDToWant;

    public List<SaveInfo_SupEffect> supFxInfosOnMe;

    public string markedQuestsUNameOnMe;
};

public struct RefInfoDB_UnitStat
{
    public string spawnID;
    public string uName;

    public int curDoubt;
    public int stateForDB;

    public int state;
    public sbyte favorScore;
    public sbyte clearedUnitHpnStep;
    /// <summary>
    /// Declares three sbyte fields in one statement, each defaulting to 0.
    /// </summary>
    public sbyte varUnitHpnType1, varUnitHpnType2, varUnitHpnType3;

    public bool hasBattle;
    public int spentGoldAtDay;
    public sbyte unlockPsStep;

    public int intDeathType;
};

// 타일 저장정보들
public struct SaveInfo_SkillTile
{
    public int campType;
    public int index;
    public string mSkillUName;

    public List<SaveInfo_SupEffect> supFXsOnTile;
};

public struct SaveInfo_HpnCase
{
    public string uName;
    public int hpnCaseState;
    public int deadline;
    public int remainedTurn;
    public bool isHidden;
    public string copedItems;

    public string unitSpawnID;
    public string noticeEventName;
    public bool isUnitHpn;
    public string facilIDForUnitHpn;
};

public struct SaveInfo_HpnItem
{
    public string uName;
    public int hpnItemState;
    public int duration;
    public int remainedTurn;
    public string parentCaseUName;
    public bool isResultB;
};

public enum QuestState
{
    NOT_DRAW,
    IN_PROGRESS,
    RESULT,
    DONE,
    ERROR
}

/// <summary>
/// With FAILED 0, NOT_YET 1, SUCCESS 2 and GREAT_SUCCESS 3, a test such as value &gt;= SUCCESS
/// accepts only 2 and 3.
/// </summary>
public enum QuestDoneType
{
    FAILED = 0,
    NOT_YET = 1,
    SUCCESS = 2,
    GREAT_SUCCESS = 3
}

public struct SaveInfo_QuestCondition
{
    public string paramForCheck;
};

public struct SaveInfo_Quest
{
    public string uName;
    /// <summary>
    /// Kept as int rather than an enum type. A cast such as (QuestState)3 gives DONE, and any int
    /// casts without error, even one that no member names.
    /// </summary>
    public int questState;
    public int questDoneType;
    public int deadline;
    public int curRemainedTurn;
    public string noticeEventName;
    public string successEventName;
    public string failedEventName;
    public SaveInfo_QuestCondition qCondition;
};

/// <summary>
/// mgState and mgCondState are bytes, holding 0 to 255.
/// </summary>
public struct SaveInfo_MonthlyGoal
{
    public int uid;

    public byte mgState;
    public byte mgCondState;
    public bool isHidden;

    public string mgCond_curValue;
};

public struct DrawedTokensInfo
{
    /// <summary>
    /// Tuple element names such as refBattleID exist only at compile time; at runtime the elements
    /// are Item1 and Item2.
    /// </summary>
    public List<(string refBattleID, List<BtCharThumbFXType> fxTypes)> inForestOnThisTime;
    public List<(string refBattleID, List<BtCharThumbFXType> fxTypes)> inSeasideOnThisTime;
};

/// <summary>
/// Each of these per-turn structs wraps a single string array, which is null in a default instance.
/// </summary>
public struct SaveInfo_SpawnIdsPerTurn
{
    public string[] spawnIds;
};

public struct SaveInfo_HpnIdsPerTurn
{
    public string[] hpnCaseUNames;
};

public struct SaveInfo_QuestIdsPerTurn
{
    public string[] questUNames;
};

public struct SaveInfo_SpecEventIdsPerTurn
{
    public string[] specEventsUName;
};

public struct SkillEffectInfoForAdd
{
    public string skillEffectUName;
    public int skillEffectUID;
    public int duration;
};

public struct SaveInfo_bSkill
{
    public string uName;
    public int skillState;

    public int curRemainedTurnForCooldown;
    public int curRemainedTurnForUsing;
    public int curRemainedNumOfUse;
};

/// <summary>
/// Has the same first fields as SaveInfo_bSkill, but keeps turns left for an area instead of for
/// using, and adds uTag.
/// </summary>
public struct SaveInfo_mSkill
{
    public string uName;
    public int skillState;

    public int curRemainedTurnForCooldown;
    public int curRemainedTurnForArea;
    public int curRemainedNumOfUse;

    public string uTag;

};

public struct SaveInfo_Worker
{
    public int workerType;
    public int workerState;
    public int workerCurAP;
    public int remainedTurnToReturn;
    public string refObjUName;
    public string refObjType;

};

public struct SaveInfo_SupEffect
{
    public string uName;
    public int supEffectState;
    public int curRemainedTurn;
    public int duration;
    public string genID;
    public string param;

    public string strSupComments;
};

public struct SaveInfo_InnEvents
{
    public string innEventUName;
    public bool eventResult;
};

/**
 *          장별 하루 단위처리 데이터 (StageDailyRecordData)
 */
public struct StageDailyRecordData
{
    /// <summary>
    /// False in a default instance, in which every array field below is also null.
    /// </summary>
    public bool isSaved;

    // 워커데이타
    public SaveInfo_Worker[] workerInfos;
    // 스킬데이타.  케릭터 데이타
    public SaveInfo_mSkill[] mSkillInfos;
    public SaveInfo_SkillTile[] skillTileInfos;
    public SaveInfo_bSkill[] bSkillInfos;
    public string[] lockedSkillUNames;
    public SaveInfo_InnStat innStatInfo;
    public SaveInfo_CampStat campStatInfo_Mou;
    public SaveInfo_CampStat campStatInfo_Sea;

    /// <summary>
    /// Unit data is kept in two arrays, one of RefInfoDB_UnitStat records and one of units on the
    /// field, and nothing here ties their lengths or order together.
    /// </summary>
    public RefInfoDB_UnitStat[] refInfoDB_UnitStats;
    public SaveInfo_UnitStat[] curUnitStatsOnField;

    public SaveInfo_SpawnIdsPerTurn spawnIds_forest;
    public SaveInfo_SpawnIdsPerTurn spawnIds_seaside;

    // 이벤트데이타
    public SaveInfo_InnEvents[] innEventFlags;

    public SaveInfo_SpecEventIdsPerTurn specEventDrawIds;
    /// <summary>
    /// Int16 entries range from -32768 to 32767.
    /// </summary>
    public Int16[] drawnReactHpnIds;
    public SaveInfo_HpnIdsPerTurn hpnDrawIds;
    public SaveInfo_HpnCase[] hpnCaseInfos;
    public SaveInfo_HpnItem[] hpnItemInfos;

    public SaveInfo_QuestIdsPerTurn questDrawIds;
    public SaveInfo_Quest[] questInfos;

    /// <summary>
    /// Defaults to DateTime.MinValue when never set.
    /// </summary>
    public DateTime savedTime;
    public SaveInfo_MonthlyGoal[] mgInfos;

}

/**
 *    stage 전체 분량의 DATA
 */
public struct StageSaveData
{
    /// <summary>
    /// A byte holds 0 to 255; in C#'s default unchecked context, adding 1 to 255 wraps to 0.
    /// </summary>
    public byte curDay;

    public SaveInfo_SpawnData[] allSpawnDatas;

    /// <summary>
    /// An array with no fixed length here; null until assigned.
    /// </summary>
    public StageDailyRecordData[] dailyRecordData;

}
