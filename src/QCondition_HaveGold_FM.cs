/*
 * Free-mode goal of holding an amount of gold at judgement time. Init derives the target from the
 * current week and a value from the success parameter. Both Init overloads stop right after
 * base.Init outside free mode. Progress checks never settle the goal; JudgeResult compares current
 * free-mode gold plus uncollected gold with the target. The target and current gold are saved
 * together in ParamForCheck and parsed back by the second Init.
 */
using System;
using UnityEngine;

public class QCondition_HaveGold_FM : QuestCondition
{
    public override string ParamSforDesc
    {
        get { return _paramSforDesc; }
    }

    // === 변수
    int _criterion;
    int _curGold;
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
            string refString = string.Format("{0}", _curGold);
            if (_uncollected > 0)
            {
                refString += string.Format("(+{0})", _uncollected);
            }
            else if (_uncollected < 0)
            {
                refString += string.Format("({0})", _uncollected);
            }

            refString += string.Format("/{0}", _criterion);

            // Reading IsSatisfiedGoal also refreshes _curGold and _uncollected as a side effect.
            if (IsSatisfiedGoal)
            {
                refString = refString + " " + Localization.Get("STRSYS_UI_MGOAL_LOG_SUCCESS_SOON", true);
            }

            return refString;
        }
    }

    public override string ParamForCheck
    {
        // Target and current gold are joined by DIConstants.SeparatorChar, in the order the second
        // Init splits them back.
        get { return string.Format("{0}{1}{2}", _criterion, DIConstants.SeparatorChar, _curGold);}
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        if (StageView.Instance.IsFreeMode == false)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        int.TryParse(_orgParam_success, out int referenceValue);

        // The target grows with the square root of the week; e.g. week 4 and a value of 50 give
        // (500*2+100)*50*0.01 = 550.
        double dividedGold = (500 * Math.Sqrt(FM_StageManager.Instance.CurWeek) + 100) * referenceValue * 0.01;
        // Rounds the target down to a multiple of 100: 550 leaves remainder 50, so the target
        // becomes 500.
        Math.DivRem((int)dividedGold, 100, out int remainder);
        _criterion = (int)dividedGold - remainder;
        _paramSforDesc = _criterion.ToString();

        _curGold = CalculateCurGold;
        _uncollected = CalculateUncollectedValue;
    }

    public override void Init(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        base.Init(refQuest);

        if (StageView.Instance.IsFreeMode == false)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        // Expects at least two parts; the target comes from the save and is not recomputed from
        // the week.
        string[] parse0 = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);
        int.TryParse(parse0[0], out _criterion);
        _paramSforDesc = _criterion.ToString();
        int.TryParse(parse0[1], out _curGold);
        // _curGold keeps the saved value until IsSatisfiedGoal or RefreshAboutUncollected re-reads
        // it.
        _uncollected = CalculateUncollectedValue;
    }


    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // The result is decided only in JudgeResult.
        return QuestDoneType.NOT_YET;
    }


    public override bool RefreshAboutUncollected()
    {
        _curGold = CalculateCurGold;
        _uncollected = 0;
        return true;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (IsSatisfiedGoal)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.FAILED;
        }
    }

    /// <summary>
    /// Refreshes _curGold and _uncollected before comparing, so every read also updates the values
    /// the progress text shows.
    /// </summary>
    bool IsSatisfiedGoal
    {
        get
        {
            _curGold = CalculateCurGold;

            _uncollected = CalculateUncollectedValue;

            if (_curGold + _uncollected >= _criterion)
            {
                return true;
            }
            return false;
        }
    }

    int CalculateCurGold => InnManagerOnStage.Instance.FM_curGold;

    /// <summary>
    /// Sums the day's uncollected income at both lodges and the GOLD effect value of each pending
    /// happening item with a gold-type effect; values that do not parse add 0.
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
                    foreach (var hpnItem in HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.FindAll(x => x.HasHpnEffect_GoldType))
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
