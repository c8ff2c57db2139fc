/*
 * Shows one happening case in a popup (card, deadline, expiration effect and its cope options) and
 * lets the player reserve or cancel an option by clicking it or pressing number keys 1 to 4. A
 * single instance is created on first access from a prefab under ViewLayer. InitPopup wires each
 * option's click to ClickHpnItem once. ShowHpnDecisionPopup stores the case, fills the UI, lays
 * out the options and subscribes the key handlers. Close clears the stored references,
 * unsubscribes the handlers and restores the stage card list.
 */
using UnityEngine;

public class HappeningDecisionPopup : FunctionPopupBase
{
    static private HappeningDecisionPopup _instance;
    /// <summary>
    /// The first access loads the prefab and parents it to ViewLayer. The local scale is then reset
    /// to one, because SetParent keeps world position and so can change the local scale.
    /// </summary>
    static public HappeningDecisionPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Popups/HappeningDecisionPopup"), Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(ViewLayer.Instance.transform);
                obj.transform.localScale = Vector3.one;

                _instance = obj.GetComponent<HappeningDecisionPopup>();
            }
            return _instance;
        }
    }

    [SerializeField] UIHappeningCardBase _happeningCard;
    [SerializeField] UILabel deadlineText;
    [SerializeField] UILabel okText;

    [SerializeField] UICharacterThumb uiCharacterThumb;
    [SerializeField] UIHpnDescisionOption[] hpnOptions;
    [SerializeField] GameObject refreshTween;
    [SerializeField] GameObject objExpiredEffect;
    [SerializeField] UIHappeningEffectGroup effectGroupAtExpiration;

    /// <summary>
    /// Holds the case being shown, or null after Close; ClickHpnItem checks for null before using
    /// it.
    /// </summary>
    private HappeningCase _refHpnCase;
    public HappeningCase RefHpnCase { get { return _refHpnCase; } }

    public void InitPopup()
    {
        // optionItem is declared inside the loop, so each closure captures its own option and
        // forwards that option's index. The popup stays hidden until it is shown.
        for(int i = 0; i < hpnOptions.Length; i++){
            UIHpnDescisionOption optionItem = hpnOptions[i];
            optionItem.Init(i, () => {
                ClickHpnItem(optionItem.NIndex);
            });
        }

        gameObject.SetActive(false);
    }

    public HappeningDecisionPopup ShowHpnDecisionPopup(HappeningCase hpnCase, bool alreadyPopup)
    {
        _refHpnCase = hpnCase;

        _happeningCard.SetHpnCaseInfo(hpnCase);

        // A RemainedTurn of 0 or below shows the last-turn text in red. A value of 99 or more
        // counts as no deadline. Otherwise the count is formatted in, so 3 fills the
        // remaining-turn string with 3.
        if (_refHpnCase.RemainedTurn < 1)
        {
            deadlineText.text = Localization.Get("STRSYS_UI_HPNDESC_LASTTURN");
            deadlineText.color = UIColor.LightRed;
        }
        else
        {
            deadlineText.text = _refHpnCase.RemainedTurn >= 99
                ? Localization.Get("STRSYS_UI_HPNDESC_NODEADLINE")
                : string.Format(Localization.Get("STRSYS_UI_HPNDESC_REMAINEDTURN"), _refHpnCase.RemainedTurn);

            deadlineText.color = UIColor.White;
        }

        // The expiration effect is shown only when the case has one and does not ask to hide it.
        if (_refHpnCase.HpnAtExpiration != null && !_refHpnCase.HideExpireInfo)
        {
            effectGroupAtExpiration.SetHappeningEffect(_refHpnCase.HpnAtExpiration, false);
            objExpiredEffect.SetActive(true);
        }
        else
        {
            objExpiredEffect.SetActive(false);
        }

        refreshTween.SetActive(true);

        // When alreadyPopup is true, the base show is skipped, so an open popup just refreshes its
        // contents for the new case.
        if(!alreadyPopup){
            base.ShowWithoutBlur();            
        }
        
        InitHpnOptions();

        // For this one case, a tutorial pointer marks the first option while its item is not yet
        // reserved.
        if(_refHpnCase.UName == "hpn_fleaMarketS_W02" && _refHpnCase.HpnWhenCoped[0].State != HpnItemState.RESERVED) {
            ShowHighlightOption(0);
        }

        // Handlers are removed before being added, so repeated shows keep one subscription each
        // and Close removes it.
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num1").performed -= OnNum1;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num2").performed -= OnNum2;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num3").performed -= OnNum3;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num4").performed -= OnNum4;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num1").performed += OnNum1;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num2").performed += OnNum2;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num3").performed += OnNum3;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num4").performed += OnNum4;
            
        // Moves the stage card list for the open popup; Close passes false to undo it.
        StageView.Instance.UIHpnCardList.SetPositionByDecisionPopup(true);
        
        return this;
    }

    private void ClearRefHpns()
    {
        _refHpnCase = null;

        foreach (var hpnOption in hpnOptions)
        {
            hpnOption.ResetReferences();
        }
    }

    public override void Close(System.Action callback = null)
    {
        // Keeps a local copy of the case because ClearRefHpns nulls the field, and the card still
        // has to be hovered after base.Close.
        HappeningCase hpnCase = _refHpnCase;

        ClearRefHpns();

        HappeningCaseManager.Instance.ChangeHpnProgressBool(false);
        StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num1").performed -= OnNum1;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num2").performed -= OnNum2;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num3").performed -= OnNum3;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Num4").performed -= OnNum4;
        
        StageView.Instance.UIHpnCardList.SetPositionByDecisionPopup(false);
        
        base.Close(callback);
        
        StageView.Instance.UIHpnCardList.HoverHpnCardButton(hpnCase);
    }

    /// <summary>
    /// Stacks the options downward from the first option's y, with a 16-unit gap. If the first is
    /// at 0 with height 100, the second goes to -116; a second of height 80 puts the third at -212.
    /// Options past the case's count are reset but still take part in the layout with their own
    /// heights.
    /// </summary>
    private void InitHpnOptions()
    {
            int nCount;
            HappeningItem[] hpnWCoptionGroup = _refHpnCase.HpnWhenCoped;
            if (hpnWCoptionGroup == null)
            {
                Debug.Log("Warning: 결정창을 띄우려면 HpnCope가 하나라도 있어야 함");
                nCount = 0;
            }
            else
            {
                nCount = hpnWCoptionGroup.Length;
            }

            float yPos = hpnOptions[0].transform.localPosition.y;
            for (int i = 0; i < hpnOptions.Length; i++)
            {
                UIHpnDescisionOption hpnOption = hpnOptions[i];

                if (i < nCount)
                {
                    hpnOption.SetOptionForCoped(hpnWCoptionGroup[i]);
                }
                else
                {
                    hpnOption.ResetReferences();
                }

                if (i != 0)
                {
                    hpnOption.transform.localPosition = new Vector3(hpnOption.transform.localPosition.x, yPos, 0);
                }
                yPos -= (hpnOption.GetHeight() + 16);
            }
                        
            // The OK label is confirm for a reserved case. Otherwise it is close when no turns
            // remain, and the no-cope default in every other case.
            string okTextKey = _refHpnCase.State == HpnCaseState.RESERVED 
                ? "STRSYS_UI_COMMON_CONFIRM"
                : (_refHpnCase.RemainedTurn <= 0 ? "STRSYS_UI_COMMON_CLOSE" : "STRSYS_UI_HPNDESC_OPTION_NOCOPE_DEFAULT");

            okText.text = Localization.Get(okTextKey);
    }

    /// <summary>
    /// Does nothing when no case is shown or when the index is beyond the case's options. Otherwise
    /// it toggles the reservation of that option's item, then re-runs InitHpnOptions so the options
    /// and OK label match the new state.
    /// </summary>
    public void ClickHpnItem(int nIndex)
    {
        if(_refHpnCase == null) {
            return;
        }
        
        int nCount;
        HappeningItem[] hpnWCoptionGroup = _refHpnCase.HpnWhenCoped;
        if (hpnWCoptionGroup == null)
        {
            Debug.Log("Warning: 결정창을 띄우려면 HpnCope가 하나라도 있어야 함");
            nCount = 0;
        }
        else
        {
            nCount = hpnWCoptionGroup.Length;
        }

        if(nIndex >= nCount)
        {
            return;
        }

        if (hpnOptions[nIndex].RefHpnItem.State == HpnItemState.RESERVED)
        {
            RefHpnCase.Cancel(hpnOptions[nIndex].RefHpnItem);
        }
        else
        {
            RefHpnCase.Reserve(hpnOptions[nIndex].RefHpnItem);
        }

        InitHpnOptions();

        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");
    }

    public void ShowHighlightOption(int nIndex)
    {
        // Only the upper bound is checked here; the index is expected to be zero or more.
        if(nIndex >= hpnOptions.Length){
            Debug.Log("(!) Wrong Range");
            return;
        }

        CommonTutorialEffect.Show(hpnOptions[nIndex].transform.position, TutorialPointerType.TOP);
    }
    
    /// <summary>
    /// These wrappers have the input-callback signature, so the same method can be added in
    /// ShowHpnDecisionPopup and removed in Close.
    /// </summary>
    private void OnNum1(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(1);
    }
    private void OnNum2(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(2);
    }
    private void OnNum3(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(3);
    }
    private void OnNum4(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        OnNum(4);
    }

    private void OnNum(int num)
    {
        // Key N selects option N-1, so Num1 is option 0. Presses are ignored while the Compose
        // action is held.
        if (!Managers.Instance.InputActions.FindActionMap("UI").FindAction("Compose").IsPressed())
        {
            ClickHpnItem(num - 1);
        }
    }
    
    private static float mNextEvent;
    private static bool GetKey(int num)
    {
        float time = RealTime.time;
        if (mNextEvent < time && Managers.Instance.InputActions.FindActionMap("UI").FindAction($"Num{num}").IsPressed())
        {
            mNextEvent = time + 0.2f;
            return true;
        }
    
        return false;
    }

    
}
