
/*
 * Declares the program's shared enumerations, a popup-close delegate and a few small structs, with
 * no logic of its own. Many enums give explicit numbers that split members into bands, such as
 * hundreds in BSkAreaType or tens in SupportType, and several give one value many alias names.
 * Aliases are equal values, so comparisons cannot tell them apart, and a switch cannot list two
 * aliases as separate cases. A member without an explicit number takes the previous member's value
 * plus one, and this holds after an alias too.
 */
using MoreMountains.Feedbacks;

using Newtonsoft.Json;

using Spine.Unity;

using System;

using TMPro;

using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// SARA to MAY are 0 to 3, and LILAIN follows FREEMODE, so it is 100.
/// </summary>
public enum CommenterType
{
    SARA,
    BUTTER,
    BAMI,
    MAY,

    FREEMODE    = 99,
    LILAIN,

};

/// <summary>
/// An unset field of this type, such as the serialized one in AppInfo, reads as DEMO (0). DEV is 9
/// and EXHIBITION 10.
/// </summary>
public enum GameBuildType : int
{
    DEMO,
    PROLOGUE,
    CBT,
    EA,

    DEV = 9,

    EXHIBITION = 10,
};

public enum CharStateOnDB
{
    NoSpawned = 0,
    Alive = 1,
    BreakAway = 2,
    Dead = 3,
};

public enum MGoalLogMsgType
{
    SUCCESS = 0,
    FAILED,
    SUCCESS_SOON,
    FAIL_SOON,
};

/// <summary>
/// Size is 3, the count of ranks before it, so it can serve as a length for per-rank arrays.
/// </summary>
public enum FavorRank
{
    NORMAL = 0,
    LIKE,
    LOVE,
    Size,
};

public enum SpawnType
{
    BALANCE = 0,
    LINEAR,
    RUSH_EARLY,
    RUSH_MID,
    RUSH_LATE,
};

public enum FameTier
{
    WOOD = 0,
    BRONZE,
    SILVER,
    GOLD,
    PLATINUM
};

/// <summary>
/// IMMEDIATE shares 0 with VISITOR, so DOUBT_MAX counts on from it as 1 and R_DOUBT_BONUS ends at
/// 6.
/// </summary>
public enum FameBonusType
{
    VISITOR = 0,
    IMMEDIATE = VISITOR,
    DOUBT_MAX,
    BT_SUP_FX,
    FACIL_BONUS,
    DOUBLE_TIP,
    INC_TIP_RATIO,
    R_DOUBT_BONUS
};

public enum DrawHappeningType
{
    BLACK_MARKET,
    LOCAL_EVENT
};

public enum StageEventType
{
    HAPPENING,
    DIALOG = HAPPENING, // callers look its names up as happening cases
    QUEST,
    SPAWN,
    ONLY_DIALOGUE
};

/// <summary>
/// WEEK02 follows WEEK01 as 102.
/// </summary>
public enum SpawnUnitRatio
{
    ALLRANDOM = 0,

    DEFAULT   = 1,

    WEEK01 = 101,
    WEEK02
};

public enum DoubtState
{
    SAFE = 0,
    ALERT,
    DANGER
};

/// <summary>
/// Real grades run NORMAL 0, RARE 1, UNIQUE 2, LEGENDARY 3, each with aliases. RANDOM_OnlyForSpawn
/// is -99, so a test like grade &gt;= RARE leaves it out.
/// </summary>
public enum CharacterGrade
{
    NORMAL = 0,
    Normal = NORMAL,
    COMMON = NORMAL,
    NONE = NORMAL,      // callers' "visitors": no record below RARE
    RARE,
    NAMED = RARE,
    UNIQUE,
    EPIC = UNIQUE,
    GHOST = UNIQUE,
    LEGENDARY,
    HERO = LEGENDARY,

    RANDOM_OnlyForSpawn = -99
};

/// <summary>
/// The two special modes are negative, so the rooms start at ATTIC 0 and a default value is ATTIC,
/// not NONE.
/// </summary>
public enum InnLobbyMode
{
    ONLY_BACKGROUND = -2,
    NONE = -1,

