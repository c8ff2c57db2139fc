/*
 * Displays one move skill as a clickable card, following the battle card's flow. Init stores the
 * skill and worker item, InitCardInfo draws the current state and dims the card, and UpdateCardUI
 * re-renders the card from MoveSkill.State whenever that state changes. Beyond the battle card, it
 * greys out a NORMAL staff-cost skill whose staff has no action points and dims locked cards in
 * free mode. It also supports four-way key navigation and can clear its number-key hint. Clicks
 * reach SkillManager only in the move phase, with no card, tile or happening in progress.
 */
using UnityEngine;

public class UIMoveSkillCard : MonoBehaviour
{
    public UIButton skillCardButton;

    [SerializeField] private UIStateControl _uiStateCtrl;
    [SerializeField] private GameObject _onSelectedEffect;
    [SerializeField] private UISprite _skillImg;
    [SerializeField] private UISprite _skillDimmed;
    [SerializeField] private UISprite _btnBg;
    [SerializeField] private UILabel _txtStateInfo;
    [SerializeField] private UIRemainedTurnBase _remainedTurn;
    [SerializeField] private UIWorkerItemForSkillCard _wispItem;
    [SerializeField] private UIKeyInfo _keyBindingInfo;

    private MoveSkill _refMoveSkill;
    private UIKeyNavigationIfNotDialogue _keyNavigation;

    public MoveSkill RefSkill { get { return _refMoveSkill; } }

    public void Init(MoveSkill moveSkill)
    {
        // Init must run before the other methods: every update reads _refMoveSkill, and
        // SetKeyNavigation needs the navigation component fetched at the end of Init.
        _refMoveSkill = moveSkill;
        _wispItem.InitWorkerItem(moveSkill);

        _uiStateCtrl.SetState("Normal");
        _onSelectedEffect.SetActive(false);

        InitCardInfo();
        _keyNavigation = GetComponent<UIKeyNavigationIfNotDialogue>();
    }

    private void InitCardInfo()
    {
        gameObject.name = "UISkillCard_" + _refMoveSkill.UName;
        _txtStateInfo.text = "";

        if (_skillImg != null)
        {
            _skillImg.spriteName = _refMoveSkill.CardImgIcon + "_normal";
        }

        _btnBg.spriteName = "moveskill_bg_normal";
        // Staff-cost skills get a yellow tint, which later sprite-name swaps leave in place.
        if (CommonMethods.IsStaffWorker(_refMoveSkill.CostType))
        {
            _btnBg.color = Color.yellow;
        }

        HideRemainedTurnInfo();

        // State is drawn before ActivateCard(false) dims the card, so the card stays dimmed until
        // SetActive(true).
        UpdateCardUI();

        gameObject.SetActive(true);

        ActivateCard(false);
    }

    public void ClickSkillCard()
    {
        // The null check on the skill comes after the phase and progress guards, so a card without
        // Init is also refused.
        if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Move)
            return;

        if (SkillManager.Instance.IsCardInProgress || SkillManager.Instance.IsTileInProgress)
            return;

        if (HappeningCaseManager.Instance.IsOnHpnProgress)
            return;

        if (_refMoveSkill == null)
            return;

