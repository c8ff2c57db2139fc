/*
 * A single, lazily created popup with one tile list per camp. InstantiateTileList hides the popup
 * and initializes both lists. ShowEnterInnPopup shows the chosen camp's list, plays its sounds,
 * stores the close callback and resets the alpha and the closing flag. Visitor calls are routed by
 * camp. Close fades the panel out, then hides everything and runs the callbacks.
 */
using System;
using UnityEngine;

public class EnterInnInfoPopup : FunctionPopupBase
{
	static EnterInnInfoPopup _instance;
	public static EnterInnInfoPopup Instance
	{
		get
		{
			// CreateWindow returns null when the prefab is missing, leaving the field null so the
			// next access tries again.
			if (_instance == null)
			{
				_instance = CreateWindow<EnterInnInfoPopup>("Prefabs/UI/Popups/EnterInnInfoPopup", null);
			}
			return _instance;
		}
	}

	[SerializeField] UIEnterInnInfoByCamp _tileListInMou;
	[SerializeField] UIEnterInnInfoByCamp _tileListInSea;

	[SerializeField]
	UIPanel _popupPanel;

	Action _callbackClose;
	bool _isClosing;

	void Awake() // only used single scene
	{
		_tileListInMou.Hide();
		_tileListInSea.Hide();
	}

	public void InstantiateTileList()
	{
		gameObject.SetActive(false);

		_tileListInMou.Init(CampType.MOUNTAIN);
		_tileListInSea.Init(CampType.SEASIDE);
	}

	public void ShowEnterInnPopup(CampType campType, bool isEnterInn = true, Action callback = null)  // only used in stage view, lobby view
	{
		// A call made while the popup is already open is ignored, so the first caller's callback
		// is kept.
		if (gameObject.activeSelf)
		{
			return;
		}

		if (campType == CampType.MOUNTAIN)
		{
			_tileListInMou.Show(isEnterInn);
		}
		else if (campType == CampType.SEASIDE)
		{
			_tileListInSea.Show(isEnterInn);
		}

		gameObject.SetActive(true);
		SoundManager.Instance.PlaySoundByName("sfx_window_enterInnInfo");
		if (isEnterInn == false)
		{
			SoundManager.Instance.PlaySoundByName("sfx_window_enterInnInfo_snoring");
		}
		_callbackClose = callback;
		// Restores full alpha, since Close leaves the panel faded to zero.
		_popupPanel.alpha = 1f;
		_isClosing = false;
	}

	public void AddEnterInnVisitor(CharacterInStage character, UsingInfoAtRoom roomInfo)  // only used single scene
	{
		if (PhaseManager.Instance.CurrentType != PhaseType.EnterInn) // only riding ship temp portal processing
		{
			Debug.Log("이 경우는 간이포탈을 통해 유닛이 입장한 것임을 가정한다.");
			return;
		}

		// Every camp other than MOUNTAIN is routed to the seaside list.
		if (character.Camp == CampType.MOUNTAIN)
		{
			_tileListInMou.AddEnterInnVisitor(character, roomInfo);
		}
		else
		{
			_tileListInSea.AddEnterInnVisitor(character, roomInfo);
		}
	}

	public void ReflectVisitorStaying(CharacterInStage character, UsingInfoAtRoom roomInfo)  // only used single scene
	{
		if (character.Camp == CampType.MOUNTAIN)
		{
			_tileListInMou.AddStayingVisitor(character, roomInfo);
		}
		else
		{
			_tileListInSea.AddStayingVisitor(character, roomInfo);
		}
	}

	public override void Close(Action callback = null)
	{
		// Further calls during the 0.1 s fade are dropped until the next ShowEnterInnPopup clears
		// the flag.
		if (_isClosing)
		{
			return;
		}

		_isClosing = true;
		TweenAlpha.Begin(_popupPanel.gameObject, 0.1f, 0f, 0f)
			.SetOnFinished(() =>
						   {
							   gameObject.SetActive(false);
							   _tileListInMou.Hide();
							   _tileListInSea.Hide();

							   // The stored callback runs once and is cleared before the caller's
							   // own callback runs.
							   _callbackClose?.Invoke();
							   _callbackClose = null;
							   callback?.Invoke();
						   });
	}
}
