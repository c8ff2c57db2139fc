/*
 * Holds one fame bonus row from the table: the tier it belongs to, the fame value it needs within
 * that tier, its type and three small parameters. The constructor derives the needed value as a
 * percentage of the tier threshold. Fame uses HasEnoughFameTierAndValue and the type-specific
 * getters, and calls TryToDirectlyExecuteBonus on unlock.
 */
using UnityEngine;
using static UnityEngine.Rendering.DebugUI;

public class FameBonus
{
    #region FameBonusTable Info
    private int _uid;
    private string _uName;
    private CampType _camp;

    private FameTier _refFameTier;
    private short _fameCritValue; //uid에 따른 명성치 고정값
    private FameBonusType _fBonusType;
    private sbyte _paramA;
    private sbyte _paramB;
    private sbyte _paramC;

    private string _strName;
    private string _strDesc;
    #endregion

    #region Public Interface
    public int UID { get { return _uid; } }
    public FameTier RefFameTier { get { return _refFameTier; } }
    public short FameCritValue { get { return _fameCritValue; } }
    public FameBonusType FBonusType { get { return _fBonusType; } }

    public string L10N_Name { get { return Localization.Get(_strName); } }
    #endregion

    public FameBonus(int uid)
    {
        FameBonusData bonusData = TableDataManager.Instance.FindFameBonusData(uid);
        // When the row is missing, every field keeps its default (UID 0, default tier and type,
        // crit value 0) and the object is still constructed.
        if (bonusData == null)
        {
            Debug.Log(string.Format("Failed To Find FameBonus BaseData - {0}", uid));
            return;
        }

        _uid = bonusData.uid; _uName = bonusData.uName; _camp = bonusData.camp;
        _refFameTier = bonusData.fTier; _fBonusType = bonusData.fbType;
        _paramA = bonusData.paramA ; _paramB = bonusData.paramB; _paramC = bonusData.paramC;
        _strName = bonusData.strName; _strDesc = bonusData.strDesc;

        //명성치 계산
        sbyte cRatioValue = bonusData.fameCrit;
        // fameCrit is a percentage of the tier threshold: threshold 200 and fameCrit 30 give
        // RoundToInt(60.0) = 60, stored as a short.
        _fameCritValue = (short)Mathf.RoundToInt(DIConstants.MaxFameTable[(int)_refFameTier] * cRatioValue * 0.01f);
    }

    /// <summary>
    /// param들을 보고, 해금 조건을 갖췄는지 check하는 함수
    /// </summary>
    /// <param name="refFameTier"></param>
    /// <param name="refFameValue"></param>
    /// <returns></returns>
    public bool HasEnoughFameTierAndValue(FameTier refFameTier, int refFameValue)
    {
        // Any higher tier counts as unlocked whatever the value, and any lower tier counts as
        // locked. The value is compared only within the same tier.
        if (refFameTier > _refFameTier)
            return true;

        if (refFameTier < _refFameTier)
            return false;

        return refFameValue >= _fameCritValue;
    }

