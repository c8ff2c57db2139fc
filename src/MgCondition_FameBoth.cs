/*
 * Requires the raw fame values of both camps to reach the threshold that belongs to a fame tier
 * named in the table parameter. Fame values are read from the saved record outside the stage and
 * outside free mode, and from live stage camp stats otherwise. Check and Reload apply the same
 * rule and never return NOT_YET. FinalJudge re-evaluates a pending state. The progress string
 * shows each camp's current tier icon name, joined by "|".
 */
using System;
using UnityEngine;

public class MgCondition_FameBoth : MgCondition
{
    private int _criterion;
    private string _paramStrForCond = "";


    public override bool IsDirectlySuccess => false;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;

    public override string RefStrForProgressInfo
    {
        get
        {
            return DICommonResourceNames.GetSpriteFameTierIconName(GetFameTier(CampType.SEASIDE), CampType.SEASIDE) + "|" + DICommonResourceNames.GetSpriteFameTierIconName(GetFameTier(CampType.MOUNTAIN), CampType.MOUNTAIN);
        }
    }

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // Enum.Parse matches the tier by name and throws on an unknown name.
        FameTier criterionFT = (FameTier)Enum.Parse(typeof(FameTier), _orgParam_success);
        // The threshold is the table entry one index below the tier's integer value; for example,
        // a tier whose value is 3 reads entry 2. This assumes the tier's value is at least 1.
        _criterion = DIConstants.MaxFameTable[(int)criterionFT - 1];

        _paramStrForCond = "";
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        int curValueSea = GetCurFameValue(CampType.SEASIDE);
        int curValueMou = GetCurFameValue(CampType.MOUNTAIN);

        // A single camp below the threshold is enough to fail; both camps must be at or above it
        // to succeed.
        if (_criterion > curValueSea || _criterion > curValueMou)
        {
            return MgCondState.FAILED;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        int curValueSea = GetCurFameValue(CampType.SEASIDE);
        int curValueMou = GetCurFameValue(CampType.MOUNTAIN);

        if (_criterion > curValueSea || _criterion > curValueMou)
        {
            return MgCondState.FAILED;
        }

        return MgCondState.SUCCESS;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        if (curCondState == MgCondState.NOT_YET)
        {
            return ReloadMonthlyGoalProgressState();
        }

        return curCondState;
    }


    private FameTier GetFameTier(CampType camp)
    {
        switch (camp)
        {
            case CampType.SEASIDE:
                {
                    // Outside the stage and outside free mode, the tier comes from the integer
                    // stored in the record, cast to FameTier.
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
                // Any other camp reports WOOD.
                return FameTier.WOOD; //null일 때는 우드를 리턴하자.
        }
    }

    private int GetCurFameValue(CampType camp)
    {
        switch (camp)
        {
            case CampType.SEASIDE:
                {
                    if (IsStageView == false && IsFreeMode == false)
                    {
                        return RecordDataManager.Instance.RecordData.fame_SEA;
                    }

                    return InnManagerOnStage.Instance.CampStat_Sea.CurFameValue;
                }

            case CampType.MOUNTAIN:
                {
                    if (IsStageView == false && IsFreeMode == false)
                    {
                        return RecordDataManager.Instance.RecordData.fame_MOU;
                    }

                    return InnManagerOnStage.Instance.CampStat_Mou.CurFameValue;
                }

            default:
                // Any other camp reports 0 fame, which fails against any positive threshold.
                return 0; // 일종의 오류
        }
    }
}