    ATTIC = 0,
    LOBBY,
    MANAGE,
};

/// <summary>
/// Five names share 0, then MIDDAY is 1, EVENING 2 and NIGHT 3.
/// </summary>
public enum PeriodOfDay
{
    MORNING = 0,
    Morning = MORNING,
    Day = MORNING,
    NONE = MORNING,     // callers' start of the day
    None = MORNING,
    MIDDAY,
    EVENING,
    NIGHT,
};

public enum DeptType
{
    MARKETING = 0,
    SECURITY,
    FACILITY,
    SERVICE,

    NONE = 99
};

public enum DeptEffectType
{
    SPAWNADD = 1,
    SPAWNCTRL = 2,
    MKTCOST = 3,
    RECDOUBT = 4,

    ADDBSKILL = 11,
    ADDMSKILL = 21,

    USESERVICE = 31,
    SELECTROOM = 32,
    MORETIP = 33,
    DECDOUBT = 34,
};

/// <summary>
/// The three new free-mode keys, 4 to 6, sit 4 above DifficultyType's EASY, NORMAL and HARD, in the
/// same order.
/// </summary>
public enum KeyForViewLoader
{
    NOT_USE = -1,

    STAGE_CONTINUE = 1,
    STAGE_NEW = 2,
    STAGE_CONTINUE_FM = 3,
    STAGE_NEW_FM_EASY = 4,
    STAGE_NEW_FM_NORMAL = 5,
    STAGE_NEW_FM_HARD = 6,
};
/// <summary>
/// SARA, BUTTER and BAMI match CommenterType's values 0 to 2, but 3 is DORA here and MAY there.
/// </summary>
public enum DeptLeaderType
{
    SARA = 0,
    BUTTER,
    BAMI,
    DORA,
    NONE = 99
};

public enum EventLoc
{
    IN_LOBBY = 0,
    IN_PREPARE,
    STAGE,
    BATTLE
};

/// <summary>
/// Members are numbered 0 for position through 9 for color.
/// </summary>
public enum LeanProp
{
    // Less technical:
    position,
    localPosition,

    // Low-Level Changes:
    x,
    y,
    z,
    localX,
    localY,
    localZ,
    scale,
    color,
};

/// <summary>
/// The last setting, USE_BARELY_AUDIBLE, is 13, and _MaxNum is 30, so anything sized by _MaxNum has
/// slots beyond the named settings.
/// </summary>
public enum UserSettingType
{
    RESOLUTION_WIDTH = 0,
    RESOLUTION_HEIGHT,
    FULL_SCREEN_MODE,
    N_A_RATIO,
    GRAPHIC_QUALITY,
    VSYNC,
    MONITOR_DISPLAY,
    REFRESH_RATE,

    MUSIC_VOLUME,
    AMBIENCE_VOLUME,
    SE_VOLUME,
    SPEECH_VOLUME,
    OUT_OF_FOCUS_MUTE,
    USE_BARELY_AUDIBLE,

    _MaxNum = 30,
};

/// <summary>
/// None is 0 and the default, followed by SetupTurn 1 through Result 8 in declaration order.
/// </summary>
public enum PhaseType
{
    None = 0,

    SetupTurn,
    PreNotice,
    Move,
    Battle,

    EnterInn,
    StayingInn,

    WrapupData,
    Result

};

/// <summary>
/// RARE_LOCK shares -1 with NONE and UNIQUE_LOCK shares 0 with LOCKED. A default value is therefore
/// LOCKED, not NONE, and NORMAL is 1.
/// </summary>
public enum CharacterPersonalityState
{
    NONE = -1,
    RARE_LOCK = NONE,
    LOCKED,
    UNIQUE_LOCK = LOCKED,
    NORMAL
};

// Skill enum
public enum SkillState
{
    NOT_USE = 0,
    LOCKED,
    NORMAL,
    SELECTED,
    RESERVED,
    ON_USING,
    ON_COOLDOWN,
    COOL_DOWN = ON_COOLDOWN,
    EXHAUSTED,
    RESULT
};

