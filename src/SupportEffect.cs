/*
 * Holds the runtime state of one support effect on a tile, unit, battle unit or inn. Each Init
 * overload first copies shared fields from SupportEffectData through InitCommon. It then sets the
 * generation ID, duration and parameter, either from fresh arguments or from a SaveInfo_SupEffect.
 * The state is set at init, changed by ReflectSupEffectState, and moved to RESULT by WrapupData
 * once the turn count reaches zero. The generation ID is split by separator constants to recover
 * the referenced skill or item name and a tile index.
 */
using System;
using Priority_Queue;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SupportEffect
{

    private int _uid;      //타일 자신에 대한 uid
    private string _uName;
    private string _strName;
    private SupportType _supType;

    private string _strSetFxDesc;

    private string _imgIcon;
    private string _param;

    private string _genID;    //호출된 커맨드에 대한 고유 ID

    private string _strSupComments;
    private int _duration;
    private SupFxState _supEffectState;
    private int _remainedTurn;

    public string UName { get { return _uName; } }
    public string StrName { get { return _strName; } }
    public string Param { get { return _param; } }
    public SupFxState State { get { return _supEffectState; } }
    public SupportType SupType { get { return _supType; } }
    public int RemainedTurn { get { return _remainedTurn; } }
    public int Duration { get { return _duration; } }
    public string GenID { get { return _genID; } }
    public string StrSupComments { get { return _strSupComments; } }
    /// <summary>
    /// Localizes the description key; an empty key yields "" without a lookup.
    /// </summary>
    public string L10N_SetFxDesc { get { if (!string.IsNullOrEmpty(_strSetFxDesc)) { return Localization.Get(_strSetFxDesc); } else { return ""; } } }
    public string ImgIcon { get { return _imgIcon; } }



    #region InitForTile
    /// <summary>
    /// Resets the state to RESERVED and the comments to empty; every Init calls this first, so
    /// later assignments override these defaults.
    /// </summary>
    private void InitCommon(SupportEffectData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;   // 데이터 고유값
        _strName = baseData.strName;
        _imgIcon = baseData.imgIcon;
        _supType = baseData.supportType;
        _strSetFxDesc = baseData.strSetFxDesc;
        _supEffectState = SupFxState.RESERVED;
        _strSupComments = "";
    }

    public void InitForTile(SupportEffectData baseData, string genID, int duration, string param)
    {
        InitCommon(baseData);
        _genID = genID;
        _duration = duration;
        _param = param;
        // A fresh effect starts its countdown at the full duration.
        _remainedTurn = duration;
    }

    public void InitForTile(SupportEffectData baseData, SaveInfo_SupEffect saveInfo)
    {
        InitCommon(baseData);

        _genID = saveInfo.genID;
        _duration = saveInfo.duration;
        _param = saveInfo.param;
        _supEffectState = (SupFxState)saveInfo.supEffectState;
        // Restores the saved countdown instead of the duration, so a reloaded effect continues
        // where it stopped.
        _remainedTurn = saveInfo.curRemainedTurn;
    }
    #endregion



    #region  InitForUnit
    public void InitForUnit(SupportEffectData baseData, string genID, int duration, string param, string strSupComments)
    {
        InitCommon(baseData);
        _genID = genID;
        _duration = duration;
        _param = param;
        // Must come after the _genID assignment, because the state is derived from the skill
        // referenced in that ID.
        SetStateCommonForUnitByMoveSkill();
        _remainedTurn = duration;
        _strSupComments = strSupComments;
    }

    public void InitForUnit(SupportEffectData baseData, SaveInfo_SupEffect saveInfo)
    {
        InitCommon(baseData);

        _genID = saveInfo.genID;
        _duration = saveInfo.duration;
        _param = saveInfo.param;
        _supEffectState = (SupFxState)saveInfo.supEffectState;
        _remainedTurn = saveInfo.curRemainedTurn;
        _strSupComments = saveInfo.strSupComments;
    }

    private void SetStateCommonForUnitByMoveSkill()
    {
        // A generation ID containing NoSkillTag becomes active at once, with no skill lookup.
        if (_genID.Contains(DIConstants.NoSkillTag)) { _supEffectState = SupFxState.ACTIVED; return; }

        MoveSkill reSkill = SkillManager.Instance.MoveSkills.Find(x => x.UName == RefSkillUName);
        // If the skill is not found, the state stays RESERVED from InitCommon.
        if (reSkill == null) { Debug.Log("ERROR - No Skill"); return; }

        // Happening and Weather skills start ACTIVED when their target type is GLOBAL and
        // PRE_ACTIVE otherwise; all other generator types wait in RESERVED.
        if (reSkill.GeneratorType == SkillGeneratorType.Happening || reSkill.GeneratorType == SkillGeneratorType.Weather)
        {
            if (reSkill.TargetType == MSkillTargetType.GLOBAL) { _supEffectState = SupFxState.ACTIVED; return; }
            _supEffectState = SupFxState.PRE_ACTIVE; return;
        }
        else _supEffectState = SupFxState.RESERVED;
    }
    #endregion

    #region InitForBTUnit
    public void InitForBTUnit(SupportEffectData baseData, string genID, string param)
    {
        InitCommon(baseData);
        _genID = genID;
        // Always lasts one turn: a single WrapupData call while ACTIVED moves it to RESULT.
        _duration = 1;
        _remainedTurn = _duration;
        _param = param;
        _supEffectState = SupFxState.RESERVED;
    }
    #endregion

    #region InitForInn
    public void InitForInn(SupportEffectData baseData, string genID, int duration, string param, bool isFromHpn)
    {
        InitCommon(baseData);
        _genID = genID;
        _duration = duration;
        _remainedTurn = _duration;
        _param = param;

        // When isFromHpn is set the effect is active at once; otherwise it waits as RESERVED.
        if (isFromHpn) _supEffectState = SupFxState.ACTIVED;
        else _supEffectState = SupFxState.RESERVED;
    }

    public void InitForInn(SupportEffectData baseData, SaveInfo_SupEffect saveInfo)
    {
        InitCommon(baseData);
        _genID = saveInfo.genID;
        _duration = saveInfo.duration;
        _param = saveInfo.param;
        _supEffectState = (SupFxState)saveInfo.supEffectState;
        _remainedTurn = saveInfo.curRemainedTurn;
    }
    #endregion


    #region ClearExpired
    /// <summary>
    /// Returns the same instance unchanged.
    /// </summary>
    public SupportEffect ClearExpired() { return this; }
    #endregion



    public void WrapupData()
    {
        // Only active effects count down: a remaining count of 2 becomes 1, then 0 with RESULT on
        // the next call, and a count already at 0 goes straight to RESULT.
        if (_supEffectState != SupFxState.ACTIVED) return;

        if (_remainedTurn > 0) _remainedTurn--;
        if (_remainedTurn == 0) _supEffectState = SupFxState.RESULT;
    }

    public bool ReflectSupEffectState(SupFxState state)
    {
        // Returns true only when the state actually changes.
        if (_supEffectState == state) return false;
        _supEffectState = state;
        return true;
    }

    /// <summary>
    /// Resets only the countdown; the state is left as it is.
    /// </summary>
    public void RefreshRemainTurn(int duration) { _remainedTurn = duration; }




    //참조 스킬(Item)의 UName
    public string RefSkillUName
    {
        get
        {
            // The first segment of the generation ID names the skill, and NoSkillTag maps to "".
            var refSkill = _genID.Split(DIConstants.SeparatorForSpawnID)[0];
            if (refSkill == DIConstants.NoSkillTag) return "";
            return refSkill;
        }
    }

    //참조 Hpn(Item)의 ItemName
    public string RefHpnItemName
    {
        get
        {
            // Reads the same first segment, but here NoHpnItemTag maps to "".
            var refSkill = _genID.Split(DIConstants.SeparatorForSpawnID)[0];
            if (refSkill == DIConstants.NoHpnItemTag) return "";
            return _genID.Split(DIConstants.SeparatorForSpawnID)[0];
        }
    }

    //참조 Skill이 하나의 타일에 대한 것인 경우, 그 타일의 타일 Index
    public int RefSkillTileIndex
    {
        get
        {
            // Splits the third segment by the tile separator; exactly two parts give the second
            // part as the index, and anything else gives -1. Fewer than three segments throw
            // IndexOutOfRangeException, and a non-numeric part throws FormatException.
            string[] refIDs_active = _genID.Split(DIConstants.SeparatorForSpawnID)[2].Split(DIConstants.SeparatorForTileID);
            if (refIDs_active.Length != 2) return -1;

            return Convert.ToInt32(refIDs_active[1]);
        }
    }

    public bool IsRelatedSpawn
    {
        get
        {
            // True only for the two spawn-visit support types.
            if (_supType == SupportType.I_SPAWN_VISIT_M || _supType == SupportType.I_SPAWN_VISIT_S) return true;
            return false;
        }
    }

    public CampType RelatedCamp
    {
        get
        {
            // The _M types map to MOUNTAIN, the _S types to SEASIDE, and every other type to NONE.
            switch (_supType)
            {
                case SupportType.I_SPAWN_VISIT_M:
                case SupportType.I_NOFACIL_M:
                    return CampType.MOUNTAIN;
                case SupportType.I_SPAWN_VISIT_S:
                case SupportType.I_NOFACIL_S:
                    return CampType.SEASIDE;
                default:
                    return CampType.NONE;
            }
        }
    }
}
