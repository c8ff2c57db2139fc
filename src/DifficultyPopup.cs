/*
 * Opens the difficulty choice popup and fills in the button labels and a sub description whose
 * text and colour depend on free mode. It preselects a toggle: index 0 from the title view or any
 * view other than the inn lobby, and in the lobby the index of the recorded difficulty. After a
 * short real-time delay it gives controller focus to that toggle. The chosen difficulty is read
 * back from the first toggle that is on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DifficultyPopup : PopupBase
{
	public UILabel _okText_default;
	public UILabel _cancelText;

	public UIToggle[] _difficultyToggles;

	public GameObject _okBtn_default;
	public UIGrid _gridBtns;

	public UILabel subDescText;

	static public DifficultyPopup Show(string ok, string cancel, bool isFreeMode, PopupCloseCallback callback = null)
	{
		// Init runs only when the prefab loaded; otherwise the caller gets null.
		var popup = PopupBase.Show<DifficultyPopup>("Prefabs/UI/Popups/CommonDifficultyPopup", callback);
		if (popup == null)
		{
			Debug.LogError("Failed To Load Popup");
			return null;
		}

		popup.Init(ok, cancel, isFreeMode);
		return popup;
	}

	void Start()
	{

	}

	void Init(string ok, string cancel, bool isFreeMode)
	{
		_cancelText.text = cancel;
		_okText_default.text = ok;
		if (isFreeMode)
		{
			subDescText.text = Localization.Get("STRSYS_UI_DIFFICULTY_DESC_SUB_FMODE", true);
			subDescText.color = UIColor.Red;
		}
		else
		{
			subDescText.text = Localization.Get("STRSYS_UI_DIFFICULTY_DESC_SUB", true);
			subDescText.color = UIColor.Brown200;
		}

		int index = GetToggleIndexForInitDifficultyPopup;
		if (index >= _difficultyToggles.Length)
		{
			Debug.Log("Difficulty Toggle Length Error");
		}
		
		var toggle = _difficultyToggles[index];
		toggle.startsActive = true;
		StartCoroutine(StartColliderEnabled(toggle.gameObject, 0.01f));

	}

	int GetToggleIndexForInitDifficultyPopup
	{
		get
		{
			var viewType = ViewLoader.Instance.CurrentViewType;
			if (viewType == ViewType.TitleView)
			{
				return 0;
			}
			else if (viewType == ViewType.InnLobbyView)
			{
				var curDifficulty = RecordDataManager.Instance.GetCurDifficulty;
				switch (curDifficulty)
				{
					case DifficultyType.EASY:
						return 0;
					case DifficultyType.NORMAL:
						return 1;
					case DifficultyType.HARD:
						return 2;
					default:
						return 0;
				}
			}
			else
			{
				return 0;
			}
		}
	}

	IEnumerator StartColliderEnabled(GameObject obj, float delayTime)
	{
		// The real-time wait lets this step complete even when the time scale is zero.
		yield return new WaitForSecondsRealtime(delayTime);
		UICamera.currentScheme = UICamera.ControlScheme.Controller;
		UICamera.hoveredObject = obj;
		UICamera.selectedObject = obj;
	}

	public override void Ok()
	{
		base.Ok();
	}

	public override void Cancel()
	{
		base.Cancel();
	}

	void OnDestroy()
	{
	}

	public void OnChangeToggle()
	{
		// UIToggle.current is the toggle raising this change, so only the toggle that turned on is
		// logged.
		if (UIToggle.current.value == true)
		{
			Debug.Log(GetSelectedDifficultyType);
		}
	}

	public DifficultyType GetSelectedDifficultyType
	{
		get
		{
			// FindIndex gives -1 when no toggle is on, which falls through to EASY. If several
			// toggles are on, the lowest index wins.
			int selectedIndex = Array.FindIndex(_difficultyToggles, x => x.value);
			switch (selectedIndex)
			{
				case 0:
					return DifficultyType.EASY;
				case 1:
					return DifficultyType.NORMAL;
				case 2:
					return DifficultyType.HARD;
				default: 
					return DifficultyType.EASY;
			}
		}
	}
}