/// <summary>
/// Grouped by tens: people 1 to 9, gold 21 and 22, FAME 31, then DOUBT 41 runs on to KIPFEL 46.
/// GOLD_ALL is 45, outside the 20s with the other gold members.
/// </summary>
public enum CostType
{
    NONE = 0,

    // 타입이 분명하기때문에 캐릭터이름이 하드코딩으로 들어간다
    WISPIE = 1,
    SARA = 2,
    BUTTER,
    BAMI,
    MAY,
    ALL_STAFF_EVENT = 9,

    GOLD = 21,
    GOLD_BYFAME = 22,

    FAME = 31,
    DOUBT = 41,
    TOKEN_MOUNTAIN,
    TOKEN_SEASIDE,
    TOKEN_ALL,
    GOLD_ALL,
    KIPFEL,
};

public enum FacilBonus
{
    NONE = 0,
    SKILL,
    MAX_AP,
    BLACKMARKET,

};

// Spine Types
public enum UnitSpineType
{
    IDLE,
    STUN_WALK,
    RUNRUN_ATTENTION,

    MOVE,

    BATTLE,

    BATTLE_SKILL_NORMAL,
    BATTLE_SKILL_1,
    BATTLE_SKILL_2,

    DOWN,
};

// AI state
public enum UnitAIState
{
    // Explorer
    IDLE = 0,
    LOBBY,
    TRACKING,
    ESCAPE,
    RUMORED,

    STAY,
    BATTLE,
    WANDER,

    // Mob
    ATTACK,
    SUPER_ARMOR,
    MOVING,
    STUN,
    DEAD,



};

/// <summary>
/// Enabled shares 0 with Normal, so None is 5 and not the default value.
/// </summary>
public enum CommonUIState
{
    Normal = 0,
    Enabled = Normal,
    Reserved,
    Disabled,
    Using,
    Selected,
    None,
};

public enum PopupResultType
{
    None = 0,
    Ok,
    Cancel,
    Yes,
    No,
    Close
}

/// <summary>
/// Receives a single PopupResultType, whose default value 0 is None.
/// </summary>
public delegate void PopupCloseCallback(PopupResultType result);

public enum MementoType
{
    CHAP = 0,
    ADV,
    ETC,
};
/// <summary>
/// FAILED is -1, so a default value is NORMAL (0), and FINAL is 5.
/// </summary>
public enum WeekStatusType
{
    FAILED = -1,
    NORMAL = 0,
    INTERIM,
    CLEARED,
    CHAP1,
    CHAP2,
    FINAL
};

public enum DiagType
{
    PORTRAIT = 0,
    SIMPLE,
    EVENT_CG,
    TUTORIAL,
    SEPARATOR,
    NONE = 99
}

public enum BattleSituationState
{
    CLEARED,
    DEAD,
    BREAK_AWAY,
};

/// <summary>
/// No member has 0, so a default instance matches none of the names.
/// </summary>
public enum GamePadControllerType
{
    NONE = -1,
    PS_CONTROLLER = 1,
    XBOX_CONTROLLER = 2,
    SWITCH_PROCON = 3,
};

public enum RoomType
{
    DORMITORY = 0,
    STANDARD,
    DELUXE,
    SUITE,
    ROYAL,
    NONE = 99
};

/// <summary>
/// A default CampType is 0, which is MOUNTAIN and its aliases, not NONE (-1). INN is 2 and
/// ALL_OnlyForSpawn is 98.
/// </summary>
public enum CampType
{
    // Ascending with the negatives last (the runtime's unsigned order) and the callers' name first
    // in each value, so the runtime keeps this order and ToString gives MOUNTAIN, SEASIDE, NONE.
    MOUNTAIN = 0,
    KALSTAJ_MOUNT = 0,
    MOU = MOUNTAIN, MOUNTAINTOP = MOUNTAIN, Mounting = MOUNTAIN, FOREST = MOUNTAIN,
    HERO = MOUNTAIN, ALLIES = MOUNTAIN, ADVERSARY = MOUNTAIN, FAIRY = MOUNTAIN, FORCE = MOUNTAIN,
    SEASIDE = 1,
    ATHIKO_SEASIDE = 1,
    SEA = SEASIDE, MONSTER = SEASIDE, SUNNY = SEASIDE, Alpha = SEASIDE,
    INN = 2,
    ALL_OnlyForSpawn = 98,