        SkillManager.Instance.TryToExcuteMoveSkill(_refMoveSkill);
    }

    public void UpdateCardUI()
    {
        UpdateUIState();
        UpdateLabels();

        _wispItem.ReflectSkillStateToWispInfo(_refMoveSkill.State);
    }

    //스킬 버튼이 눌리지 못하도록 컨트롤함. CardList를 한번에 컨트롤하기 위함.
    public void SetButtonActive(bool isActive)
    {
        skillCardButton.isEnabled = isActive;

        if (_keyNavigation != null)
        {
            _keyNavigation.enabled = isActive;
        }
    }

    //상하키를 리스트 전체가 아닌 Card 하나하나에 독립적으로 부착하기 위함
    public void SetKeyNavigation(GameObject up, GameObject down, bool startsSelected = false)
    {
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.startsSelected = startsSelected;
    }

    //상하좌우키를 리스트 전체가 아닌 Card 하나하나에 독립적으로 부착하기 위함
    //Battle Fortress 상태에서 CardList가 좌우로 넘아가도록 구현되지 않았으므로, 따로 적어주었다.
    public void SetKeyNavigation(GameObject up, GameObject down, GameObject left, GameObject right, bool startsSelected = false)
    {
        _keyNavigation.onUp = up;
        _keyNavigation.onDown = down;
        _keyNavigation.onLeft = left;
        _keyNavigation.onRight = right;
        _keyNavigation.startsSelected = startsSelected;
    }

    private void UpdateUIState()
    {
        _onSelectedEffect.SetActive(_refMoveSkill.State == SkillState.SELECTED ? true : false);
        _btnBg.spriteName = _refMoveSkill.State == SkillState.ON_USING ? "moveskill_bg_disabled" : "moveskill_bg_normal";

        string uiState;
        // Every branch resets the icon alpha: 0.2 for ON_USING and 1 for all other states. The key
        // hint is offered only for NORMAL, SELECTED and RESERVED.
        switch (_refMoveSkill.State)
        {
            case SkillState.NORMAL:
            case SkillState.SELECTED:
                _skillImg.alpha = 1;
                uiState = "Normal";
                SetActiveKeyInfo(true);
                break;
            case SkillState.RESERVED:
                _skillImg.alpha = 1;
                uiState = "Reserved";
                SetActiveKeyInfo(true);
                break;
            case SkillState.ON_USING:
                _skillImg.alpha = 0.2f;
                uiState = "Using";
                SetActiveKeyInfo(false);
                break;
            case SkillState.ON_COOLDOWN:
                _skillImg.alpha = 1;
                uiState = "CoolDown";
                SetActiveKeyInfo(false);
                break;
            case SkillState.LOCKED:
                _skillImg.alpha = 1;
                uiState = "Locked";
                SetActiveKeyInfo(false);
                break;
            default:
                _skillImg.alpha = 1;
                uiState = "Disabled";
                SetActiveKeyInfo(false);
                break;
        }

        // A NORMAL skill paid by a staff worker shows "Disabled" when that staff has exactly 0 AP.
        // If FindStaff returns null, the -1 fallback keeps it "Normal". For example, CurAP 2 stays
        // Normal, while CurAP 0 becomes Disabled.
        if (CommonMethods.IsStaffWorker(_refMoveSkill.CostType) && _refMoveSkill.State == SkillState.NORMAL)
        {
            int nAP = WorkerManager.Instance.FindStaff(_refMoveSkill.CostType)?.CurAP ?? -1;
            if (nAP == 0)
            {
                uiState = "Disabled";
            }
        }

        _uiStateCtrl.SetState(uiState);

        // In free mode, a locked card is dimmed after its state is set, which also deactivates its
        // worker item through ActivateCard.
        if (StageView.Instance.IsFreeMode && _refMoveSkill.State == SkillState.LOCKED)
        {
            SetActive(false);
        }
    }

    private void UpdateLabels()
    {
        // The label rules match the battle card, except that ON_USING uses the move-specific text.
        // The last-use warning needs RemainedNumOfUse to be exactly 1.
        switch (_refMoveSkill.State)
        {
            case SkillState.SELECTED:
                _txtStateInfo.text = _refMoveSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_SELECTED") : "";
                HideRemainedTurnInfo();
                break;
            case SkillState.RESERVED:
                _txtStateInfo.text = _refMoveSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_RESERVED") : "";
                HideRemainedTurnInfo();
                break;
            case SkillState.ON_USING:
                if (_refMoveSkill.IsBeExhausted)
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED");
                    HideRemainedTurnInfo();
                    break;
                }
                else
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_ONUSING_MOVE");
                    ShowRemainedTurnInfo();
                    break;
                }
            case SkillState.ON_COOLDOWN:
                if (_refMoveSkill.IsBeExhaustedOnFM)
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED");
                    HideRemainedTurnInfo();
                    break;
                }
                else
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_ONCOOLDOWN");
                    ShowRemainedTurnInfo();
                    break;
                }
            case SkillState.EXHAUSTED:
                _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED");
                HideRemainedTurnInfo();
                break;
            default:
                _txtStateInfo.text = "";
                HideRemainedTurnInfo();
                break;
        }
    }

    public void SetActive(bool toBeActive)
    {
        ActivateCard(toBeActive);
    }

    public void SetSkillKeyInfo(int nIndex)
    {
        _keyBindingInfo.SetActionName($"Num{nIndex}");
    }

    /// <summary>
    /// Hides the number-key hint and clears its action name. A later state update can show the hint
    /// again, but with a blank name until SetSkillKeyInfo is called.
    /// </summary>
    public void SetSkillKeyInfoEmpty()
    {
        _keyBindingInfo.gameObject.SetActive(false);
        _keyBindingInfo.SetActionName("");
    }

    private void SetActiveKeyInfo(bool isActive)
    {
        // While the dimmed overlay is active, the hint is left for ActivateCard to decide.
        if (_skillDimmed.gameObject.activeSelf)
        {
            return;
        }

        _keyBindingInfo.gameObject.SetActive(isActive);
    }

    private void ShowRemainedTurnInfo()
    {
        // The counter adds area turns and cooldown turns; for example, 1 + 2 shows 3.
        int remainedTurn = _refMoveSkill.RemainedTurnForArea + _refMoveSkill.RemainedTurnForCooldown;
        _remainedTurn.SetTurn(remainedTurn);
    }

    private void HideRemainedTurnInfo()
    {
        _remainedTurn.SetActive(false);
    }

    public void OnHover(bool state)
    {
        if (state)
        {
            if (_refMoveSkill.State == SkillState.LOCKED) return;
            if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
            // No tooltip appears for locked skills or under controller input. It is also
            // suppressed for a COPYCAT skill while the card list's IsOpenSaraSkillOption flag is
            // set.
            if (_refMoveSkill.TargetType == MSkillTargetType.COPYCAT &&
                StageView.Instance.skillCardListForMoveAndBattle.IsOpenSaraSkillOption)
            {
                return;
            }

            string text = "<size=32>" + _refMoveSkill.L10N_Name + "</size>";
            text += _refMoveSkill.L10N_Desc != "" ? "\n" + UITextReplacer.ReplaceToRichText(_refMoveSkill.L10N_Desc, false) : "";
            CommonToolTip.Instance.Show(text, gameObject.transform.position + new Vector3(0, 0.05f, 0));
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    private void ActivateCard(bool toBeActive)
    {
        _skillDimmed.gameObject.SetActive(!toBeActive);
        _wispItem.ActivateWispItem(toBeActive);

        // For LOCKED, ON_USING and ON_COOLDOWN the hint is not touched, leaving whatever
        // UpdateUIState last set.
        bool bSameWithDimmedBool = _refMoveSkill.State != SkillState.LOCKED
            && _refMoveSkill.State != SkillState.ON_USING && _refMoveSkill.State != SkillState.ON_COOLDOWN;
        if (bSameWithDimmedBool)
        {
            _keyBindingInfo.gameObject.SetActive(toBeActive);
        }
    }

    
}
