/*
 * Tracks gold earned during the stage against a target taken from the success parameter. It keeps
 * an "uncollected" amount separate from income already banked. Init computes both values. Each
 * progress check recomputes them and counts the uncollected gold only when
 * CommonMethods.IsNeedToIncludeUncollected is true. JudgeResult always adds it in and reports a
 * shortfall as FAILED rather than NOT_YET. RefreshAboutUncollected zeroes the uncollected part
 * once it has been folded into current gold.
 */
using System;
using UnityEngine;

public class QCondition_EarnGold : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    // === "[ParamS0]골드 벌기" 조건이라면..
    int _criterion;
    /// <summary>
    /// Income so far; with _uncollected it is compared against _criterion, which stays 0 when the
    /// success parameter is not an integer, so any non-negative income then meets it.
    /// </summary>
    int _curIncome;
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
            // Shows income, the signed uncollected part and the target; e.g. income 300,
            // uncollected 50 and target 1000 give "300(+50)/1000", uncollected -20 gives
            // "300(-20)/1000", and zero adds nothing.
            string refString = string.Format("{0}", _curIncome);
            if (_uncollected > 0)
            {
                refString += string.Format("(+{0})", _uncollected);
            }
            else if (_uncollected < 0)
            {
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
        _curIncome = CalculateCurIncome;
        _uncollected = CalculateUncollectedValue;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        // Progress is recomputed from live stage state, so the save record is not read.
        Init(refQuest);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        _curIncome = CalculateCurIncome;
        _uncollected = CalculateUncollectedValue;
        if (_curIncome + (CommonMethods.IsNeedToIncludeUncollected ? _uncollected : 0) >= _criterion)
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
        _curIncome = CalculateCurIncome;
        _uncollected = 0;
        return true;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        _curIncome = CalculateCurIncome;
        _uncollected = CalculateUncollectedValue;

        // Unlike the progress check, the uncollected part is always included here.
        if (_curIncome + _uncollected >= _criterion)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }

    /// <summary>
    /// In free mode the free-mode gold counter is used as it is; otherwise income is current gold
    /// minus the gold stored in the record data, e.g. 1500 now with 1200 recorded gives 300.
    /// </summary>
    int CalculateCurIncome
    {
        get
        {
            if (StageView.Instance.IsFreeMode)
            {
                return InnManagerOnStage.Instance.FM_curGold;
            }
            else
            {
                return InnManagerOnStage.Instance.CurGold - RecordDataManager.Instance.RecordData.gold;
            }
        }
    }

    /// <summary>
    /// Sums the day's uncollected income at both lodges and the GOLD effect value of each pending
    /// happening item with a gold-type effect; a result parameter that is missing or not an integer
    /// adds 0, since TryParse leaves 0.
    /// </summary>
    int CalculateUncollectedValue
    {
        get
        {
            int outValue_income = InnManagerOnStage.Instance.UncollectedIncomeOnDayAtBothLodge;
            int outValue_hpn = 0;

            if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult != null)
            {
                if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.Exists(x => x.HasHpnEffect_GoldType))
                {
                    foreach (HappeningItem hpnItem in HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.FindAll(x => x.HasHpnEffect_GoldType))
                    {
                        int.TryParse(Array.Find(hpnItem.HpnEffects, x => x.Type == HpnEffectType.GOLD)?.HpnEffectResultParam(true), out int hpnValue);
                        outValue_hpn += hpnValue;
                    }
                }
            }

            return outValue_income + outValue_hpn;
        }
    }
}