    /// <summary>
    /// Values follow declaration order, not the name suffix: KALSTAJ_VILLAGE_15 is 105, and
    /// ATHIKO_PORT_15 is 205.
    /// </summary>
    KALSTAJ_VILLAGE_5 = 101,
    KALSTAJ_VILLAGE_7,
    KALSTAJ_VILLAGE_9,
    KALSTAJ_VILLAGE_11,
    KALSTAJ_VILLAGE_15,

    ATHIKO_PORT_5 = 201,
    ATHIKO_PORT_7,
    ATHIKO_PORT_9,
    ATHIKO_PORT_11,
    ATHIKO_PORT_15,

    NONE = -1,
    WITHOUT_CAMP = -1,
};

public enum CampBGMType
{
    OPENING = 0,
    OPENING_VILLAGE,
    OPENING_SEASIDE,

    MAIN_FOREST = 10,

    SEASIDE = 20,

    // RESERVED
    DAY = 30,
    NIGHT,
};

/// <summary>
/// Starts at 1, so a default value of 0 matches no member.
/// </summary>
public enum PlatformType
{
    STEAM = 1,
    STOVE
};

public enum JobType
{
    None = 0,
    Warrior = 1,
    Thief = 2,
    Archer = 3,
    Magician = 4,
    Cleric = 5
};

/// <summary>
/// Each RankN has the value N, and None is 0.
/// </summary>
public enum CombatRank
{
    None = 0,
    Rank1 = 1,
    Rank2 = 2,
    Rank3 = 3,
    Rank4 = 4,
    Rank5 = 5,
    Rank6 = 6
};

/// <summary>
/// The races run BEE 0 to WEASLE 22, STAFF is 90 and UNFIXED is 99. A default value is BEE, not
/// UNFIXED.
/// </summary>
public enum RaceType
{
    UNFIXED     = 99,

    BEE         = 0,
    BUG,
    CHESTNUT,
    COW,
    DOG,
    DWARF,
    ELF,
    FROG,
    HUMAN,
    LIZARD,
    MOSKITO,
    MOUSE,
    MUSHROOM,
    PENGUIN,
    PLANT,
    POTATO,
    RABBIT,
    RACOON,
    SNAKE,
    SWEETPOTATO,
    TOAD,
    TURTLE,
    WEASLE,

    STAFF       = 90
};

/// <summary>
/// The numbers differ from RaceType's: a numeric cast of RaceType.DOG (4) lands on COW here, where
/// DOG is 5.
/// </summary>
public enum NamePoolType
{
    NOTUSE = 99,

    COMMON = 0,
    BEE,
    BUG,
    CHESTNUT,
    COW,
    DOG,
    DWARF,
    ELF,
    HUMAN_MALE,
    HUMAN_FEMALE,
    MOUSE,
    PENGUIN,
    RABBIT,
    FROG,
    TOAD,
    RACCOON,
    POTATO,
    ARABIAN,
};

public enum DeathType
{
    NONE = 0,
    BATTLE,
    LIGHTNING
};

/// <summary>
/// Conditions are numbered 0 for VISIT_SUM through 24 for VISIT_SUM_FM, with ETC at 99.
/// </summary>
public enum QConditionType
{
    VISIT_SUM = 0,
    NO_BATTLE,
    BTCOUNTLESS,
    NO_DOUBTALERT,
    EARNGOLD,
    PORTALACCIDENT,
    DUE_DILIGENCE,
    VISIT_MUST,
    INCFAME,
    USESKILL,
    VISIT_CAMPONLY,
    FULLBOOKING,
    VISIT_RAREPLUS,
    ONLYCODE,
    NOTMISSED_FB,
    VISIT_OR_NOT,
    AVOID_DEATH,
    VISIT_MSE,
    HAVEGOLD_FM,
    STAFF_USE,
    HPN_DO,
    HPN_DO_BLACK,
    VISIT_GAP_LESS,

