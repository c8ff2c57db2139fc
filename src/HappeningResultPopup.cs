using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

/**
 * @brief 이벤트 결과 화면 팝업창 용으로 새로 작성한 스크립트. 근데 튜토리얼 팝업창과 구조가 뗄레야 뗄 수가 없이 하드코딩되어있어서 제대로 분리하려면 시간이 상당히 많이 소비될 듯함.
 */
public class HappeningResultPopup : FunctionPopupBase
{
	/// <summary>
	/// Created from the prefab on first access and reused after that.
	/// </summary>
	public static HappeningResultPopup Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = CreateWindow<HappeningResultPopup>(
					"Prefabs/UI/Popups/HappeningResultPopup");
			}

			return _instance;
		}
	}

	private static HappeningResultPopup _instance;

	[SerializeField] private UIHappeningResultItem _hpnCardResult;

	[SerializeField] private UIQuestCardBase _questCardResult;

	[SerializeField] private UILabel descText;

	[SerializeField] private UILabel closeText;

	[SerializeField] private UISprite campFlagImg;

	// @brief 인스펙터 뷰에서 전부 디폴트 비활성화해주어야 함.
	[SerializeField] private UIHappeningEffectGroup uiEffectGroup;

	[SerializeField] private GameObject closeButton;

	[SerializeField] private GameObject vfxConfetti;

	public Animator _animRefresh;

	// 클로즈 버튼 활성화 여부를 판단하기 위한 배열.
	private bool[] _flagArrayForEnableCloseButton;

	// 현재 선택된 아이템 인덱스.
	private int _currentShowingIndex;

	private List<object> _refItemsList = new List<object>();

	private object[] _refItemsArray;

	private Action _callbackClose;

	private readonly string _resultSoundName = "sfx_window_result";
	private readonly string _resultSoundNameSuccess = "sfx_window_result_success";
	private readonly string _resultSoundNameNegative = "sfx_window_result_negative";

	private void Awake()
	{
		// Starts hidden until Show is called.
		gameObject.transform.gameObject.SetActive(false);
	}

	private void InitInfos(int numOfEvents)
	{
		// With more than one result, the button starts as "next".
		if (numOfEvents > 1)
			SwitchCloseButton(false);
		else
			SwitchCloseButton(true);
	}

	private void InitData(List<object> objectItems)
	{
		// The caller's list is kept by reference, not copied. Close clears it, so the list passed
		// in is emptied when the popup closes.
		_refItemsList = objectItems;
		// One flag per item, sized here. Items appended later through AddDataForPopupWindow grow the
		// array.
		_flagArrayForEnableCloseButton = new bool[objectItems.Count];
	}

	public HappeningResultPopup ShowTurnResultPopup(List<object> references, Action callbackClose = null)
	{
		// An empty list returns null and the popup is never shown, so callers must handle a null
		// result.
		if (references.Count == 0)
		{
			return null;
		}

		// 이 짓을 왜 해야 하냐면, ShowNextInfo() 로 띄울 컨텐츠 이름을 배열 인덱스로 구별하려면 참조하는 개체별로 이름에 다 다른 인덱스를 붙여야 하기 때문이다.
		InitData(references);

		InitInfos(references.Count);
		// 이벤트 연쇄 결과창을 띄우면서 혹시 모르니까 인덱스 바꿔주는 작업부터 하고.
		_callbackClose = callbackClose;
		_currentShowingIndex = 0;
		Show();

		ReflectEventsInfo(_refItemsList[_currentShowingIndex]);

		// 팝업창 하단에 조그맣게 동상루트 깃발 나오는 이미지 오브젝트.
		campFlagImg.gameObject.SetActive(false);

		return this;
	}

	private void ReflectEventsInfo(object targetItem)
	{
		// Exact type comparison, so subclasses of Quest or HappeningItem fall through to the error
		// log and nothing on screen is updated.
		if (targetItem.GetType() == typeof(Quest))
		{
			ReflectQuestInfo((Quest)targetItem);
		}
		else if (targetItem.GetType() == typeof(HappeningItem))
		{
			ReflectHpnItemInfo((HappeningItem)targetItem);
		}
		else
		{
			Debug.Log("Error - Events Type Error");
		}
	}

	/// <summary>
	/// Appends to the list the popup is reading. ShowTurnResultPopup replaces that list, so
	/// anything added before it is dropped.
	/// </summary>
	public void AddDataForPopupWindow<T>(List<T> items)
	{
		if (items == null)
		{
			return;
		}

		for (var i = 0; i < items.Count; i++)
		{
			_refItemsList.Add(items[i]);
		}

		Array.Resize(ref _flagArrayForEnableCloseButton, _refItemsList.Count);
	}

	public void TempDebugLog()
	{
		if (_refItemsList.Count > 0)
		{
			var strDebugLog = "";
			foreach (var item in _refItemsList)
			{
				if (item.GetType() == typeof(HappeningItem))
				{
					var happeningItem = (HappeningItem)item;
					strDebugLog += "/HE_" + happeningItem.UName;
				}
				else if (item.GetType() == typeof(Quest))
				{
					var quest = (Quest)item;
					strDebugLog += "/Q_" + quest.UName;
				}
			}

			Debug.Log("popupTest" + strDebugLog);
		}
	}

	private void ReflectHpnItemInfo(HappeningItem refHpnItem)
	{
		// 카드 이미지 설정.
		_hpnCardResult.ReflectHpnCaseInfo(refHpnItem.ParentHpnCase, refHpnItem);

		// True only on the last item. For 3 items, indices 0 and 1 show "next" and index 2 shows
		// "confirm".
		var isClose = !((_currentShowingIndex != _refItemsList.Count() - 1) ? true : false);
		SwitchCloseButton(isClose);

		// 아이템 하나씩 확인될 때마다 CloseButton Enable 설정 바꿔주기.
		if (!_flagArrayForEnableCloseButton[_currentShowingIndex])
		{
			_flagArrayForEnableCloseButton[_currentShowingIndex] = true;
			// The button is enabled only once every index has been shown at least once. Repeat
			// visits to an index are skipped by the flag check.
			if (Array.FindAll(_flagArrayForEnableCloseButton, x => x == true).Count() ==
			    _flagArrayForEnableCloseButton.Count())
			{
				closeButton.GetComponent<UIButton>().isEnabled = true;
			}
		}

		// 보상 아이콘 설정.
		if ((refHpnItem.HpnEffects == null ? 0 : refHpnItem.HpnEffects.Length) > 0)
		{
			uiEffectGroup.SetHappeningEffect(refHpnItem, true);
			uiEffectGroup.gameObject.SetActive(true);
		}
		else
		{
			uiEffectGroup.HideAllEffectIcons();
			uiEffectGroup.gameObject.SetActive(false);
		}

		// 설명 텍스트 설정.
		descText.text = refHpnItem.L10N_ResultDesc;

		switch (refHpnItem.CampType)
		{
			case CampType.MOUNTAIN:
				campFlagImg.spriteName = "flag-bg-forest-stamp";
				break;
			case CampType.SEASIDE:
				campFlagImg.spriteName = "flag-bg-seaside-stamp";
				break;

			default: campFlagImg.spriteName = "flag-bg-inn-stamp";
				break;
		}

		// A result counts as a failure only when its UName matches the parent case's expiration
		// happening. Any other happening result plays as a success.
		string refTriggerName = "";
		// 만약 돌발 이벤트 만료로 발생한 실패 결과라면,
		if (refHpnItem.ParentHpnCase.HpnAtExpiration != null &&
		    refHpnItem.ParentHpnCase.HpnAtExpiration.UName == refHpnItem.UName)
		{
			SoundManager.Instance.PlaySoundByName(_resultSoundNameNegative);
			refTriggerName = "Fail";
		}
		else
		{
			SoundManager.Instance.PlaySoundByName(_resultSoundName);
			refTriggerName = "Success";
		}

		// spine animation 끊김을 방지하기 위해 SetTrigger 과 Play를 같이 사용
		_animRefresh.SetTrigger(refTriggerName);
		// Play with normalized time 0 restarts the state from the start even when the same trigger
		// fires twice in a row. Layer -1 plays the first state found with that name on any layer.
		_animRefresh.Play(refTriggerName, -1, 0);

		// 돌발 이벤트 카드 이미지 총 리셋 후 다시 활성화. 원래는 이렇게 하드코딩이 되어있지 않고 총 프리팹을 띄웠다가 없앴다가 하지만,
		// GameObject를 생성/파괴하면 가비지가 생성되므로 다시 활성화와 비활성화로만 하도록 변경함.
		_hpnCardResult.gameObject.SetActive(true);

		_questCardResult.gameObject.SetActive(false);
	}

	private void ReflectQuestInfo(Quest refQuest)
	{
		_questCardResult.SetQuestInfo(refQuest);

		var isClose = !((_currentShowingIndex != _refItemsList.Count() - 1) ? true : false);
		SwitchCloseButton(isClose);

		// 아이템 하나씩 확인될 때마다 CloseButton Enable 설정 바꿔주기.
		if (!_flagArrayForEnableCloseButton[_currentShowingIndex])
		{
			_flagArrayForEnableCloseButton[_currentShowingIndex] = true;
			if (Array.FindAll(_flagArrayForEnableCloseButton, x => x == true).Count() ==
			    _flagArrayForEnableCloseButton.Count())
			{
				closeButton.GetComponent<UIButton>().isEnabled = true;
			}
		}

		// 보상 아이콘 설정.
		if (refQuest.RewardsOnResult != null &&
		    Array.FindAll(refQuest.RewardsOnResult,
			    x => x != null) != null)
		{
			uiEffectGroup.SetQuestReward(refQuest);
			uiEffectGroup.gameObject.SetActive(true);
		}
		else
		{
			uiEffectGroup.HideAllEffectIcons();
			uiEffectGroup.gameObject.SetActive(false);
		}


		// 설명 텍스트 설정.
		descText.text = refQuest.StrResultDesc;

		switch (refQuest.Camp)
		{
			case CampType.MOUNTAIN:
				campFlagImg.spriteName = "flag-bg-forest-stamp";
				break;
			case CampType.SEASIDE:
				campFlagImg.spriteName = "flag-bg-seaside-stamp";
				break;

			default: campFlagImg.spriteName = "flag-bg-inn-stamp";
				break;
		}

		string refTriggerName = "";
		if (refQuest.IsSuccess)
		{
			// Confetti appears only for a successful quest. Close turns it off before the next
			// item is shown.
			vfxConfetti.SetActive(true);
			
			SoundManager.Instance.PlaySoundByName(_resultSoundNameSuccess);
			refTriggerName = "Success";
		}
		else
		{
			SoundManager.Instance.PlaySoundByName(_resultSoundNameNegative);
			refTriggerName = "Fail";
		}

		// spine animation 끊김을 방지하기 위해 SetTrigger 과 Play를 같이 사용
		_animRefresh.SetTrigger(refTriggerName);
		// Unlike happening results, this restarts the state on layer 0 only.
		_animRefresh.Play(refTriggerName, 0, 0);

		_hpnCardResult.gameObject.SetActive(false);

		// 의뢰 카드 이미지 총 리셋 후 다시 활성화. 원래는 이렇게 하드코딩이 되어있지 않고 총 프리팹을 띄웠다가 없앴다가 하지만,
		// GameObject를 생성/파괴하는 건 코드적으로는 비용이 상당히 비싼 절차이기 때문에 차라리 비활성/활성으로 한 편이 나은 듯함.
		_questCardResult.gameObject.SetActive(true);
	}

	// (추가) 현재 팝업창에 쌓여있는 index를 1 올리고 다음 카드의 정보를 갱신하는 함수.
	public void ShowNextInfo()
	{
		// Already at the last item, so there is nothing to advance to.
		if (_currentShowingIndex == _refItemsList.Count() - 1)
		{
			return;
		}

		_currentShowingIndex++;
		ReflectEventsInfo(_refItemsList[_currentShowingIndex]);
	}

	/**
	 * @brief Close Button 연계해서 결과창 끄고 키기 & 연쇄된 돌발/의뢰창 띄우기.
	 */
	public override void Close(Action callback = null)
	{
		// 컨페티 끔.
		if (vfxConfetti.gameObject.activeSelf)
		{
			vfxConfetti.gameObject.SetActive(false);
		}
		
		// While items remain, the close button advances to the next result instead of closing.
		if (_currentShowingIndex != _refItemsList.Count() - 1)
		{
			ShowNextInfo();
		}
		else
		{
			_refItemsList.Clear();

			gameObject.transform.gameObject.SetActive(false);

			// The callback runs at most once per ShowTurnResultPopup, because it is cleared after
			// being invoked.
			if (_callbackClose != null)
			{
				_callbackClose?.Invoke();
				_callbackClose = null;
			}

			base.Close(callback);
		}
	}

	// '연속된 결과창이냐' 에 따라 닫기 버튼 UI 텍스트를 바뀌게끔 함.
	private void SwitchCloseButton(bool isClose)
	{
		if (isClose)
		{
			closeText.text = Localization.Get("STRSYS_UI_COMMON_CONFIRM");
		}
		else
		{
			closeText.text = Localization.Get("STRSYS_UI_COMMON_NEXT");
		}
	}
}
