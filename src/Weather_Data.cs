/*
 * Weather objects built from table rows. Init copies a WeatherData row and then calls the virtual
 * SetupWeather hook, so each subclass applies its effect to the stage at the moment it is
 * initialised. The base class also supplies helpers that draw random empty normal tiles, and turn
 * and period accessors that read the free-mode or the story-mode stage manager depending on
 * StageView. Rain and lightning reserve weather move skills on drawn tiles and then refresh the
 * skill tile map. Heatwave attaches inn support effects and rerolls spawn cancellations for four
 * turns. Sunny changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//===============================================================
//                        Weather
//===============================================================

#region Weather

// 날씨별 효과 스크립트들은 상속받아 사용한다.
public class Weather
{
    protected int _uid;
    protected string _uName;

    protected string _strName;
    protected string _strDesc;

    protected WeatherType _type;
    protected int _level;

    protected string _timelineImg;

    protected string _strNoticeDesc;

    protected WeatherState _state;

    //===============================================================

    public int UID => _uid;
    public string UName => _uName;

    /// <summary>
    /// The name is stored as a localisation key and looked up on each access.
    /// </summary>
    public string L10N_Name => Localization.Get(_strName);
    public string L10N_Desc => Localization.Get(_strDesc);
    public WeatherType Type => _type;
    public int Level => _level;
    public string TimelineImg => _timelineImg;
    public string L10N_NoticeDesc => Localization.Get(_strNoticeDesc);
    public WeatherState State => _state;

    //===============================================================

    public Weather Init(WeatherData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strName = baseData.strName;
        _strDesc = baseData.strDesc;
        _type = baseData.weatherType;
        _level = baseData.level;
        _strNoticeDesc = baseData.strNoticeDesc;

        SetupWeather();

        // Returns itself, so a new subclass instance can be created and initialised in one
        // expression.
        return this;
    }

    /// <summary>
    /// This hook runs inside Init after all table fields are copied, so overrides can read _level
    /// and the names.
    /// </summary>
    protected virtual void SetupWeather()
    {
    }

    // 교차로 아닌 셀들 중에 랜덤 뽑아서, 특정 행 수를 리턴시킴
    protected List<SkillTile> DrawTargetRowsAmongNormalTile(int targetCount)
    {
        List<SkillTile> targetTileList = new List<SkillTile>();

        List<SkillTile> emptyTileList;
        if (StageView.Instance.IsFreeMode)
        {
            emptyTileList = FM_StageManager.Instance.fmSkillTileMap.FindEmptyNormalSkillTile();
        }
        else
        {
            emptyTileList = StageManager.Instance.skillTileMap.FindEmptyNormalSkillTile();
        }

        // Each pick is removed from the candidates, so two draws from five empty tiles give two
        // distinct tiles. Callers must not ask for more tiles than are empty, or indexing the
        // emptied list throws.
        for (int i = 0; i < targetCount; i++)
        {
            int rand = UnityEngine.Random.Range(0, emptyTileList.Count);
            targetTileList.Add(emptyTileList[rand]);
            emptyTileList.RemoveAt(rand);
        }
        return targetTileList;
    }

    // 특정 범위 사이의 행에서, 교차로 아닌 셀들 중에 랜덤 뽑아서, 특정 행 수를 리턴시킴
    protected List<SkillTile> DrawTargetRowsAmongNormalTileWithRange(int targetCount, int lowNum, int highNum)
    {
        // Rows are clamped to 2 through 11, so a request for rows 1 to 15 searches rows 2 to 11
        // only.
        lowNum = lowNum < 2 ? 2 : lowNum;
        highNum = highNum > 11 ? 11 : highNum;

        List<SkillTile> targetTileList = new List<SkillTile>();

        List<SkillTile> emptyTileList;
        if (StageView.Instance.IsFreeMode)
        {
            // Both row bounds are inclusive.
            emptyTileList = FM_StageManager.Instance.fmSkillTileMap.FindEmptyNormalSkillTile().FindAll(x => x.CloseTileRow >= lowNum && x.CloseTileRow <= highNum);
        }
        else
        {
            emptyTileList = StageManager.Instance.skillTileMap.FindEmptyNormalSkillTile().FindAll(x => x.CloseTileRow >= lowNum && x.CloseTileRow <= highNum);
        }

        // Unlike the unranged helper, an empty filtered list logs an error and returns null
        // instead of a list.
        if (emptyTileList == null || emptyTileList.Count == 0)
        {
            Debug.LogError("Error - No Exist Tile with range");
            return null;
        }

        for (int i = 0; i < targetCount; i++)
        {
            int rand = UnityEngine.Random.Range(0, emptyTileList.Count);
            targetTileList.Add(emptyTileList[rand]);
            emptyTileList.RemoveAt(rand);
        }
        return targetTileList;
    }

    /// <summary>
    /// Free mode counts turns across all weeks; story mode uses the stage turn count, which
    /// CurTurnOnWeek also returns in that mode.
    /// </summary>
    protected int CurTurnTotal => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountTotal : StageManager.Instance.TurnCount;

    // 몇 주차의 날씨인지 탐색
    protected int CurTurnOnWeek => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;

    protected PeriodOfDay CurPeriod => StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;
}

/// <summary>
/// NONE is -1, so SUNNY is 0 and the rest follow in order; WeatherEffect uses NONE as its state
/// before any weather.
/// </summary>
public enum WeatherType
{
    NONE = -1,
    SUNNY = 0,
    RAINY,
    HEATWAVE,
    LIGHTNING,
    SNOWY,
    GALE,
}

#endregion Weather

//===============================================================

#region Weather_Sunny

// Weather_Sunny (맑음)
public class Weather_Sunny : Weather
{
    /// <summary>
    /// Sunny weather places nothing on the stage.
    /// </summary>
    protected override void SetupWeather()
    {
    }
}

#endregion Weather_Sunny

//===============================================================

#region Weather_Rainy

// Weather_Rainy (비)
public class Weather_Rainy : Weather
{
    protected override void SetupWeather()
    {
        // 등급별 장판 세우는 개수
        // 등급 1 : 1칸
        // 등급 2 : 75%확률로 1칸, 25% 확률로 2칸
        // 등급 3 : 50%확률로 2칸, 50% 확률로 3칸

        int landTileCount = 1;
        // Range(1, 101) yields 1 to 100. At level 3 a roll of 60 gives 3 tiles, and level 1 or any
        // other level keeps 1 tile.
        int percentage = UnityEngine.Random.Range(1, 101);
        switch (_level)
        {
            case 2: landTileCount = (percentage <= 75) ? 1 : 2; break;
            case 3: landTileCount = (percentage <= 50) ? 2 : 3; break;
        }

        // 장판 형성
        List<SkillTile> tileList = DrawTargetRowsAmongNormalTile(landTileCount);
        // Each drawn tile gets its own mud skill; the tile map is refreshed once after all of
        // them.
        for (int i = 0; i < tileList.Count; i++)
            MakeMuddyRoadWithMoveSkill(tileList[i]);

        // 스테이지에 장판 반영
        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.fmSkillTileMap.UpdateAllSkillTileInfoForSkillMode();
        }
        else
        {
            StageManager.Instance.skillTileMap.UpdateAllSkillTileInfoForSkillMode();
        }
    }

    private void MakeMuddyRoadWithMoveSkill(SkillTile targetTile)
    {
        string uName = "mSkill_Wea_MuddyRoad";
        MoveSkillData data = TableDataManager.Instance.FindMoveSkillData(uName);
        // A missing table row logs and leaves that tile without mud, and the refresh afterwards
        // still runs.
        if (data == null) { Debug.Log("Error - Invalid MoveSkill for Weather"); return; }

        MoveSkill skill = SkillCreator.CreateWeatherMoveSkill(data); // 없는 이름 넘기면 null 넘어옴
        skill.ReserveAndFirmUpUsing(targetTile);
    }
}

#endregion Weather_Rainy

//===============================================================

#region Weather_Heatwave

// Weather_Heatwave (폭염)
public class Weather_Heatwave : Weather
{
    protected override void SetupWeather()
    {
        // The effects apply only when the weather is set up in the morning; other periods leave
        // the inn and spawns untouched.
        if (CurPeriod != PeriodOfDay.MORNING) return;

        AddSupFxToInnForHeatwaveOnThisDay();
        AddSupFxToUnitForHeatwaveOnThisDay();
    }

    private void AddSupFxToUnitForHeatwaveOnThisDay()
    {
        // 이날 4일동안 풀고, 다시 재설정
        for (int i = 0; i < 4; i++)
        {
            // Covers the current turn and the next three: turn 5 reads table entries 4 to 7.
            int turnIndex = CurTurnOnWeek - 1 + i;
            List<CharacterSpawnData> forestTable = SpawnManager.Instance.SpawnTimeTable_Forest[turnIndex];
            List<CharacterSpawnData> seasideTable = SpawnManager.Instance.SpawnTimeTable_Seaside[turnIndex];

            MoveSkillEffectData mse_cancelSpawn = TableDataManager.Instance.FindMoveSkillEffectData("mse_heatwave_cancelSpawn_unit");

            foreach (var charData in forestTable)
            {
                // Any cancellation from an earlier roll is removed first, so each setup rerolls
                // every unit from a clean state.
                charData.RemoveMSEDataWhenSpawn(mse_cancelSpawn);
                if (DetermineToCancelSpawn(charData.Grade)) { charData.ReserveMSEDataWhenSpawn(mse_cancelSpawn); }
            }
            foreach (var charData in seasideTable)
            {
                charData.RemoveMSEDataWhenSpawn(mse_cancelSpawn);
                if (DetermineToCancelSpawn(charData.Grade)) { charData.ReserveMSEDataWhenSpawn(mse_cancelSpawn); }
            }
        }
    }

    private bool DetermineToCancelSpawn(CharacterGrade grade)
    {
        int[] percentages = { 33, 50, 66 };
        int curPercent = 0;

        switch (grade)
        {
            case CharacterGrade.RARE: curPercent = percentages[1]; break;
            case CharacterGrade.EPIC:
            case CharacterGrade.HERO: curPercent = percentages[2]; break;
            case CharacterGrade.COMMON:
            default: curPercent = percentages[0]; break;
        }
        // Range(0, 100) yields 0 to 99, so common and unlisted grades cancel at 33%, rare at 50%,
        // and epic and hero at 66%.
        return UnityEngine.Random.Range(0, 100) < curPercent;
    }

    private void AddSupFxToInnForHeatwaveOnThisDay()
    {
        string[] mseUNames = { "mse_heatwave_incWispCooldown", "mse_heatwave_cancelSpawn_inn" };

        for (int i = 0; i < mseUNames.Length; i++)
        {
            // Both inn effects get duration 4, the same span as the four spawn turns rerolled for
            // units.
            int duration = 4;
            InnManagerOnStage.Instance.AttachSupEffectByMSE(mseUNames[i], duration);
        }
    }
}

#endregion Weather_Heatwave

//===============================================================

#region Weather_Lightning

// Weather_Lightning (벼락)
public class Weather_Lightning : Weather
{
    protected override void SetupWeather()
    {
        Debug.Log("Weather_Lightning");
        // Lightning places exactly one strike area on a drawn tile.
        MakeLightningAreaWithMoveSkill(SelectSkillTile());

        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.fmSkillTileMap.UpdateAllSkillTileInfoForSkillMode();
        }
        else
        {
            StageManager.Instance.skillTileMap.UpdateAllSkillTileInfoForSkillMode();
        }
    }

    private void MakeLightningAreaWithMoveSkill(SkillTile targetTile)
    {
        string uName = "mSkill_Wea_LightningRow";
        MoveSkillData data = TableDataManager.Instance.FindMoveSkillData(uName);
        if (data == null) { Debug.Log("Error - Invalid MoveSkill for Weather"); return; }

        MoveSkill skill = SkillCreator.CreateWeatherMoveSkill(data); // 없는 이름 넘기면 null 넘어옴
        skill.ReserveAndFirmUpUsing(targetTile);
    }

    private SkillTile SelectSkillTile()
    {
        // 13주차엔 (18:2) (11:3) (4:2)
        // 역병 다 치우면 4로만
        if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.CurStageNum == 13)
        {
            (int targetCount, int lowNum, int highNum) = InnEventManager.Instance.SelectSkillRows_Week13();
            // Story-mode week 13 limits the draw to rows chosen by the inn event manager; only the
            // first drawn tile is used, whatever targetCount is.
            return DrawTargetRowsAmongNormalTileWithRange(targetCount, lowNum, highNum)[0];
        }
        else
            return DrawTargetRowsAmongNormalTile(1)[0];
    }
}

#endregion Weather_Lightning