    VISIT_RAREPLUS_FM,
    VISIT_SUM_FM,

    ETC = 99,
};

/// <summary>
/// Starts at 1, so a default value of 0 matches no condition. INNTILE_OPEN_NUM is explicitly 6,
/// which equals what would follow DOUBT_KEEP anyway.
/// </summary>
public enum MgCondType
{
    CLEAR_CHAP = 1,
    EARN_GOLD,
    BT_LESS,
    BT_MORE,
    DOUBT_KEEP,

    INNTILE_OPEN_NUM = 6,
    VISIT,
    VISIT_RAREPLUS,
    FAME_BOTH,
    FULLBOOKING,

    SKILL_LESS,
    SKILL_MORE,
    STAFF_USE,
    SUB_QUE_MORE,
    QUEST_SUCCESS,
    QUEST_SUCCESS_OR,
    QUEST_FAILED,
    VISIT_GAP_LESS,
    FAME_MORE,
};

/// <summary>
/// VERY_IMPT follows NOTUSE, so it is 100 and numerically the largest member.
/// </summary>
public enum QuestGrade
{
    OPTIONAL = 0,
    DETAIL = OPTIONAL,
    ESSENTIAL = 1,
    NOTUSE = 99,
    VERY_IMPT,
};

/// <summary>
/// DRAWHPNI through TOKEN_FM are 1 to 14, then GAMEOVER is 98 and ETC is 99.
/// </summary>
public enum QuestRewardType
{
    NONE = 0,

    DRAWHPNI = 1,
    DOUBT,
    GOLD,
    FAME,
    DURABILITY,

    CLOSE_INN,

    TOKEN_MOU,
    TOKEN_SEA,
    TOKEN_ALL,

    ABIL_OPER,
    ABIL_FOOD,
    ABIL_SERV,
    ABIL_ALL,

    TOKEN_FM,

    GAMEOVER = 98,

    ETC = 99
};

public enum QuestRewardState
{
    NotUse = 0,
    Ready,
    InProgress,
    Done,
};

/// <summary>
/// NOT_USE is 999, so a default value is R_MOVCOST_UP (0). Bands: R_ from 0, U_ from 21, BT_U_ from
/// 50, I_ from 70 and 90. Aliases such as CLOSE_FACIL_FAIRY share a value, and counting resumes
/// after them, so I_NOFACIL_S is 73.
/// </summary>
public enum SupportType
{
    NOT_USE = 999,

    // Array
    R_MOVCOST_UP = 0,
    R_MOVECOST = R_MOVCOST_UP,
    R_PULL,
    R_DROPIN_ST,
    R_BEDEATH,
    R_WARP_ST,

    // Char
    U_STUN = 21,
    U_ATTR_UP,
    U_SPEED_UP,
    U_SPEED_DOWN,
    U_NOSTAY,
    U_BEDEATH,
    U_USEPORTAL,
    U_MUSTENTER,
    U_IMMUNE,
    U_ROBBERIED,
    U_CANCEL_SPAWN,
    U_ENTER_HPN,

    U_NODOUBT = 40,

    BT_U_PROVOKE = 50,
    BT_U_AVOID,
    BT_U_TOKEN_UP,
    BT_U_TOKEN_DOWN,
    BT_U_NODOUBT,

    // renewed Inn system
    I_SPAWN_VISIT_M = 70,
    I_SPAWN_VISIT_S,
    I_NOFACIL_M,
    CLOSE_FACIL_FAIRY = I_NOFACIL_M,
    I_NOFACIL_S,
    CLOSE_FACIL_KNINGHT = I_NOFACIL_S,

    I_UNSTABLEPORTAL,
    I_CLOSEINN,
    I_DOUBLEDOUBT_M,
    I_DOUBLEDOUBT_S,

