/*
 * Describes one character for spawning, built from table CharacterData. Normal-grade characters
 * get a skin and a random attraction score. Other grades either read CharacterRecordData or fall
 * back to random values when in free mode or when no usable record exists. Before spawning,
 * callers reserve quest marks and SUP_UNIT move-skill effects, which
 * CharacterCreator.InitCharacterInfo applies. For continue mode, InitForContinue and
 * InitQuestMarksForContinue restore values from a save. The two getters at the end join names with
 * SeparatorChar, which is the format those methods split.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSpawnData
{
    private int _uid;
    private string _uName;
    private CampType _camp;
    private CharacterGrade _grade;
    private sbyte _speed;
    private sbyte _atk;
    private sbyte _hp;
    private string _spineName;
    private string _baseThumbName;

    private sbyte _attrScore;
    private short _doubtWeight;
    private sbyte _doubtSum;
    private sbyte _visitCount;
    private sbyte _favorScore;
    private sbyte _clearedUnitHpnStep;

    // Normal's Skin
    private string _skinNameForNormal;
    /// <summary>
    /// Candidate skins for a Normal character whose table skinID is 0.
    /// </summary>
    private string[] _skinIds = new string[] { "01", "02", "03", "04" };

    // Variable Things
    private string _facilNameToWant;
    private string _spawnID; // Should Use When Continue Mode
    private List<string> _beAddQuestNames;
    private List<SkillEffectInfoForAdd> _beAddSkillEffectsList = new List<SkillEffectInfoForAdd>();
    private List<MoveSkillEffectData> _beAddMSEbaseDataList = new List<MoveSkillEffectData>();
    /// <summary>
    /// Fixed at three slots, matching the record's array so the element-wise copy stays in range.
    /// </summary>
    private sbyte[] _varUnitHpnType = new sbyte[3];
    private bool _notCalculSpawnPath;

    // Read-Only
    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    public CampType Camp { get { return _camp; } }
    public sbyte Atk { get { return _atk; } }
    public sbyte Hp { get { return _hp; } }
    public sbyte Speed { get { return _speed; } }
    public sbyte AttrScore { get { return _attrScore; } }
    public sbyte DoubtSum { get { return _doubtSum; } }
    public short DoubtWeight { get { return _doubtWeight; } }
    public string SpawnID { get { return _spawnID; } }
    public string SpineName { get { return _spineName; } }
    /// <summary>
    /// Normal characters append their skin, so base thumbnail "x" with skin "02" gives "x_skin02".
    /// Other grades use the base name unchanged.
    /// </summary>
    public string ThumbName { get { return _grade == CharacterGrade.Normal ? _baseThumbName + "_skin" + _skinNameForNormal : _baseThumbName; } }
    public CharacterGrade Grade { get { return _grade; } }
    public bool NotCalculSpawnPath { get { return _notCalculSpawnPath; } }
    public string SkinNameForNormal { get { return _skinNameForNormal; } }
    public string FacilNameToWant { get { return _facilNameToWant; } }
    public sbyte FavorScore { get { return _favorScore; } }
    public sbyte ClearedUnitHpnStep { get { return _clearedUnitHpnStep; } }
    public sbyte[] VarUnitHpnType { get { return _varUnitHpnType; } }
    public List<SkillEffectInfoForAdd> BeAddSkillEffectList { get { return _beAddSkillEffectsList; } }
    public List<MoveSkillEffectData> BeAddMSEbaseDataList { get { return _beAddMSEbaseDataList; } }
    public List<string> BeAddQuestNames { get { return _beAddQuestNames; } }

    public CharacterSpawnData(CharacterData baseData, bool isFreeMode)
    {
        Init(baseData, isFreeMode);
    }

    /// <summary>
    /// Returns early on null baseData and leaves every field at its default.
    /// </summary>
    public void Init(CharacterData baseData, bool isFreeMode)
    {
        if (baseData == null)
        {
            return;
        }

        _uid = baseData.uid;
        _uName = baseData.uName;
        _camp = baseData.camp;
        _grade = baseData.grade;
        _speed = baseData.speed;
        _atk = baseData.atk;
        _hp = baseData.hp;
        _spineName = baseData.spineName;
        _baseThumbName = baseData.thumbnail;
        // The quest list is recreated on each Init, clearing earlier quest reservations. The MSE
        // list is not reset.
        _beAddQuestNames = new List<string>();

        if (baseData.grade == CharacterGrade.Normal)
        {
            ExtraInitForNormal(baseData);
        }
        else
        {
            if (isFreeMode)
            {
                ExtraInitWithoutRecordData(baseData);
            }
            else
            {
                ExtraInitWithRecordData(baseData);
            }
        }
    }

    private void ExtraInitForNormal(CharacterData baseData)
    {
        // A skinID of 0 picks one of the four ids at random. Otherwise the id is zero-padded to
        // two digits, so 3 becomes "03" and 12 stays "12".
        _skinNameForNormal = baseData.skinID == 0 ? _skinIds[UnityEngine.Random.Range(0, _skinIds.Length)] : string.Format("{0:D2}", baseData.skinID);
        _attrScore = StandardAttrScoreWhenFirstSpawn(baseData.camp);
    }

    private void ExtraInitWithRecordData(CharacterData baseData)
    {
        // The record is matched by UID. When it is missing, an error is logged and random
        // initialization is used instead.
        CharacterRecordData exRecordData = RecordDataManager.Instance.Characters.Find(x => x.UID == baseData.uid);
        if (exRecordData == null)
        {
            Debug.LogError("Need to Migrataion for New Adventurer");
            ExtraInitWithoutRecordData(baseData);
            return;
        }

        // Only Record Date
        if (exRecordData.IsSpawned)
        {
            // Only a record that has been through at least one stage clear supplies values.
            // Otherwise the character is treated as a first spawn.
            _attrScore = exRecordData.AttrScore;
            _visitCount = exRecordData.VisitCount;
            _favorScore = exRecordData.FavorScore;
            _doubtSum = exRecordData.DoubtValue;
            // The doubt weight is a tenth of the doubt value, truncated toward zero by the cast.
            // 37 gives 3, and -15 gives -1.
            _doubtWeight = (sbyte)(exRecordData.DoubtValue * 0.1f);
            _clearedUnitHpnStep = exRecordData.ClearedUnitHpnStep;
            for (int i = 0; i < _varUnitHpnType.Length; i++)
            {
                _varUnitHpnType[i] = exRecordData.VarUnitHpnType[i];
            }
        }
        else
        {
            ExtraInitWithoutRecordData(baseData);
        }
    }

    private void ExtraInitWithoutRecordData(CharacterData baseData)
    {
        _attrScore = StandardAttrScoreWhenFirstSpawn(baseData.camp);
    }

    /// <summary>
    /// The camp argument does not affect the result. Random.Range's integer maximum is exclusive,
    /// so the +1 makes the range 40 through 60 inclusive.
    /// </summary>
    private sbyte StandardAttrScoreWhenFirstSpawn(CampType camp)
    {
        return (sbyte)UnityEngine.Random.Range(40, 60 + 1);
    }

    /// <summary>
    /// Builds an ID from turn, count and camp. Turn 3, count 7 and FORCE give "03T07F", followed by
    /// the separator and the uName. Non-FORCE camps use "S", and values above 99 print more digits.
    /// </summary>
    public string SetSpawnID(int turnInfo, int charCount)
    {
        string strCampInfo = Camp == CampType.FORCE ? "F" : "S";
        return SetSpawnID(string.Format("{0:D2}T{1:D2}{2}", turnInfo, charCount, strCampInfo));
    }

    private string SetSpawnID(string prefix)
    {
        _spawnID = string.Format("{0}{1}{2}", prefix, DIConstants.SeparatorForSpawnID, _uName);
        return _spawnID;
    }

    public void ForceToChangeSkinForNormal(string skinName)
    {
        _skinNameForNormal = skinName;
    }

    /// <summary>
    /// Clamps to 0–100 before storing, so 130 becomes 100 and -5 becomes 0.
    /// </summary>
    public int SetAttrScore(int value)
    {
        _attrScore = (sbyte)Mathf.Max(0, Mathf.Min(100, value));
        return _attrScore;
    }

    /// <summary>
    /// A visit draws from 50 through 60, and no visit from 40 through 48, with both bounds
    /// inclusive.
    /// </summary>
    public int SetAttrScore_VisitOrNot(bool isVisit)
    {
        if (isVisit)
        {
            _attrScore = (sbyte)UnityEngine.Random.Range(50, 60 + 1);
        }
        else
        {
            _attrScore = (sbyte)UnityEngine.Random.Range(40, 48 + 1);
        }
        return _attrScore;
    }

    public void ReserveQuestMarkWhenSpawn(Quest refQuest)
    {
        // Reservations are deduplicated by quest UName, so reserving the same quest twice keeps
        // one entry.
        if(_beAddQuestNames.Contains(refQuest.UName))
        {
            Debug.Log("Already Added in QuestList " + _uName + " / " + refQuest.UName);
            return;
        }

        _beAddQuestNames.Add(refQuest.UName);
    }

    public void ReserveMSEDataWhenSpawn(MoveSkillEffectData refBaseData)
    {
        if(refBaseData == null)
        {
            Debug.Log("Error - Not Exists MseData");
            return;
        }
        
        // Only SUP_UNIT data is accepted, which is the one type InitCharacterInfo turns into an
        // effect. No duplicate check is made here.
        if(refBaseData.effectType != MSkillEffectType.SUP_UNIT)
        {
            Debug.Log("Error - Must SupportUnitstat");
            return;
        }

        _beAddMSEbaseDataList.Add(refBaseData);

    }

    public void RemoveMSEDataWhenSpawn(MoveSkillEffectData refBaseData)
    {
        if (refBaseData == null)
        {
            Debug.Log("Error - Not Exists MseData");
            return;
        }

        if (refBaseData.effectType != MSkillEffectType.SUP_UNIT)
        {
            Debug.Log("Error - Must SupportUnitstat");
            return;
        }

        // Removes one occurrence by reference. Data not in the list is ignored.
        if (_beAddMSEbaseDataList.Contains(refBaseData) == false)
        {
            return;
        }
        _beAddMSEbaseDataList.Remove(refBaseData);
    }

    public void SetToDoNotCalcuateSpawnPath()
    {
        _notCalculSpawnPath = true;
    }

    #region ForContinueMode
    /// <summary>
    /// Relies on _grade already being set by the constructor. Effect names that resolve to null are
    /// rejected and logged by ReserveMSEDataWhenSpawn.
    /// </summary>
    public void InitForContinue(SaveInfo_SpawnData baseSaveData)
    {
        if (_grade == CharacterGrade.Normal)
        {
            _skinNameForNormal = baseSaveData.SkinNameForNormal;
        }

        _attrScore = baseSaveData.attrScore;
        _spawnID = baseSaveData.spawnID;
        _facilNameToWant = baseSaveData.facilNameToWant;
        _notCalculSpawnPath = baseSaveData.notCalculSpawnPath;

        // MSE -> reserve at spawn time
        if (string.IsNullOrEmpty(baseSaveData.beAddMSEbaseDataUNames) == false)
        {
            // The split reverses GetMSEbaseDataUNamesForSavingContinueData. An empty saved string
            // means no effects, so the lookup is skipped.
            string[] msebaseDataUNames = baseSaveData.beAddMSEbaseDataUNames.Split(DIConstants.SeparatorChar);
            for(int i = 0; i < msebaseDataUNames.Length; i++)
            {
                MoveSkillEffectData refMseData = TableDataManager.Instance.FindMoveSkillEffectData(msebaseDataUNames[i]);
                ReserveMSEDataWhenSpawn(refMseData);
                Debug.Log("[InitForContinue] " + _uName + " - " + msebaseDataUNames[i]);
            }
        }
    }

    public void InitQuestMarksForContinue(SaveInfo_SpawnData baseSaveData)
    {
        if (string.IsNullOrEmpty(baseSaveData.markedQuestsUNameOnMe) == false)
        {
            // Quest names without a matching quest, or already reserved, are logged and skipped.
            string[] questUNames = baseSaveData.markedQuestsUNameOnMe.Split(DIConstants.SeparatorChar);
            for (int i = 0; i < questUNames.Length; i++)
            {
                Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == questUNames[i]);
                if(refQuest == null)
                {
                    Debug.Log("Failed to Find Quest: " + questUNames[i]);
                    continue;
                }

                if (_beAddQuestNames.Contains(refQuest.UName))
                {
                    Debug.Log("Already Added in QuestList " + _uName + " / " + refQuest.UName);
                    continue;
                }

                // Not Quest Attach, Because not SpawnAll 
                _beAddQuestNames.Add(refQuest.UName);
            }
        }
    }
    #endregion


    #region For SaveData
    /// <summary>
    /// Joins effect uNames with SeparatorChar, so ["a","b"] gives "a" + separator + "b" and an
    /// empty list gives "".
    /// </summary>
    public string GetMSEbaseDataUNamesForSavingContinueData
    {
        get
        {
            string retStr = "";
            for(int i = 0; i < BeAddMSEbaseDataList.Count; i++)
            {
                if(i > 0)
                {
                    retStr += DIConstants.SeparatorChar;
                }
                retStr += BeAddMSEbaseDataList[i].uName;
            }
            return retStr;
        }
    }

    /// <summary>
    /// Same join as the MSE getter, over the reserved quest names. This is the format read back by
    /// InitQuestMarksForContinue.
    /// </summary>
    public string GetQuestUNamesForSavingContinueData
    {
        get
        {
            string retStr = "";
            for (int i = 0; i < BeAddQuestNames.Count; i++)
            {
                if (i > 0)
                {
                    retStr += DIConstants.SeparatorChar;
                }
                retStr += BeAddQuestNames[i];
            }
            return retStr;
        }
    }
    #endregion
}
