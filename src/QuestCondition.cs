/*
 * Base for every quest condition. It holds the owning quest and the check parameter chosen for the
 * current difficulty. It supplies neutral defaults for progress text, the saved parameter, the
 * running verdict and the end judgement. It also offers helpers that reserve quest marks on
 * character spawn entries and read turn counts from whichever stage manager is active. Subclasses
 * call the base Init before they parse _orgParam_success.
 */
using System;
using UnityEngine;

public abstract class QuestCondition
{
    protected Quest _refQuest;
    /// <summary>
    /// Raw parameter string from the quest table, picked by difficulty in Init. Subclasses split
    /// and parse it.
    /// </summary>
    protected string _orgParam_success;

    /// <summary>
    /// Restores a condition from save data. Quest builds the condition without the normal Init and
    /// then calls this.
    /// </summary>
    public abstract void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo);

    public virtual string RefProgressInfo { get { return ""; } }
    /// <summary>
    /// Subclasses read this value back as saveInfo.paramForCheck in their save-data Init.
    /// </summary>
    public virtual string ParamForCheck { get { return ""; } }

    public virtual string ParamSforDesc { get { return ""; } }

    public virtual bool HasUncollected { get { return false; } }

    public virtual void Init(Quest refQuest)
    {
        _refQuest = refQuest;

        DifficultyType difficulty;
        bool isFM = StageView.Instance.IsFreeMode;
        difficulty = isFM? FM_StageManager.Instance.Difficulty: RecordDataManager.Instance.GetCurDifficulty;

        QuestData qData = TableDataManager.Instance.FindQuestData(refQuest.UName);
        // EASY, and any difficulty without its own case, uses the easy parameter.
        switch(difficulty)
        {
            case DifficultyType.NORMAL: _orgParam_success = qData.checkParamNormal; break;
            case DifficultyType.HARD: _orgParam_success = qData.checkParamHard; break;
            case DifficultyType.EASY: 
            default: _orgParam_success = qData.checkParamEasy; break;
        }
    }

    public virtual QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        return QuestDoneType.NOT_YET;
    }
    public virtual bool RefreshAboutUncollected()
    {
        return false; // false인 경우 아직 결정이 되지 않았음을 의미
    }
    public virtual QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // By default the verdict is kept as it is. Subclasses decide what an undecided verdict
        // becomes at the end.
        return curDoneType;
    }
    

    /// <summary>
    /// Returns null for a null name or an unknown character. Otherwise it returns the spawn entry
    /// found for the current turn window, or one newly added at targetTurn, with a quest mark
    /// reserved on it.
    /// </summary>
    protected CharacterSpawnData AddQuestMarkOnCharSpawnData(string uName, int targetTurn)
    {
        if(uName == null)
        {
            return null;
        }

        CharacterData data = TableDataManager.Instance.FindCharacterData(uName);
        if (data == null)
        {
            return null;
        }

        // 퀘스트에 지정된 캐릭터 검색

        int curTurn = CurTurnCount;
        int lastSpawnTurnOnWeek = LastSpawnTurnOnWeek;
        CharacterSpawnData foundData = SpawnManager.Instance.FindCharSpawnData(data, curTurn, lastSpawnTurnOnWeek, false);

        if (foundData == null) // 아직 스폰 예약이 없음
        {
            // The quest spawn call returns spawn IDs, and only the first one is used.
            string[] s_ids = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(targetTurn, uName, data.camp);
            foundData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(s_ids[0]);

            foundData.ReserveQuestMarkWhenSpawn(_refQuest);
        }
        else if (foundData != null)
        {
            Debug.Log($"FIND SpawnData - {foundData.SpawnID} ({foundData.UName})");
            foundData.ReserveQuestMarkWhenSpawn(_refQuest);
        }

        return foundData;
    }

    /// <summary>
    /// A CharacterGrade name skips the character lookup and always adds a new entry for refCamp. A
    /// character name searches existing entries first and takes its camp from character data.
    /// </summary>
    protected CharacterSpawnData AddQuestMarkOnCharSpawnData(string uName, int targetTurn, CampType refCamp)
    {
        // 퀘스트에 지정된 캐릭터 검색
        CharacterSpawnData foundData = null;
        CampType campType = CampType.NONE;

        if (uName == null)
        {
            return null;
        }

        // Enum.GetNames gives exact member names, so the match is case-sensitive.
        if (!Array.Exists<string>(Enum.GetNames(typeof(CharacterGrade)), x => x == uName))
        {
                CharacterData data = TableDataManager.Instance.FindCharacterData(uName);
                if (data == null)
                {
                    return null;
                }

                int curTurn = CurTurnCount;
                int lastSpawnTurnOnWeek = LastSpawnTurnOnWeek;
                foundData = SpawnManager.Instance.FindCharSpawnData(data, curTurn, lastSpawnTurnOnWeek, false);
                campType = data.camp;
        }
        else
        {
            campType = refCamp;
        }

        // CharacterGrade는 캐릭터 그룹

            if (foundData == null) // 아직 스폰 예약이 없음
            {
                string[] s_ids = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(targetTurn, uName, campType);
                foundData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(s_ids[0]);
            }

            // The mark is reserved only when an entry exists.
            if (foundData != null)
            {
                foundData.ReserveQuestMarkWhenSpawn(_refQuest);
            }

        return foundData;
    }


    public void AddQuestMarkOnCharacter(CharacterInStage character)
    {
        
    }

    /// <summary>
    /// Stage mode uses the total turn count, and free mode uses the turn within the week.
    /// </summary>
    protected int CurTurnCount
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.TurnCount;
            }
            else
            {
                return FM_StageManager.Instance.TurnCountOnWeek;
            }
        }
    }

    protected int CurDayCount
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.DayCount;
            }
            else
            {
                return FM_StageManager.Instance.DayCountOnWeek;
            }
        }
    }

    /// <summary>
    /// Upper bound passed along with the current turn when searching existing spawn entries.
    /// </summary>
    protected int LastSpawnTurnOnWeek
    {
        get
        {
            if (!StageView.Instance.IsFreeMode) // 일반 스테이지모드인 경우
            {
                return StageManager.Instance.SpawnTurnLength;
            }
            else
            {
                return FM_StageManager.Instance.TurnLenOnWeek;
            }
        }
    }
}