    // INN_EVENT
    I_RUMORDOUBT_M,
    I_RUMORDOUBT_S,

    I_NOTRIP_SARA,

    I_COOLDOWN_UP_INNSKILL = 90,

    I_CANCELSPAWN,
    I_INFINITEAP,
};

public enum SupFxState
{
    NORMAL = 0,

    RESERVED,
    PRE_ACTIVE,
    ACTIVED,
    RESULT,
    DONE,
};

public enum SkillUsingType
{
    None = 0,
    Move,
    Battle

};

[System.Serializable]
public enum SoundType
{
    BGM = 0,
    SFX,
    AMBIENCE
};

/// <summary>
/// Four names share 0, then Happening is 1, Weather 2 and Leader 10.
/// </summary>
public enum SkillGeneratorType
{
    Inn = 0,
    Player = Inn,
    MainMap = Inn,
    NONE = Inn,         // callers' playable (non-event) skills
    Happening,
    Weather,
    Leader = 10,
};

public enum CharacterType
{
    VISITOR = 0,
    STAFF
};

/// <summary>
/// N is an alias of NORMAL (1), so HARD is 2.
/// </summary>
public enum DifficultyType
{
    EASY = 0,
    NORMAL,
    N = NORMAL,
    HARD,
};

public enum SkillEffectCategory
{
    None = 0,

    Stun,
    Speed,
    AttrScore,
};

public enum MSkillEffectType
{
    SUP_TILE = 0,
    SUP_UNIT,
    PAY_GOLD,
    WARP_LOBBY,
    ROBBERY,
    DEL_SKILL,
    INC_DOUBT,
    DEC_DOUBT,
    INC_FAME,
    LUCKYDRAW,
    SUP_INN
};

public enum MSE_State
{
    NotUse = 0,
    Normal,
    Ready,
    InProgress,
    Done,
}

public enum MSE_DurationType
{
    Area = 0,
    Self,

    NotUse = 99
};

public enum BSkWidthType
{
    MAMUL = 0,
    N_WIDE,
    MAX
};

// bSkill Affect area type
public enum BSkAreaType
{
    NONE = 0,

    LINE_X = 101,
    LINE_Y,
    MX,

    TrShd = 200,
    TrDwn,

    REC = 300,

    PLAIN = 400,
    PLAIN_C,
    W_ARRW,

    MS_01 = 501,
    MS_02,
    MS_03,
    MS_04,
    MS_05,

    MS_06 = 601,
    MS_07,
    MS_08,
    MS_09,
    MS_10,
    MS_11,
    MS_12,
    MS_13,
    MS_14,

    O3_01 = 701,
    O3_02,
    O3_03,
    O3_04,
    O3_05,
    O3_06,
    O3_07,
    O3_08,
    O3_09,
    O3_10,
    O3_11,


    ISSO = 800,
    SOU,


    N = 1200,
    NE,
    E,
    SE,
    S,
    SW,
    W,
    NW,
    SelfOnly,
    THREE_W,
    LOBBY = 1210,
    QUAD = 1211,
    ALL = 2000
};

public enum MSkillInstallType
{
    Empty = 0,
    Overlap,
    Absolute,

    None = 99
};

/// <summary>
/// CITY is 11 and CROSSROAD follows it as 12.
/// </summary>
public enum MSkillTargetType
{
    ROW = 0,
    Tile = ROW,
    GLOBAL,
    TARGET,

    CAMP = 10,
    CITY,
    Tile_Same = CITY,   // callers' second on-tile case; CROSSROAD has no name there
    CROSSROAD,

    HPN = 20,

    COPYCAT = 30,
    INNSTAT = 90

};

public enum CharActionMode
{
    NORMAL = 0,

    Stun,

    Provoking,
    Avoiding,

    Dispersed,

    Absorbed,

    Try2Enter,
};

public enum HpnEventType
{

    None = 0,
    Spawn,
    DrawHpnI,
    DoubtMark,
    DoubtValue,
    SetSkillM,
    PortalDurability,
    Gold,

