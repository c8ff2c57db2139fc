/*
 * Shows one camp's fame: its value, the current and next tier icons, a gauge sized to the tier
 * maximum, and markers for the tier's bonuses. The data comes from the stage manager in the stage
 * view and from the lobby elsewhere. ShowFameInfo fills the view and starts PlayAppear, which
 * after short waits aligns the scroll view and reveals Next (bonus case) or Close. It also
 * subscribes the input and phase handlers that close the popup. Until then _isReady is false and
 * Close is ignored. Close removes those handlers, closes the base popup and runs the stored
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;
using UnityEngine.InputSystem;

public class FameInfoPopup : FunctionPopupBase
{
	static FameInfoPopup _instance;
	public static FameInfoPopup Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = CreateWindow<FameInfoPopup>("Prefabs/UI/Popups/FameInfoPopup", null);
			}
			return _instance;
		}
	}

	[SerializeField] UILabel _lableCurrentFame;
	[SerializeField] UILabel _lableTitle;
	[SerializeField] UISprite _imgTitleBg;

	[SerializeField] UISprite _imgFameCurrent;
	[SerializeField] UISprite _imgFameNext;
	[SerializeField] UISprite _imgGaugeBg;
	[SerializeField] UISprite _imgGaugeBar;
	[SerializeField] UISprite _imgGaugeBarOver;

	[SerializeField] UISlider _sliderFame;
	[SerializeField] UIScrollView _scrollview;

	[SerializeField] UIFameBonusInfo[] _fameBonusInfos;

	[SerializeField] GameObject _objFameInfo;

	[SerializeField] UIButton _btnClose;
	[SerializeField] UIButton _btnNext;

	Action _callbackClose;

	public void InitPopup()
	{
		gameObject.SetActive(false);
	}

	public void ShowFameInfo(CampType camp, bool isBonus, Action callbackClose = null)
	{
		_callbackClose = callbackClose;

		// Both buttons stay hidden until PlayAppear reveals one of them.
		_btnNext.gameObject.SetActive(false);
		_btnClose.gameObject.SetActive(false);

		Show();

		SetFameInfo(camp, isBonus);

		StartCoroutine(PlayAppear(isBonus));

		SoundManager.Instance.PlaySoundByName("sfx_window_open");
		if (isBonus)
		{
			SoundManager.Instance.PlaySoundByName("sfx_getFameBonus");
		}
	}

	void SetFameInfo(CampType camp, bool isBonus)
	{
		const int gaugePadding = 16;

		Fame fame = ViewLoader.Instance.CurrentViewType == ViewType.StageView ? (camp == CampType.MOUNTAIN ? InnManagerOnStage.Instance.CampStat_Mou.FameInfos : InnManagerOnStage.Instance.CampStat_Sea.FameInfos
		) : (camp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.FameInfos : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.FameInfos);

		int currentFame = fame.CurFameValue;
		var curTier = fame.CurFameTier;
		var maxFame = DIConstants.MaxFameTable[(int)fame.CurFameTier];

		_lableTitle.text = camp == CampType.MOUNTAIN ? Localization.Get("STRSYS_UI_TERM_FAME_MOU") : Localization.Get("STRSYS_UI_TERM_FAME_SEA");
		_imgTitleBg.spriteName = DICommonResourceNames.GetSpriteHpnCardTitleBgName(camp);

		_lableCurrentFame.text = currentFame.ToString();

		_imgFameCurrent.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(curTier, camp);
		_imgFameCurrent.GetComponent<UIShowToolip>().tooltipDesc = Localization.Get(DICommonResourceNames.GetStringFameGrade(curTier));
		// PLATINUM has no next tier, so the next icon is hidden; otherwise the icon for curTier +
		// 1 is shown.
		if (curTier == FameTier.PLATINUM)
		{
			_imgFameNext.gameObject.SetActive(false);
		}
		else
		{
			_imgFameNext.gameObject.SetActive(true);
			_imgFameNext.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(curTier + 1, camp);
			_imgFameNext.GetComponent<UIShowToolip>().tooltipDesc = Localization.Get(DICommonResourceNames.GetStringFameGrade(curTier + 1));
		}

		float ratio;
		float overValue = 0;
		// Example: maxFame 1000 and fame 1100 give overValue 100 and ratio 1. At 4 pixels per
		// point the background is 4400 wide and the bar (4400 - 32) * 1 = 4368. The over bar is
		// 100 / 1100 * 4368 ≈ 397 wide and sits at x = 4368 + 16 = 4384.
		if (currentFame > maxFame)
		{
			ratio = 1;
			overValue = (float)(currentFame - maxFame);
			_imgGaugeBarOver.gameObject.SetActive(true);
		}
		else
		{
			ratio = (float)currentFame / maxFame;
			_imgGaugeBarOver.gameObject.SetActive(false);
		}

		// Pixels per fame point: 9 when the tier maximum is below 500, 4 when it is below 1200,
		// otherwise 2.5.
		float fullWitdhPerTier = maxFame < 500 ? 9f : maxFame < 1200 ? 4f : 2.5f;
		_imgGaugeBg.width = (int)((maxFame + overValue) * fullWitdhPerTier);
		// The bar fills the background minus 16 pixels of padding on each side. For example, fame
		// 500 of 1000 gives (4000 - 32) * 0.5 = 1984.
		_imgGaugeBar.width = (int)((float)(_imgGaugeBg.width - gaugePadding * 2) * ratio);

		if (currentFame > maxFame)
		{
			var overWidth = overValue / (float)currentFame * (float)_imgGaugeBar.width;
			_imgGaugeBarOver.width = (int)overWidth;
			_imgGaugeBarOver.transform.localPosition = new Vector3(_imgGaugeBar.width + gaugePadding, _imgGaugeBarOver.transform.localPosition.y, 0f);
		}

		_sliderFame.value = ratio;
		_sliderFame.ForceUpdate();

		// fame bonus
		List<FameBonus> bonusList = fame.GetFameBonusesOnTier(fame.CurFameTier);

		// rewardIndex ends as the last listed bonus whose threshold has been reached. When isBonus
		// is set, that marker alone is switched to state 1.
		int rewardIndex = -1;
		for (int i = 0; i < _fameBonusInfos.Length; i++)
		{
			if (i >= bonusList.Count)
			{
				_fameBonusInfos[i].gameObject.SetActive(false);
			}
			else
			{
				_fameBonusInfos[i].gameObject.SetActive(true);
				_fameBonusInfos[i].SetInfo(bonusList[i], camp);
				// State 2 marks a threshold not yet reached; state 0 marks one already reached.
				_fameBonusInfos[i].SetState(bonusList[i].FameCritValue > currentFame ? 2 : 0);
				if (bonusList[i].FameCritValue <= currentFame)
				{
					rewardIndex = i;
				}
				// Each bonus marker is placed at its threshold's share of the inner bar width,
				// measured against the tier maximum plus any overflow the background was widened by.
				_fameBonusInfos[i].transform.localPosition = new Vector3((float)bonusList[i].FameCritValue / ((float)maxFame + overValue) * (_imgGaugeBg.width - gaugePadding * 2), 0, 0);
			}
		}

		if (isBonus && rewardIndex != -1)
		{
			_fameBonusInfos[rewardIndex].SetState(1);
		}
	}

	void AdjustScrollView()
	{
		var bounds = NGUIMath.CalculateRelativeWidgetBounds(_scrollview.panel.cachedTransform, _scrollview.transform);
		// When the content is wider than the panel, the drag amount is the fill ratio scaled by
		// content width over gauge width, minus 200 pixels expressed as a fraction of the content
		// width. Otherwise the view resets.
		if (bounds.size.x > _scrollview.panel.width)
		{
			_scrollview.SetDragAmount(_sliderFame.value * (bounds.size.x / _imgGaugeBg.width) - 200f / bounds.size.x, 0, false);
			_scrollview.UpdateScrollbars(true);
		}
		else
		{
			_scrollview.ResetPosition();
		}
	}

	IEnumerator PlayAppear(bool isBonus)
	{
		_isReady = false;

		// The scroll view's bounds are measured after this wait rather than in the same call that
		// set the widths.
		yield return new WaitForSeconds(0.02f);

		AdjustScrollView();

		yield return new WaitForSeconds(isBonus ? 1.0f : 0.2f);

		if (isBonus)
		{
			_btnNext.gameObject.SetActive(true);
			// In the bonus case Submit closes the popup. Otherwise Cancel does, and in the stage
			// view any phase change does too.
			Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnCancel;
		}
		else
		{
			_btnClose.gameObject.SetActive(true);
			if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
			{
				PhaseManager.Instance.OnPhaseChanged += CloseAtPhaseChanged;
			}
			Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
		}

		_isReady = true;
	}

	void CloseAtPhaseChanged(PhaseType type)
	{
		Close();
	}

	void Update()
	{
		var inputVec = Managers.Instance.GetComponent<PlayerInput>().actions.FindActionMap("UI").FindAction("Navigate").ReadValue<Vector2>();
		// Input below 0.1 is ignored as a dead zone. Above it, the horizontal component scrolls
		// the view by a tenth of its value each frame.
		if (inputVec.magnitude > 0.1f)
		{
			_scrollview.Scroll(inputVec.x * 0.1f);
		}
	}

	public override void Close(Action callback = null)
	{
		if (_isReady == false)
		{
			return;
		}

		// Both input handlers are removed whichever one was added; removing a delegate that was
		// never added has no effect.
		Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnCancel;
		Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
		if (ViewLoader.Instance.CurrentViewType == ViewType.StageView)
		{
			PhaseManager.Instance.OnPhaseChanged -= CloseAtPhaseChanged;
		}

		base.Close(callback);

		// The stored callback runs after the base close, which has already run any callback passed
		// to Close.
		_callbackClose?.Invoke();
	}

	void OnCancel(InputAction.CallbackContext context)
	{
		Close();
	}

	/// <summary>
	/// Starts true so Close works before any PlayAppear has run; PlayAppear clears it for its own
	/// duration.
	/// </summary>
	bool _isReady = true;
}
