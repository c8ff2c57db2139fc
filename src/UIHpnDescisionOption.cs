/*
 * Shows one selectable option row in a happening decision popup. Init gives the row its index,
 * hotkey name, click callback and a hidden start. Then exactly one of SetOptionForCoped or
 * SetOptionForNoCoped fills it and turns it on. SetOptionForCoped shows the item's title, effects,
 * reserved marker, ability level badge and bonus effect. It also shows a disabled message for the
 * first failed check among ability level, remaining duration and cost. The background shrinks to a
 * fixed 96 when the effect group is hidden and returns to the height saved in Awake, and GetHeight
 * reports whichever is current. The row at index 0 takes controller focus each time it is enabled,
 * and ResetReferences clears the item link and hides the row.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UIHpnDescisionOption : MonoBehaviour
{
    [SerializeField]
    private UILabel _optionText;

    [SerializeField]
    private UISprite _imgBg;

    [SerializeField]
    private GameObject _selectImg;

    [SerializeField]
    private TMP_Text _disabledText;

    [SerializeField]
    private UISprite _activatedExp;
    [SerializeField]
    private UILabel _activatedCondition;

    [SerializeField]
    private UIHappeningEffectGroup _uiHpnEffectGroup;

    [SerializeField]
    private UISprite _abilLvBonusExp;
    [SerializeField]
    private UILabel _abilLvBonusCondition;
    [SerializeField]
    private UIHappeningEffectIcon _uiAbilLvBonusEffect;

    [SerializeField]
    private UIButton _optionButton;
    [SerializeField]
    private UIKeyInfo _keyInfo;

    private HappeningItem _refHpnItem = null;

    private int _nIndex;
    public HappeningItem RefHpnItem => _refHpnItem;
    public int NIndex => _nIndex;
    
    /// <summary>
    /// True only after SetOptionForNoCoped; SetOptionForCoped and ResetReferences set it back to
    /// false.
    /// </summary>
    private bool _isNotCope = false;
    public bool IsNotCope => _isNotCope;

    private System.Action _clickCallback = null;

    /// <summary>
    /// Background height from the prefab, saved in Awake before anything shrinks it, so
    /// SetVisibleEffectGroup(true) can restore it.
    /// </summary>
    private int _originHeight;

    private void Awake()
    {
        _originHeight = _imgBg.height;
    }

    /// <summary>
    /// Starts the row hidden; only a SetOption call shows it. Index 0 is bound to the action name
    /// "Num1", index 1 to "Num2", and so on.
    /// </summary>
    public void Init(int nIndex, System.Action clickAction = null)
    {
        _nIndex = nIndex;

        _clickCallback = clickAction;

        _keyInfo.SetActionName($"Num{nIndex + 1}", false);
        gameObject.SetActive(false);
    }


    /// <summary>
    /// The row is turned on before the disabled checks run, so even an option that fails its checks
    /// stays visible. Turning it on also fires OnEnable, which starts the focus coroutine for index
    /// 0.
    /// </summary>
    public void SetOptionForCoped(HappeningItem refHpnItem)
    {
        _refHpnItem = refHpnItem;
        if (refHpnItem != null)
        {
            _optionText.text = refHpnItem.L10N_ButtonTitle;
            _isNotCope = false;

            // 효과 그룹 셋팅
            if (refHpnItem.HasCost == false && refHpnItem.HpnEffects == null)
            {
                SetVisibleEffectGroup(false);
            }
            else
            {
                SetVisibleEffectGroup(true);
                _uiHpnEffectGroup.SetHappeningEffectForDecision(refHpnItem);
            }

            // 보류중이면 선택에 대한 이미지가 붙는다.
            if (refHpnItem.State == HpnItemState.RESERVED)
            {
                _selectImg.SetActive(true);
            }
            else
            {
                _selectImg.SetActive(false);
            }

        }

        // The level badge appears only for a positive level and one of the three ability types.
        // For example, AbilLvCope 3 with FOOD shows the food exp icon and "Lv.3".
        if (refHpnItem.AbilLvCope > 0)
        {
            switch (refHpnItem.NeedsAbilType)
            {
                case AbilityType.OPERATION:
                    _activatedExp.gameObject.SetActive(true);
                    // The exp icon array is indexed by the ability enum's integer value.
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[(int)AbilityType.OPERATION];
                    _activatedCondition.text = $"Lv.{refHpnItem.AbilLvCope}";
                    break;
                case AbilityType.SERVICE:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[(int)AbilityType.SERVICE];
                    _activatedCondition.text = $"Lv.{refHpnItem.AbilLvCope}";
                    break;
                case AbilityType.FOOD:
                    _activatedExp.gameObject.SetActive(true);
                    _activatedExp.spriteName = DICommonResourceNames.ExpIconName[(int)AbilityType.FOOD];
                    _activatedCondition.text = $"Lv.{refHpnItem.AbilLvCope}";
                    break;
                default:
                    _activatedExp.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            _activatedExp.gameObject.SetActive(false);
        }


        // 보조 보상 보여주기
        if (refHpnItem.AbilLvBonus > 0 && refHpnItem.BonusHpnEffect != null)
        {
            var hpnEffectIconInfos = GetEffectIconInfosFromHpnEffect(refHpnItem.BonusHpnEffect);
            
            _uiAbilLvBonusEffect.SetHappeningEffectIcon(hpnEffectIconInfos);
            _uiAbilLvBonusEffect.gameObject.SetActive(true);

            
            // Other ability types leave the bonus exp sprite and label unchanged from the last
            // fill.
            switch (refHpnItem.NeedsAbilType)
            {
                case AbilityType.OPERATION:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[(int)AbilityType.OPERATION];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItem.AbilLvBonus}";

                    break;
                case AbilityType.SERVICE:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[(int)AbilityType.SERVICE];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItem.AbilLvBonus}";

                    break;
                case AbilityType.FOOD:
                    _abilLvBonusExp.spriteName = DICommonResourceNames.ExpIconName[(int)AbilityType.FOOD];
                    _abilLvBonusCondition.text = $"Lv.{refHpnItem.AbilLvBonus}";
                    break;
            }

            if (CommonMethods.HasEnoughAbilityLV(refHpnItem.NeedsAbilType, refHpnItem.AbilLvBonus) == false)
            {
                _uiAbilLvBonusEffect.SetDimmed(true);
            }
            else
            {
                _uiAbilLvBonusEffect.SetDimmed(false);
            }
        }
        else
        {
            _uiAbilLvBonusEffect.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);

        // 비활성화를 통해서 조건 달성 여부에 대해서 확인시켜준다.
        if (CommonMethods.HasEnoughAbilityLV(refHpnItem.NeedsAbilType, refHpnItem.AbilLvCope) == false)
        {
            switch (refHpnItem.NeedsAbilType)
            {
                case AbilityType.OPERATION:
                    _disabledText.text = UITextReplacer.ReplaceToRichText(Localization.Format("STRSYS_UI_HPN_COSTLACK_ABILOPER", refHpnItem.AbilLvCope));
                    break;
                case AbilityType.SERVICE:
                    _disabledText.text = UITextReplacer.ReplaceToRichText(Localization.Format("STRSYS_UI_HPN_COSTLACK_ABILSERV", refHpnItem.AbilLvCope));
                    break;
                case AbilityType.FOOD:
                    _disabledText.text = UITextReplacer.ReplaceToRichText(Localization.Format("STRSYS_UI_HPN_COSTLACK_ABILFOOD", refHpnItem.AbilLvCope));
                    break;
            }
            _disabledText.gameObject.SetActive(true);
            _activatedExp.gameObject.SetActive(false);
            return;
        }
        else if(refHpnItem.HasEnoughDurationUntilChkOut == false)
        {
            _disabledText.gameObject.SetActive(true);
            _disabledText.text = Localization.Get("STRSYS_UI_TOASTMSG_HPN_ERROR_NOTENOUGHDURRATION");
            return;
        }
        else if(refHpnItem.HasEnoughCostForCheckCostAtHpnCase.Item1 == false)
        {
            _disabledText.gameObject.SetActive(true);
            if(refHpnItem.HasEnoughCostForCheckCostAtHpnCase.Item2 == CostType.GOLD)
            {
                _disabledText.text = Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_GOLD");
                return;
            }
            _disabledText.text = CommonMethods.GetToastMSGForWorkerCostError(WorkerType.NONE);
            return;
        }

        // Every check passed, so no disabled message is shown.
        _disabledText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the "do not cope" option; a null or empty text falls back to the default localized
    /// label. The select marker here follows the popup's whole case and shows in any case state
    /// except RESERVED, while coped options follow their own item's state. All cost, level and
    /// bonus widgets are hidden.
    /// </summary>
    public void SetOptionForNoCoped(string optionTextForNoCoped)
    {
        _optionText.text = string.IsNullOrEmpty(optionTextForNoCoped) ? Localization.Get("STRSYS_UI_HPNDESC_OPTION_NOCOPE_DEFAULT") : optionTextForNoCoped;
        _isNotCope = true;
        if (HappeningDecisionPopup.Instance.RefHpnCase.State != HpnCaseState.RESERVED)
        {
            _selectImg.SetActive(true);
        }
        else
        {
            _selectImg.SetActive(false);
        }

        SetVisibleEffectGroup(false);
        _disabledText.gameObject.SetActive(false);
        _activatedExp.gameObject.SetActive(false);
        _uiAbilLvBonusEffect.gameObject.SetActive(false);

        gameObject.SetActive(true);
    }


    /// <summary>
    /// 96 is the fixed compact height used when there are no effects to show.
    /// </summary>
    private void SetVisibleEffectGroup(bool isShow)
    {
        if(isShow)
        {
            _uiHpnEffectGroup.gameObject.SetActive(true);
            _imgBg.height = _originHeight;
        }
        else
        {
            _uiHpnEffectGroup.gameObject.SetActive(false);
            _imgBg.height = 96;
        }
    }


    /// <summary>
    /// Only the first option takes focus, and it does so every time the row is enabled.
    /// </summary>
    private void OnEnable()
    {
        if(_nIndex == 0)
        {
            StartCoroutine(FocusThisButton());
        }
    }
    /// <summary>
    /// After 0.1 seconds, switches NGUI input to the controller scheme and marks this option's
    /// button as hovered.
    /// </summary>
    private IEnumerator FocusThisButton()
    {
        yield return new WaitForSeconds(0.1f);

        UICamera.currentScheme = UICamera.ControlScheme.Controller;
        UICamera.hoveredObject = _optionButton.gameObject;
    }

    /// <summary>
    /// Returns the current background height, either 96 or the saved prefab height, depending on
    /// the last SetVisibleEffectGroup call.
    /// </summary>
    public int GetHeight()
    {
        return _imgBg.height;
    }

    public void ClickButton()
    {
        _clickCallback?.Invoke();
    }

    /// <summary>
    /// Clears the item link and the not-cope flag and hides the row. The index and click callback
    /// from Init are kept.
    /// </summary>
    public void ResetReferences()
    {
        _refHpnItem = null;
        _isNotCope = false;
        gameObject.SetActive(false);
    }


    /// <summary>
    /// 문제 수습, 각 선택지별 보조 보상으로 사용하는 effect 인포를 추출
    /// </summary>
    /// <param name="isForResultState">결과 화면에서 사용하기 위함</param>
    private string[] GetEffectIconInfosFromHpnEffect(HappeningEffect refHpnEffect, bool isForResultState = false)
    {
        // Returns four strings: icon name, value text, icon index "0" and tooltip text. The
        // result-state flag chooses IconOnResult or IconOnDecision and is also passed to
        // HpnEffectResultParam.
        string[] strArray = new string[4] { "", "", "", "" };
        bool isNotExsistIcon = false;//사용하지않는 아이콘 체크
        string icon = "";
        string strIconValue = "";
        string effectIndex = "";
        string description = "";

        if (refHpnEffect != null)
        {
            icon = isForResultState ? refHpnEffect.IconOnResult : refHpnEffect.IconOnDecision;

            // An icon that is null, "null" or "notUse" returns the icon as it is, with the other
            // three entries empty. A usable icon gets its value text only when NeedShowValue is
            // set.
            if ((icon != null) && icon != "null" && icon != "notUse")
            {
                if (refHpnEffect.NeedShowValue)
                {
                    strIconValue = refHpnEffect.HpnEffectResultParam(isForResultState);
                }
                else
                {
                    strIconValue = "";
                }
                effectIndex = "0"; //iconIndex 값을 넘겨줌
                description = refHpnEffect.L10N_DescForToolTip;
            }
            else if (icon == "notUse")
            {
                isNotExsistIcon = true;
            }
            return new string[4] {
                icon,
                strIconValue,
                effectIndex,
                description
        };
        }
        else
        {
            // A null effect falls through to the fixed "h_hpn_solved" entry with the localized
            // "tooltip_hpnSolved" text.
            if (strArray[0] == "" && !isNotExsistIcon)
            {
                Debug.Log($"문제수습 전용 보조효과 만들어서 사용하게 고칠 것");
                return new string[4] {
                    "h_hpn_solved",
                    "",
                    "0",
                Localization.Get("tooltip_hpnSolved"),   // 수습!
        };
            }
            
            return strArray;
        }
    }
}