    Etc = 89,
    Showing = 99
}

public enum HpnCaseState
{
    NOT_DRAW = 0,

    NORMAL,

    RESERVED,

    COPED,
    EXPIRED
}

public enum HpnEnforceType
{
    NOT_ENFORCE = 0,

    ONLY_ENFORCE,
    DIRECT_FIRMUP
};

/// <summary>
/// The explicit 10, 22 and 30 equal what counting would give. Adding a member before any of them
/// without renumbering would make two names share a value, with no error from the compiler.
/// </summary>
public enum HpnEffectType
{
    NONE = 0,

    SPAWN = 1,
    DRAW_HPN,
    DOUBT,
    GOLD,
    FAME,

    ABILEXP_OPER,
    ABILEXP_SERV,
    ABILEXP_FOOD,
    ABILEXP_RANDOM_1,
    ABILEXP_RANDOM_2 = 10,

    SET_MS,
    SET_MSE,

    INC_VISITOR,
    CLOSE_FACILITY,
    OPEN_FACILITY,
    NOT_USE_FACIL,

    UNSTABLE_PORTAL,
    CLOSE_INN,
    SUPFX_ADD_INN,
    SUPFX_DEL_INN,

    RESET_BTCOUNT,
    INC_FAVOR = 22,

    TOKEN_ALL,
    TOKEN_MOU,
    TOKEN_SEA,

    ADV_FAVOR,
    ADV_GIFT,
    DOUBT_DC_CAMP,
    GOLD_DC,
    DOUBT_FT = 30,
    CANCEL_REGHPN,
}

public enum HpnEffectState
{
    NOT_READY = 0,

    NORMAL,
    READY,
    IN_PROGRESS,
    DONE,
};

public enum HpnItemState
{
    NOT_DRAW,

    NORMAL,

    RESERVED,

    IN_PROGRESS,
    RESULT,
    DONE,
    CLOSED
}

public enum FacilityType
{
    CAFE = 0,
    RESTRAUNT = 1,



    TAVERN = 10,
    GAME = 11,

    STAGE = 12,

    SHOP = 20,
    TRAINING = 21,

    SPA = 22,

    HOTSPRING = 30,
    WETLAND = 31,
    GARDEN = 32

}

/// <summary>
/// Bands by tens: rooms 1 to 6, then cafe 11 to 16 up to shop 61 to 66. No member is 0, so a
/// default value matches none.
/// </summary>
public enum FacilitySubType
{
    ALLROOM = 99,

    NO_ADVHPN = -1,

    R_DORMITORY = 1,
    R_STANDARD2,
    R_STANDARD1,
    R_DELUXE,
    R_SUITE,
    R_ROYAL,

    F_CAFE_M1 = 11,
    F_CAFE_M2,
    F_CAFE_M3,
    F_CAFE_S1,
    F_CAFE_S2,
    F_CAFE_S3,

    F_TAVERN_M1 = 21,
    F_TAVERN_M2,
    F_TAVERN_M3,
    F_TAVERN_S1,
    F_TAVERN_S2,
    F_TAVERN_S3,

    F_TRAIN_M1 = 31,
    F_TRAIN_M2,
    F_TRAIN_S1,
    F_TRAIN_S2,

    F_BISTRO1_M1 = 41,
    F_BISTRO1_M2,
    F_BISTRO1_S1,
    F_BISTRO1_S2,

    F_BISTRO2_M1 = 51,
    F_BISTRO2_M2,
    F_BISTRO2_M3,
    F_BISTRO2_S1,
    F_BISTRO2_S2,

    F_SHOP_M1 = 61,
    F_SHOP_M2,
    F_SHOP_M3,
    F_SHOP_S1,
    F_SHOP_S2,
    F_SHOP_S3
};

public enum AIType
{
    NONE,
};

public enum MoveType
{
    Normal = 0,
    Warp,
    EnterInn
}

public enum TownGateMode
{
    Standby = 0,
    EnterGate,
    Transfer,
    OutGate,
    EnterNext_N,
    EnterNext_B,
    Clear,
    EnterTrader,
    EnterFacility
}

