/*
 * Measures how far the quest camp's fame has risen during the stage, plus fame still pending for
 * the day, against a target from the success parameter. Outside free mode the rise is measured
 * from the fame stored in the record data; in free mode it is measured from zero. A camp already
 * at maximum fame for its tier passes the progress check outright. The progress check counts
 * pending fame only when CommonMethods.IsNeedToIncludeUncollected is true. JudgeResult always
 * includes it and returns FAILED on a shortfall.
 */
using System;
using UnityEngine;

public class QCondition_IncFame : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    int _criterion;
    /// <summary>
    /// Fame gained so far; negative when fame has fallen.
    /// </summary>
    int _curVariate;
    int _uncollected;
    string _paramSforDesc = "";

    public override bool HasUncollected
    {
        get { return true; }
    }

    public override string RefProgressInfo
    {
        get
        {
            string refString = string.Format("{0}", _curVariate);
            if (_uncollected > 0)
            {
                refString += string.Format("(+{0})", _uncollected);
            }
            else if (_uncollected < 0)
            {
                // Negative pending fame prints with its own minus sign, e.g. "120(-15)/200".
                refString += string.Format("({0})", _uncollected);
            }

            refString += string.Format("/{0}", _criterion);
            return refString;
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _paramSforDesc = _orgParam_success;
        int.TryParse(_orgParam_success, out _criterion);

        _curVariate = CalculateCurFameVariate;
        _uncollected = CalculateUncollectedValue;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        // Progress is recomputed from live camp state, so the save record is unused.
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // This is checked before any recomputation, so the fields keep their previous values when
        // it returns.
        if (IsMaxFame)
        {
            return QuestDoneType.SUCCESS;
        }

        _curVariate = CalculateCurFameVariate;
        _uncollected = CalculateUncollectedValue;

        if (_curVariate + (CommonMethods.IsNeedToIncludeUncollected ? _uncollected : 0) >= _criterion)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }
    }

    public override bool RefreshAboutUncollected()
    {
        _curVariate = CalculateCurFameVariate;
        // Pending fame is taken as already applied to CurFameValue, so it is zeroed rather than
        // recalculated.
        _uncollected = 0;
        Debug.Log($"[Quest-Check] {PhaseManager.Instance.CurrentType} {_refQuest.L10N_Title}:{this.GetType()} 변화량{_curVariate} 미수금{_uncollected}");
        return true;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        _curVariate = CalculateCurFameVariate;
        _uncollected = CalculateUncollectedValue;

        if (_curVariate + _uncollected >= _criterion)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }

    int CalculateCurFameVariate
    {
        get
        {
            int on0 = 0;
            int tar0 = 0;

            // Camps other than MOUNTAIN and SEASIDE leave both values at 0, giving a rise of 0.
            if (_refQuest.Camp == CampType.MOUNTAIN)
            {
                on0 = StageView.Instance.IsFreeMode ? 0 : RecordDataManager.Instance.RecordData.fame_MOU;
                tar0 = InnManagerOnStage.Instance.CampStat_Mou.CurFameValue;
            }
            else if (_refQuest.Camp == CampType.SEASIDE)
            {
                on0 = StageView.Instance.IsFreeMode ? 0 : RecordDataManager.Instance.RecordData.fame_SEA;
                tar0 = InnManagerOnStage.Instance.CampStat_Sea.CurFameValue;
            }

            // E.g. recorded fame 300 and current fame 420 give 120; in free mode the same current
            // fame gives 420.
            return tar0 - on0;
        }
    }

    int CalculateUncollectedValue
    {
        get
        {
            int outValue_income = 0;

            if (_refQuest.Camp == CampType.MOUNTAIN)
            {
                outValue_income = InnManagerOnStage.Instance.CampStat_Mou.CurFameVarOnDay;
            }
            else if (_refQuest.Camp == CampType.SEASIDE)
            {
                outValue_income = InnManagerOnStage.Instance.CampStat_Sea.CurFameVarOnDay;
            }
            else
            {
                // Camps other than MOUNTAIN and SEASIDE get no pending fame, including none from
                // happenings.
                return 0;
            }

            int outValue_hpn = 0;
            // Adds the FAME effect value of every pending happening item with a fame-type effect;
            // values that do not parse add 0.
            if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult != null)
            {
                if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.Exists(x => x.HasHpnEffect_FameType))
                {
                    foreach (var hpnItem in HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.FindAll(x => x.HasHpnEffect_FameType))
                    {
                        int.TryParse(System.Array.Find(hpnItem.HpnEffects, x => x.Type == HpnEffectType.FAME)?.HpnEffectResultParam(true), out int hpnValue);
                        outValue_hpn += hpnValue;
                    }
                }
            }

            return outValue_income + outValue_hpn;
        }
    }

    /// <summary>
    /// True only for MOUNTAIN or SEASIDE quests whose camp stat reports maximum fame on its current
    /// tier.
    /// </summary>
    bool IsMaxFame
    {
        get
        {
            if (_refQuest.Camp == CampType.MOUNTAIN)
            {
                if (InnManagerOnStage.Instance.CampStat_Mou.IsMaxFameOnThisTier)
                {
                    return true;
                }
            }
            else if (_refQuest.Camp == CampType.SEASIDE)
            {
                if (InnManagerOnStage.Instance.CampStat_Sea.IsMaxFameOnThisTier)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
