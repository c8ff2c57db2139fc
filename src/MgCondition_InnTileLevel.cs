/*
 * Tracks inn tiles, either rooms or facilities, at a required tile level across both camps. It
 * compares their number with a required count, where -1 means every space of that kind. Tiles are
 * split into fixed ones and ready ones, both read from InnTileManager on each evaluation. Fixed
 * plus ready reaching the criterion counts as SUCCESS, while _isDirectlySuccess is set only when
 * fixed tiles alone are enough. FinalJudge turns a remaining pending state into FAILED.
 */
using System;
using UnityEngine;

public class MgCondition_InnTileLevel : MgCondition
{
    private int _criterion;   //기준값
    private int _curFixedCount; //갱신되는 값
    private int _curReadyCount;
    private string _paramStrForCond = "";


    private bool _isRoom;
    private int _critTileLevel;

    private bool _isDirectlySuccess;
    public override bool IsDirectlySuccess => _isDirectlySuccess;
    public override bool IsDirectlyFailed => false;
    public override string ParamStrForCond => _paramStrForCond;

    public override string RefStrForProgressInfo
    {
        get
        {
            string tempStr;

            // For example, 3 fixed, 2 ready and a criterion of 5 shows "3(+2)/5", while no ready
            // tiles shows "3/5".
            if (_curReadyCount == 0 )
            {
                tempStr = string.Format("{0}/{1}", _curFixedCount, _criterion);
            }
            else
            {
                tempStr = string.Format("{0}(+{1})/{2}", _curFixedCount, _curReadyCount, _criterion);
            }

            return tempStr;
        }
    }

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        CalculateCurFixedCountAndReadyCount();
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        var param_arr = _orgParam_success.Split(DIConstants.SeparatorChar);

        // The first field being 0 selects rooms, and any other value selects facilities; all three
        // fields use int.Parse, which throws on non-numeric text.
        _isRoom = int.Parse(param_arr[0]) != 0 ? false : true;
        _critTileLevel = int.Parse(param_arr[1]);
        _criterion = int.Parse(param_arr[2]);

        // A criterion of -1 is replaced by the total number of room spaces, or by the number of
        // facility spaces excluding the spring.
        if(_criterion == -1)
        {
            if(_isRoom == true)
            {
                _criterion = InnTileManager.Instance.NumberOfAllRoomSpace;
            }
            else
            {
                _criterion = InnTileManager.Instance.NumberOfAllFacilSpaceExceptSpring;
            }
        }

        _paramStrForCond = string.Format("{0}", _criterion);
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        // Whatever this restores is overwritten by the next Check or Reload, because both recount
        // tiles from InnTileManager.
        int.TryParse(savedValueForQuickLoad, out _curFixedCount);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        // Resolves the -1 criterion again, but only if it is still -1.
        ReInitForDevExceptionOfInnTileLevel();

        CalculateCurFixedCountAndReadyCount();

        MgCondState resultState;
        if (_curFixedCount + _curReadyCount >= _criterion)
        {
            // The flag is updated only on success; on a NOT_YET result it keeps its previous
            // value.
            _isDirectlySuccess = (_curFixedCount >= _criterion) ? true : false;
            resultState = MgCondState.SUCCESS;
        }
        else
        {
            resultState = MgCondState.NOT_YET;
        }

        return resultState;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        CalculateCurFixedCountAndReadyCount();

        MgCondState resultState;
        if (_curFixedCount + _curReadyCount >= _criterion)
        {
            _isDirectlySuccess = (_curFixedCount >= _criterion) ? true : false;
            resultState = MgCondState.SUCCESS;
        }
        else
        {
            resultState = MgCondState.NOT_YET;
        }

        return resultState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        if (curCondState == MgCondState.NOT_YET)
        {
            return MgCondState.FAILED;
        }

        return curCondState;
    }


    private void CalculateCurFixedCountAndReadyCount()
    {
        _curFixedCount = InnTileManager.Instance.GetTileCounts_mGoal_Fixed(CampType.SEASIDE,   _isRoom, (sbyte)_critTileLevel) +
                                               InnTileManager.Instance.GetTileCounts_mGoal_Fixed(CampType.MOUNTAIN, _isRoom, (sbyte)_critTileLevel);
        _curReadyCount = InnTileManager.Instance.GetTilesCounts_mGoal_Ready(CampType.SEASIDE, _isRoom, (sbyte)_critTileLevel) +
                                                InnTileManager.Instance.GetTilesCounts_mGoal_Ready(CampType.MOUNTAIN, _isRoom, (sbyte)_critTileLevel);
    }

    private void ReInitForDevExceptionOfInnTileLevel()
    {
        // Does nothing once a concrete criterion is set, so calling it on every check is cheap.
        if (_criterion != -1)
            return;

        if (_isRoom == true)
        {
            _criterion = InnTileManager.Instance.NumberOfAllRoomSpace;
        }
        else
        {
            _criterion = InnTileManager.Instance.NumberOfAllFacilSpaceExceptSpring;
        }

        _paramStrForCond = string.Format("{0}", _criterion);
    }
}
