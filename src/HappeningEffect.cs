/*
 * Base for one effect of a happening item. Init copies the table row, keeps the raw param in both
 * _originParam and _param1, marks the result unset with -999, and hides the value. Subclasses
 * override ExecuteHpnEffect and CheckAndFixParamValueAheadExecute, and use the protected helpers
 * to turn param1 into _resultValue. HpnEffectResultParam formats what the decision and result
 * views show. The turn and black-market helpers read stage singletons, so they need a running
 * stage.
 */
using System.Reflection;
using UnityEngine;

public class HappeningEffect
{
    protected int _uid;                 // DB 고유번호
    protected string _uName;            //DB의 UName 값을 그대로 참조

    protected HpnEffectType _type;
    /// <summary>
    /// Unchanged table param; ConvertLowDataToValueByUseFunction only converts strings equal to it.
    /// </summary>
    protected string _originParam;
    protected string _descForToolTip;
    protected string _iconOnNotice;
    protected string _iconOnDecision;
    protected string _iconOnResult;

    protected HappeningItem _parentHpnItem;
    protected string _param1;
    /// <summary>
    /// -999 means no result has been computed yet, and HpnEffectResultParam hides the value in that
    /// case.
    /// </summary>
    protected int _resultValue;
    protected bool _needShowValue;
    protected bool _isDone;

    public string UName { get { return _uName; } }
    public virtual string L10N_DescForToolTip 
    {
        get
        {
           return Localization.Get(_descForToolTip);
        }
    }
    public string IconOnNotice { get { return _iconOnNotice; } }
    public string IconOnDecision { get { return _iconOnDecision; } }
    public string IconOnResult { get { return _iconOnResult; } }    
    public HpnEffectType Type { get { return _type; } }
    public HappeningItem ParentHpnItem { get { return _parentHpnItem; } }
    public string Param1 { get { return _param1; } }
    
    public bool NeedShowValue { get { return _needShowValue; } }

    /// <summary>
    /// The decision view shows the raw param and the result view the computed number. Either
    /// returns null when its icon is the unknown icon or the value is not to be shown. For example,
    /// with _needShowValue true and _resultValue 4, the result view gets "4".
    /// </summary>
    public string HpnEffectResultParam(bool isForResultState)
    {
        if (isForResultState == false)
        {
            // DecisionState
            if (_iconOnDecision == "h_hpn_unknown") return null;

            if (_needShowValue == false) return null;

            return _param1;
        }
        else
        {
            // ResultState
            if (_iconOnResult == "h_hpn_unknown") return null;

            if (_needShowValue == false || _resultValue == -999) return null;

            return string.Format("{0}", _resultValue);
        }
    }

    public virtual void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _type = baseData.hpnEffectType;
        _param1 = _originParam = baseData.param1;
        _descForToolTip = baseData.descForToolTip;
        _iconOnNotice = baseData.iconOnNotice;
        _iconOnDecision = baseData.iconOnDecision;
        _iconOnResult = baseData.iconOnResult;

        _parentHpnItem = parentHpnItem;
        _isDone = false;