    public string L10N_Desc
    {
        get
        {
            // The localized text's placeholders get their values from
            // GetArgsForL10nDescByBonusType, with {0} for most types and {0} and {1} for
            // FACIL_BONUS. Types without arguments return the plain localized string, and unknown
            // types return an empty string.
            switch (_fBonusType)
            {
                case FameBonusType.VISITOR:
                    return string.Format(Localization.Get(_strDesc), GetArgsForL10nDescByBonusType(1));
                case FameBonusType.DOUBT_MAX:
                    return string.Format(Localization.Get(_strDesc), GetArgsForL10nDescByBonusType(1));
                case FameBonusType.BT_SUP_FX:
                    return Localization.Get(_strDesc);
                case FameBonusType.FACIL_BONUS:
                    // For FACIL_BONUS, a paramC of 20 becomes 100 + 20 = 120 and is shown as the
                    // multiplier 1.2.
                    float param3f = GetArgsForL10nDescByBonusType(3) * 0.01f;
                    Debug.Log(string.Format("{0} / {1}", param3f, GetArgsForL10nDescByBonusType(3)));
                    return string.Format(Localization.Get(_strDesc), GetArgsForL10nDescByBonusType(2), param3f);
                case FameBonusType.DOUBLE_TIP:
                    return string.Format(Localization.Get(_strDesc), GetArgsForL10nDescByBonusType(1));
                case FameBonusType.INC_TIP_RATIO:
                    return Localization.Get(_strDesc);
                case FameBonusType.R_DOUBT_BONUS:
                    return Localization.Get(_strDesc);
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Desc Localization 시, paramA~C 따라 적당한 param A~C 반환해주는 함수
    /// </summary>
    /// <param name="paramNumber"></param>
    /// <returns></returns>
    private int GetArgsForL10nDescByBonusType(sbyte paramNumber) //parameter1이면 A, 2면 B, 3이면 C
    {
        // Any number other than 2 or 3 falls through to paramA. For DOUBT_MAX the value shown is
        // DefaultDoubtMAX times paramA with no percentage scaling, unlike
        // Fame.GetBonusDoubtMaxValue.
        switch (paramNumber)
        {
            case 2:
                return _paramB;
            case 3:
                if (_fBonusType == FameBonusType.FACIL_BONUS)
                    return 100 + _paramC;
                else
                    return _paramC;
            default:
                if (_fBonusType == FameBonusType.DOUBT_MAX)
                    return DIConstants.DefaultDoubtMAX * _paramA;
                else
                    return _paramA;
        }
    }

    #region 즉시 발동
    public bool TryToDirectlyExecuteBonus()
    {
        switch (_fBonusType)
        {
            case FameBonusType.VISITOR: //명성 얻었을 때 즉시 방문객 수 늘려주기
                // A paramC of 0 means no immediate visitor gain. Otherwise paramC is added to the
                // camp stat, and any camp other than MOU uses the Sea stat.
                if (_paramC == 0)
                    return false;

                (_camp == CampType.MOU ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea).AddDirectlyDoubt(_paramC); //parameterC added doubt
                return true;
            case FameBonusType.DOUBT_MAX: //Max 방문객 수 늘려주기
                // Outside the stage view the max refresh is skipped and false is returned.
                if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
                {
                    (_camp == CampType.MOU ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea).RefreshMaxDoubtForFM();
                    return true;
                }
                return false;
            default:
                return false;
        }
    }
    #endregion

    #region 유형 분류 데이터 반환
    public (sbyte, sbyte, sbyte) GetParamsOnVisitorType
    {
        get
        {
            // Each type getter returns its params only for the matching type and neutral values
            // otherwise: zeros here, and (-1, -1) for facility params.
            if (_fBonusType == FameBonusType.VISITOR)
                return (_paramA, _paramB, _paramC);

            return (0, 0, 0);
        }
    }

    public sbyte GetParamOnDoutbMaxType
    {
        get
        {
            if (_fBonusType == FameBonusType.DOUBT_MAX)
                return _paramA;

            return 0;
        }
    }

    public sbyte GetParamOnBtSupFxType
    {
        get
        {
            if (_fBonusType == FameBonusType.BT_SUP_FX)
                return _paramA;

            return 0;
        }
    }

    public bool IsFacilBonusTypeAndMatchedFacilType(sbyte sbyteFacilType)
    {
        if (_fBonusType != FameBonusType.FACIL_BONUS)
            return false;

        // A FACIL_BONUS stores in paramA the facility type it applies to.
        return sbyteFacilType == _paramA;
    }

    public sbyte GetParamOnDoubleTip
    {
        get
        {
            if (_fBonusType == FameBonusType.DOUBLE_TIP)
                return _paramA;

            return 0;
        }
    }
    #region
    public (sbyte, sbyte) GetParamsOnFacilBonusType
    {
        get
        {
            if (_fBonusType == FameBonusType.FACIL_BONUS)
                return (_paramB, _paramC);

            return (-1, -1);
        }
    }

    public sbyte GetParamOnDoubtBonusType
    {
        get
        {
            if (_fBonusType == FameBonusType.R_DOUBT_BONUS)
                return _paramA;

            return 0;
        }
    }
    #endregion
    #endregion
}