/// <summary>
/// Tiers rise from C 1 to SS 8, with NONE at 0.
/// </summary>
public enum InnStatTier
{
    NONE = 0,
    C,
    CC,
    B,
    BB,
    A,
    AA,
    S,
    SS,
}

public enum PsUnlockLV
{
    NONE,
    PS1,
    PS2,
    PS3,
}

public enum BattleCameraType
{
    Terrain,
    Unit
}

public enum CharacterHUDType
{
    Normal,
    Battle,
}

/// <summary>
/// CONDIMENT is 2 here but 1 in UniTickTaskType_Simple, so the two enums do not convert by number.
/// </summary>
public enum UniTickPlayType
{
    NORMAL = 0,
    AUTOCURVE_SPEEDFX,
    CONDIMENT,
    DUALWIELD,
    DEMO,
    SERIAL_FOR_HUD,
    CURVE_SPEEDFX,
    NATURAL_LINE,
    DELAYED_UNIT,
    ETC
};

public enum UniTickTaskType_Simple
{
    NORMAL = 0,
    CONDIMENT,
    DUALWIELD,
    NATURAL_LINE,
    ETC


};

public enum MouseCursorType
{
    None = 0,
    Default,
    Maginifier,
    Clickable,
    Tooltip,
    Unable,
    Hand,
    HandGrab,
    Loading,
    FinishLoading,
    Talking,

}

public enum WrQualityLimitType
{
    UNLIMITED = 0,
    LIGHT_COST,
    WISPIE_COST
};

public enum WrActiveType
{
    NORMAL = 0,
    AUTO_FILLING_FIX
};


public enum TargetPriorityType
{
    Near = 0,
    Far,
    HP_High,
    HP_Low,
    AttackSpeed_High
};

/// <summary>
/// MONTHLY_REPORT follows NONE (-1), so it is 0 and the default value, with SYSTEM at 3.
/// </summary>
public enum StageMenuTab
{
    AS_IS = -5,
    NONE = -1,
    MONTHLY_REPORT,
    TODAY_LOG,
    EVENTS,
    SYSTEM,
};

public struct CountEventValues
{
    public int regCount_BlackMarket_M;
    public int regCount_BlackMarket_S;

    public int regCount_Rumor_M;
    public int regCount_Rumor_S;

    public int regCount_Local_Use;
};

public enum MSE_OccurTileType
{
    BOTH = 0,
    ONLY_ENTER,
    ONLY_START,

    NONE = 99
};

public enum MSE_PickUnitType
{
    ALL = 0,
    WANT_ENTER,

    NOT_USE = 99
};

/// <summary>
/// In a default instance scale is Vector3.zero, not (1, 1, 1).
/// </summary>
public struct CharacterInitialInfo
{
    public CharacterSpawnData spawnData;
    public Tile tile;

    public Vector3 scale;
}

public enum BattleMapType
{
    Forest,
    Seaside
}

/// <summary>
/// MAX is 6, the count of states before it.
/// </summary>
public enum BattleUnitState
{
    BattleStay = 0,
    BattleReady,

    MarchForest,
    MarchSeaside,

    DeadForest,
    DeadSeaside,

    MAX
}

/// <summary>
/// Starts at DEFAULT = 1, so 0 matches no category.
/// </summary>
public enum MgCategory
{
    DEFAULT  = 1,
    TRIBUTE,
    SECURITY,
    MANAGE,
    ETC
};

/// <summary>
/// NONE shares 0 with NOT_YET, so FAILED is 1 and SUCCESS is 2.
/// </summary>
public enum MgCondState
{
    NOT_YET,
    NONE = NOT_YET,
    FAILED,
    SUCCESS
};

/// <summary>
/// IN_PROGRESS and PROGRESS share 0, then RESULT is 1, DONE 2 and ERROR 3.
/// </summary>
public enum MgState
{
    IN_PROGRESS,
    PROGRESS = IN_PROGRESS,
    RESULT,
    DONE,
    ERROR
};