        _resultValue = -999;
        _needShowValue = false;
    }

    public virtual void CheckAndFixParamValueAheadExecute()
    {

    }

    /// <summary>
    /// Computes _resultValue right before execution. For the black market case's GOLD effect, the
    /// param is converted once per previously dead adventurer of the item's camp and the results
    /// are summed: a count of 3 adds three conversions, and a count of 0 gives 0.
    /// </summary>
    protected void FixResultValueAheadExecute()
    {
        if (IsForBlackMarketR == true && _type == HpnEffectType.GOLD)
        {
            BlackMarketEventController bEC = InnManagerOnStage.Instance.BlackMarketEventCon;
            int prevDeadNum = _parentHpnItem.CampType == CampType.MOUNTAIN ? bEC.PrevDeadAdvsCount_MOU : bEC.PrevDeadAdvsCount_SEA;

            // 연산 수정
            _resultValue = 0;
            for (int i = 0; i < prevDeadNum; i++)
            {
                _resultValue += CommonMethods.ConvertScopeStrParamToInt(_param1);
            }
            return;
        }

        if (_param1.Contains(DIConstants.SeperatorForScope))
        {
            // ex. 1&2 => 1~2사이의 임의의 숫자
            _resultValue = CommonMethods.ConvertScopeStrParamToInt(_param1);
        }
        else if (_param1.Contains(DIConstants.SeperatorForOr))
        {
            // ex. 1|2 => 1또는 2중
            (int, string) resultAndOptDesc = CommonMethods.ConvertOrStrParamToInt(_param1);
            int resultValue = resultAndOptDesc.Item1;
            string optDesc = resultAndOptDesc.Item2;

            _resultValue = resultValue;
            if (optDesc != null) _parentHpnItem.ChangeResultDesc(optDesc);

            // The result icon name flips between increase and decrease to match the sign, and the
            // decision icon follows it.
            if (_resultValue < 0)
            {
                _iconOnResult = _iconOnResult.Replace("increase", "decrease");
            }
            else
            {
                _iconOnResult = _iconOnResult.Replace("decrease", "increase");
            }
            _iconOnDecision = _iconOnResult;
        }
        else
        {
            // A plain param must be an integer string; int.Parse throws FormatException otherwise.
            _resultValue = int.Parse(_param1);
        }
    }

    // 뭔가 인게임의 상황 or 랜덤으로 결과가 바뀌는 효과다.
    // -> 발동 시점에 결과효과가 결정나서 바뀌어야 하는 부분 처리
    public virtual void ExecuteHpnEffect()
    {

    }

    /// <summary>
    /// Same conversion without the black-market branch, for subclasses that need the value already
    /// at Init.
    /// </summary>
    protected void FixResultInnStatValueOnInit()
    {
        if (_param1.Contains(DIConstants.SeperatorForScope))
        {
            // ex. 1&2 => 1~2사이의 임의의 숫자
            _resultValue = CommonMethods.ConvertScopeStrParamToInt(_param1);
        }
        else if (_param1.Contains(DIConstants.SeperatorForOr))
        {
            // ex. 1|2 => 1또는 2중에 랜덤
            (int, string) resultAndOptDesc = CommonMethods.ConvertOrStrParamToInt(_param1);
            int resultValue = resultAndOptDesc.Item1;
            string optDesc = resultAndOptDesc.Item2;

            _resultValue = resultValue;
            if (optDesc != null) _parentHpnItem.ChangeResultDesc(optDesc);

            if (_resultValue < 0)
            {
                _iconOnResult = _iconOnResult.Replace("increase", "decrease");
            }
            else
            {
                _iconOnResult = _iconOnResult.Replace("decrease", "increase");
            }
            _iconOnDecision = _iconOnResult;
        }
        else
        {
            _resultValue = int.Parse(_param1);
        }
    }

    /// <summary>
    /// Returns null for any string other than the original param. A value containing "(s)" has its
    /// first three characters dropped, and the rest names a parameterless instance method that is
    /// invoked by reflection, with its result cast to string; for example, "(s)Foo" calls Foo.
    /// Other values are returned as they are.
    /// </summary>
    protected string ConvertLowDataToValueByUseFunction(string origin)
    {
        // Tutorial Event 대응
        if (origin != _originParam) return null;

        if (string.IsNullOrEmpty(origin))
        {
            return origin;
        }

        string returnValue = "";

        // (s)가 포함되면 함수 호출, 아니면 raw value
        if (origin.Contains("(s)"))
        {
            string funcName = origin.Substring(3);

            // raw 문자열 캐스팅 오브젝트로 변환. 
            returnValue = (string)GetType().GetMethod(funcName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(this, null);
        }
        else
        {
            returnValue = origin;
        }

        return returnValue;
    }

    /// <summary>
    /// Builds an ID from the parent item's name, the turn padded to two digits plus "T", and the
    /// parent's camp type, joined by the spawn-ID separator; turn 7 gives "07T". Without a parent
    /// item, a fixed tag and turn 0 are used and the camp piece is empty.
    /// </summary>
    protected string MakeGenID()
    {
        string campIDPiece;
        int timeID = TurnForGenID;

        if(_parentHpnItem == null)
        {
            campIDPiece = DIConstants.NoHpnItemTag;
            timeID = 0;
        }
        else
        {
            campIDPiece = _parentHpnItem.UName;
        }

        return string.Format("{0}{1}{2:D2}T{3}{4}",
            campIDPiece, DIConstants.SeparatorForSpawnID, 
            timeID, DIConstants.SeparatorForSpawnID, 
            _parentHpnItem?.CampType);
    }

    /// <summary>
    /// For the black market case, scales param1 by the previous dead count of the item's camp. With
    /// a count of 3, "2" becomes a plus-signed 6, and a scope with bounds 5 and 2 becomes "6~15". A
    /// scope that does not split into exactly two parts is returned unchanged.
    /// </summary>
    protected string GetResultParamForBlackMarketR()
    {
        if (IsForBlackMarketR == false)
        {
            return _param1;
        }

        BlackMarketEventController bEC = InnManagerOnStage.Instance.BlackMarketEventCon;

        int prevDeadNum = _parentHpnItem.CampType == CampType.MOUNTAIN ? bEC.PrevDeadAdvsCount_MOU : bEC.PrevDeadAdvsCount_SEA;

        if (_param1.Contains(DIConstants.SeperatorForScope) == false)
        {
            int.TryParse(_param1, out int originValue);
            return TextEffect.AddPlusSign(originValue * prevDeadNum);
        }
        else
        {
            // if scope
            string[] originValues = _param1.Split(DIConstants.SeperatorForScope);
            if (originValues.Length != 2)
            {
                Debug.Log("Error: Invalid Scope Param");
                return _param1;
            }
            int.TryParse(originValues[0], out int min);
            int.TryParse(originValues[1], out int max);

            int actualMin = min < max ? min : max;
            int actualMax = min < max ? max : min;

            return $"{actualMin * prevDeadNum}~{actualMax * prevDeadNum}";
        }
    }

    /// <summary>
    /// Requires a parent item whose parent case is set.
    /// </summary>
    protected bool IsForBlackMarketR
    {
        get
        {
            return _parentHpnItem.ParentHpnCase.UName == "hpn_reg_blackMarket";
        }
    }

    /// <summary>
    /// In free mode, IDs use the total turn count, whereas CurTurnCount uses the turn within the
    /// week.
    /// </summary>
    protected int TurnForGenID
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
            {
                return StageManager.Instance.TurnCount;
            }
            else
            {
                return FM_StageManager.Instance.TurnCountTotal;
            }
        }
    }

    protected int CurTurnCount
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
            {
                return StageManager.Instance.TurnCount;
            }
            else
            {
                return FM_StageManager.Instance.TurnCountOnWeek;
            }
        }
    }
}
