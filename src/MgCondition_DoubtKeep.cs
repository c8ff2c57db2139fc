/*
 * Checks that the doubt state of both the seaside and mountain camps stays at or below a criterion
 * DoubtState parsed by name from the table parameter. Each evaluation reads the camp states fresh,
 * from live stage data, the saved record, or the lobby, depending on the loaded view. Check and
 * Reload share the same rule and return only SUCCESS or FAILED, never NOT_YET. FinalJudge
 * re-evaluates when handed a pending state.
 */
using System;
using UnityEngine;

public class MgCondition_DoubtKeep : MgCondition
{
    private DoubtState _criterion;
    private string _paramStrForCond = "";

    public override bool IsDirectlySuccess => false;
    public override bool IsDirectlyFailed => false;

    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo
    {
        get
        {
            string strSea = Localization.Get("STRSYS_UI_TERM_CAMP_SEASIDE");
            string strMou = Localization.Get("STRSYS_UI_TERM_CAMP_MOUNTAIN");
            string strSeaState = CommonMethods.GetL10N_DoubtState(GetDoubtState(CampType.SEASIDE));
            string strMouState = CommonMethods.GetL10N_DoubtState(GetDoubtState(CampType.MOUNTAIN));

            // Builds two lines, one per camp, each a localized camp label followed by that camp's
            // localized doubt state.
            return strSea + ": " + strSeaState + "\n" + strMou + ": " + strMouState;
        }
    }

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // Enum.Parse matches the parameter by enum name and throws if it names no DoubtState.
        _criterion = (DoubtState)Enum.Parse(typeof(DoubtState), _orgParam_success);
        _paramStrForCond = CommonMethods.GetL10N_DoubtState(_criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        DoubtState stateSea = GetDoubtState(CampType.SEASIDE);
        DoubtState stateMou = GetDoubtState(CampType.MOUNTAIN);
        if (_criterion >= stateSea) return;
        if (_criterion >= stateMou) return;
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        DoubtState stateSea = GetDoubtState(CampType.SEASIDE);
        DoubtState stateMou = GetDoubtState(CampType.MOUNTAIN);

        // Comparison follows enum order: both camps must be at or below the criterion for SUCCESS,
        // and one camp above it is enough for FAILED.
        if (_criterion >= stateSea && _criterion >= stateMou)
        {
            return MgCondState.SUCCESS;
        }

        return MgCondState.FAILED;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        DoubtState stateSea = GetDoubtState(CampType.SEASIDE);
        DoubtState stateMou = GetDoubtState(CampType.MOUNTAIN);

        if (_criterion >= stateSea && _criterion >= stateMou)
        {
            return MgCondState.SUCCESS;
        }

        return MgCondState.FAILED;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        if (curCondState == MgCondState.NOT_YET)
        {
            // A pending state is replaced by a fresh evaluation, so the final result is always
            // SUCCESS or FAILED.
            return ReloadMonthlyGoalProgressState();
        }

        return curCondState;
    }



    private DoubtState GetDoubtState(CampType camp)
    {
        // Any camp other than the two real camps is logged and treated as SAFE.
        if (camp != CampType.SEASIDE && camp != CampType.MOUNTAIN)
        {
            Debug.Log("Not Available CampType for Doubt State");
            return DoubtState.SAFE;
        }

        ViewType viewType = ViewLoader.Instance.CurrentViewType;

        switch (viewType)
        {
            case ViewType.StageView:
            // Both the stage and the free-mode result view read live camp stats from the stage inn
            // manager.
            case ViewType.FM_ResultView:
                {
                    if (camp == CampType.SEASIDE)
                    {
                        return InnManagerOnStage.Instance.CampStat_Sea.CurDoubtState;
                    }
                    else
                    {
                        return InnManagerOnStage.Instance.CampStat_Mou.CurDoubtState;
                    }
                }

            case ViewType.MonthlyResultView:
                {
                    // The monthly result view reads the doubt state stored in the saved record.
                    return RecordDataManager.Instance.RecordData.GetCurDoubtState(camp);
                }

            case ViewType.InnLobbyView:
                {
                    if (camp == CampType.SEASIDE)
                    {
                        return LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurDoubtState;
                    }
                    else
                    {
                        return LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurDoubtState;
                    }
                }

            default:
                // Any other view logs a warning and reports SAFE.
                Debug.LogWarning(string.Format("GetDoubtState at {0}", viewType));
                return DoubtState.SAFE;
        }
    }
}
