/*
 * Displays one battle skill as a clickable card and keeps its look in step with the skill's state.
 * Init stores the skill and seeds the worker item, then runs InitCardInfo, which sets names and
 * sprites, draws the current state and dims the card. Later state changes are pushed in through
 * UpdateCardUI, which recomputes the state control, labels and worker item from BattleSkill.State.
 * The dimmed overlay, toggled by SetActive, gates the key-binding hint: while the overlay is
 * shown, state updates cannot turn the hint on.
 */
using UnityEngine;

public class UIBattleSkillCard : MonoBehaviour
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

	private BattleSkill _refBattleSkill;
	private UIKeyNavigationIfNotDialogue _keyNavigation;

	public BattleSkill RefSkill { get { return _refBattleSkill; } }

	public void Init(BattleSkill battleSkill)
	{
		_refBattleSkill = battleSkill;
		_wispItem.InitWorkerItem(battleSkill);

		_uiStateCtrl.SetState("Normal");
		_onSelectedEffect.SetActive(false);

		InitCardInfo();

		// Fetched last, so Init must run before SetKeyNavigation is called; until then
		// SetButtonActive leaves navigation untouched.
		_keyNavigation = GetComponent<UIKeyNavigationIfNotDialogue>();
	}

	private void InitCardInfo()
	{
		gameObject.name = "UISkillCard_" + _refBattleSkill.UName;
		_txtStateInfo.text = "";

		if (_skillImg != null)
		{
			// The icon sprite name is the skill's CardImgIcon plus "_normal"; the null check skips
			// this when no icon sprite is assigned.
			_skillImg.spriteName = _refBattleSkill.CardImgIcon + "_normal";
		}

		_btnBg.spriteName = "battleskill_bg_normal";

		// Staff-cost skills get a yellow background tint. The later background swaps in
		// UpdateUIState change only the sprite name, so the tint stays.
		if (CommonMethods.IsStaffWorker(_refBattleSkill.CostType))
		{
			_btnBg.color = Color.yellow;
		}

		HideRemainedTurnInfo();

		// The current state is drawn before ActivateCard(false) dims the card, so a new card
		// starts inactive until SetActive(true).
		UpdateCardUI();

		gameObject.SetActive(true);

		ActivateCard(false);
	}

	public void ClickSkillCard()
	{
		// Clicks are ignored outside the battle phase, while a skill setup is in progress, and
		// before Init has supplied a skill.
		if (PhaseManager.Instance.CurrentPhase.Type != PhaseType.Battle)
			return;

		if (BattleManager.Instance.IsInSkillSetupProgress)
			return;

		if (_refBattleSkill == null)
			return;

		SkillManager.Instance.TryToExcuteBattleSkill(_refBattleSkill);
	}

	public void TempBeDisabled()
    {
		GetComponent<UIButton>().isEnabled = false;
	}

	public void UpdateCardUI()
	{
		UpdateUIState();
		UpdateLabels();

		_wispItem.ReflectSkillStateToWispInfo(_refBattleSkill.State);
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

	private void UpdateUIState()
	{
		_onSelectedEffect.SetActive(_refBattleSkill.State == SkillState.SELECTED ? true : false);
		_btnBg.spriteName = _refBattleSkill.State == SkillState.ON_USING ? "battleskill_bg_disabled" : "battleskill_bg_normal";

		string uiState;
		// NORMAL and SELECTED share the "Normal" visual, with selection shown by the separate
		// effect object set above. ON_USING fades the icon to 0.2 alpha. The key hint is offered
		// only for NORMAL, SELECTED and RESERVED.
		switch (_refBattleSkill.State)
        {
			case SkillState.NORMAL:
			case SkillState.SELECTED:
				_skillImg.alpha = 1;
				uiState = "Normal";
				SetActiveKeyInfo(true);
				break;
            case SkillState.RESERVED:
				uiState = "Reserved";
				SoundManager.Instance.PlaySoundByName("sfx_skillEffect_install");	// 스킬 장착하면 효과 사운드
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
				uiState = "Locked";
				SetActiveKeyInfo(false);
				break;
			default:
				uiState = "Disabled";
				SetActiveKeyInfo(false);
				break;
		}

		_uiStateCtrl.SetState(uiState);
	}

	private void UpdateLabels()
    {
        // The last-use warnings appear only when exactly one use remains. ON_USING and ON_COOLDOWN
        // show a turn counter unless IsBeExhausted or IsBeExhaustedOnFM, respectively, is set.
        switch (_refBattleSkill.State)
        {
            case SkillState.SELECTED:
				_txtStateInfo.text = _refBattleSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_SELECTED") : "";
				HideRemainedTurnInfo();
				break;
            case SkillState.RESERVED:
				_txtStateInfo.text = _refBattleSkill.RemainedNumOfUse == 1 ? Localization.Get("STRSYS_UI_SKILLCARD_LAST_RESERVED") : "";
				HideRemainedTurnInfo();
				break;
            case SkillState.ON_USING:
                if (_refBattleSkill.IsBeExhausted)
                {
					_txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED");
					HideRemainedTurnInfo();
					break;
                }
                else
                {
                    _txtStateInfo.text = Localization.Get("STRSYS_UI_SKILLCARD_ONUSING_BATTLE");
					ShowRemainedTurnInfo();
					break;
                }
            case SkillState.ON_COOLDOWN:
                if (_refBattleSkill.IsBeExhaustedOnFM)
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

	private void SetActiveKeyInfo(bool isActive)
	{
		// While the dimmed overlay is active, the hint is left as it is, so ActivateCard alone
		// decides it for dimmed cards.
		if (_skillDimmed.gameObject.activeSelf)
        {
			return;
        }

		_keyBindingInfo.gameObject.SetActive(isActive);

	}

	private void ShowRemainedTurnInfo()
	{
		// The counter adds cost turns and cooldown turns; for example, 2 + 3 shows 5.
		int remainedTurn = _refBattleSkill.RemainedTurnForCost + _refBattleSkill.RemainedTurnForCooldown;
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
			if (_refBattleSkill.State == SkillState.LOCKED) return;
			// No tooltip appears for locked skills or under controller input. The tooltip is
			// placed 0.05 world units above the card.
			if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;

			string text = "<size=32>" + _refBattleSkill.L10N_Name + "</size>";
			text += _refBattleSkill.L10N_Desc != "" ? "\n" + UITextReplacer.ReplaceToRichText(_refBattleSkill.L10N_Desc, false) : "";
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

		// For LOCKED, ON_COOLDOWN and ON_USING the hint is left unchanged, keeping whatever
		// UpdateUIState last set.
		bool bSameWithDimmedBool = _refBattleSkill.State != SkillState.LOCKED 
			&& _refBattleSkill.State != SkillState.ON_COOLDOWN && _refBattleSkill.State != SkillState.ON_USING;
		if (bSameWithDimmedBool)
		{
			_keyBindingInfo.gameObject.SetActive(toBeActive);
		}
	}
}
