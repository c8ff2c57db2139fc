/*
 * Waits for the fame tier of one camp, or of both camps, to reach a target tier, with the camp and
 * tier given as "Camp<separator>Tier" in the table parameter. Check and Reload return NOT_YET
 * while the tier is below the target and SUCCESS once it is reached. FinalJudge turns a state that
 * is still pending after one more re-evaluation into FAILED. Tiers are read from the saved record
 * outside the stage and outside free mode, and from live stage camp stats otherwise.
 */
using System;
using UnityEngine;

public class MgCondition_FameMore : MgCondition
{
    private int _criterion;
    private CampType _targetCamp;

    private string _paramStrForCond = "";


    /// <summary>
    /// This is always true, independent of progress, unlike the BtCount and InnTileLevel versions.
    /// </summary>
    public override bool IsDirectlySuccess => true;
    public override bool IsDirectlyFailed => false;

    public override string ParamStrForCond => _paramStrForCond;

    public override string RefStrForProgressInfo
    {
        get
        {
            switch (_targetCamp)
            {
                case CampType.SEASIDE:
                    // The null-coalescing operator guards against a missing icon name for a single
                    // camp; the two-camp string has no such guard.
                    return DICommonResourceNames.GetSpriteFameTierIconName(GetCurFameTier(CampType.SEASIDE), CampType.SEASIDE) ?? "";

                case CampType.MOUNTAIN:
                    return DICommonResourceNames.GetSpriteFameTierIconName(GetCurFameTier(CampType.MOUNTAIN), CampType.MOUNTAIN) ?? "";

                // Any camp value other than SEASIDE or MOUNTAIN takes this two-camp form.
                default: //BOTH
                    return DICommonResourceNames.GetSpriteFameTierIconName(GetCurFameTier(CampType.SEASIDE), CampType.SEASIDE) + "|" + DICommonResourceNames.GetSpriteFameTierIconName(GetCurFameTier(CampType.MOUNTAIN), CampType.MOUNTAIN);
            }
        }
    }

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // Expects at least two parts; the first is a CampType name and the second is a FameTier
        // name, and both are parsed with Enum.Parse, which throws on an unknown name.
        var param_arr = _orgParam_success.Split(DIConstants.SeparatorChar);

        CampType targetCamp = (CampType)Enum.Parse(typeof(CampType), param_arr[0]); //목표 진영 판정
        _targetCamp = targetCamp;

        FameTier criterion = (FameTier)Enum.Parse(typeof(FameTier), param_arr[1]); //기준 명성
        // The tier is kept as its integer value, so later comparisons rely on the enum's numeric
        // order.
        _criterion = (int)criterion;

        _paramStrForCond = "";
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        switch (_targetCamp)
        {
            case CampType.MOUNTAIN:
                if (_criterion > (int)GetCurFameTier(CampType.MOUNTAIN))
                {
                    return MgCondState.NOT_YET;
                }

                return MgCondState.SUCCESS;

            case CampType.SEASIDE:
                if (_criterion > (int)GetCurFameTier(CampType.SEASIDE))
                {
                    return MgCondState.NOT_YET;
                }

                return MgCondState.SUCCESS;

            default: //BOTH
                {
                    FameTier seaTier = GetCurFameTier(CampType.SEASIDE);
                    FameTier mouTier = GetCurFameTier(CampType.MOUNTAIN);

                    // In the two-camp form, both camps must reach the target; for example, with a
                    // target value of 3, a seaside tier of 3 and a mountain tier of 2 stays
                    // NOT_YET.
                    if (_criterion > (int)seaTier || _criterion > (int)mouTier)
                    {
                        return MgCondState.NOT_YET;
                    }

                    return MgCondState.SUCCESS;
                }
        }
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        switch (_targetCamp)
        {
            case CampType.MOUNTAIN:
                if (_criterion > (int)GetCurFameTier(CampType.MOUNTAIN))
                {
                    return MgCondState.NOT_YET;
                }

                return MgCondState.SUCCESS;

            case CampType.SEASIDE:
                if (_criterion > (int)GetCurFameTier(CampType.SEASIDE))
                {
                    return MgCondState.NOT_YET;
                }

                return MgCondState.SUCCESS;

            default: //BOTH
                {
                    FameTier seaTier = GetCurFameTier(CampType.SEASIDE);
                    FameTier mouTier = GetCurFameTier(CampType.MOUNTAIN);

                    if (_criterion > (int)seaTier || _criterion > (int)mouTier)
                    {
                        return MgCondState.NOT_YET;
                    }

                    return MgCondState.SUCCESS;
                }
        }
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        if (curCondState == MgCondState.NOT_YET)
        {
            // Gives a final chance for the tier to have been reached before a pending goal is
            // counted as failed.
            var finalValue = ReloadMonthlyGoalProgressState();

            if (finalValue != MgCondState.NOT_YET)
            {
                return finalValue;
            }

            return MgCondState.FAILED;
        }

        return curCondState;
    }


    private FameTier GetCurFameTier(CampType camp)
    {
        switch (camp)
        {
            case CampType.SEASIDE:
                {
                    if (IsStageView == false && IsFreeMode == false)
                    {
                        return (FameTier)RecordDataManager.Instance.RecordData.intFameTier_SEA;
                    }

                    return InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;
                }

            case CampType.MOUNTAIN:
                {
                    if (IsStageView == false && IsFreeMode == false)
                    {
                        return (FameTier)RecordDataManager.Instance.RecordData.intFameTier_MOU;
                    }

                    return InnManagerOnStage.Instance.CampStat_Mou.CurFameTier;
                }

            default:
                return FameTier.WOOD; //null일 때는 우드를 리턴하자.
        }
    }
}
