/*
 * Runs the title screen. Awake hides both UI sets, loads table data, fills in the build labels and
 * SNS buttons, then starts a delayed Spine opening animation that reveals the title UI when it
 * finishes. An AnyKey release, subscribed in OnEnter, opens the menu; opening it swaps that
 * handler for a Cancel handler that asks to quit. titleMenuMode gates most menu actions. The new
 * game, continue, save/load and credit buttons hand off to other views through ViewLoader, and
 * _isLoading, set by the save/load and credit buttons, blocks further gated actions.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.U2D;

public class TitleView : ViewBase
{
	public SkeletonAnimation titleAnimation;

	public GameObject titleUISet;

	public GameObject titleMenuSet;

	public UIInput _inputfield;

	/// <summary>
	/// 0 until the menu is first shown, 1 while the menu is open and usable, 2 while a settings or
	/// free-mode popup has hidden it. Nothing in this class sets it back to 0.
	/// </summary>
	private int titleMenuMode;

	[SerializeField]
	private UILabel _demoLabel;

	[SerializeField]
	private UILabel _versionInfo;

	[SerializeField]
	private SpriteAtlas _atlasTitle;

	[SerializeField]
	private SpriteMask _biMask;

	[SerializeField]
	private GameObject _subTitleObj;

	[SerializeField]
	private UILabel _newGame;

	[SerializeField]
	private UILabel _loadGame;

	[SerializeField]
	private UILabel _continueGame;

	[SerializeField]
	private UIGrid _menuGrid;

	[SerializeField]
	private FM_PreparingPopup _fmPreparingPopup;

	[SerializeField]
	private GameObject[] _snsButtons;

	[SerializeField]
	private UIGrid _snsGrid;

	[SerializeField]
	private UILanguageControl _langueCon;

	private InputActionAsset actions;

	private bool _isLoading;

	/// <summary>
	/// True from the start of the delayed opening until its completion callback runs; ShowTitleMenu
	/// and OnCancel do nothing in the meantime.
	/// </summary>
	private bool _isAnimating;

	/// <summary>
	/// Week a new game starts from. GetTitleNumber overwrites it from the input field, and
	/// StartNewGame resets it to 1 when the table has no data for that week.
	/// </summary>
	public int startingWeekNoForTest = 1;

	[SerializeField]
	private UIButton _tempBtnForTest;

	public override ViewType ViewType => ViewType.TitleView;

	private void Awake()
	{
		actions = Managers.Instance.InputActions;
		titleUISet.SetActive(value: false);
		titleMenuSet.SetActive(value: false);
		_inputfield.gameObject.SetActive(value: false);
		// Loaded before the menu can open; StartNewGame later looks up week data through the same
		// manager.
		TableDataManager.Instance.LoadTableDatas();
		_biMask.sprite = _atlasTitle.GetSprite(Localization.Get("SPRITE_UI_TITLE_DUNGEONINN_MASK"));
		// The opening waits 0.4 s with the skeleton frozen before it plays.
		StartCoroutine(PlayTitleAnimation(0.4f));
		_demoLabel.text = DIConstants.GetDemoLabelForTitle;
		_demoLabel.transform.parent.gameObject.SetActive(DIConstants.ShowBuildInfoObj);
		_versionInfo.text = DIConstants.GetVersionInfo;
		_subTitleObj.SetActive(DIConstants.CurBuildType == GameBuildType.PROLOGUE);
		SetSnsButtons();
		SettingsPopup.Instance.Init();
	}

	private void SetSnsButtons()
	{
		// Chinese system languages show button 0 and every button from index 3 up, while other
		// languages show buttons 0 to 2 and hide the rest. With seven buttons, Chinese shows 0, 3,
		// 4, 5 and 6, and other languages show 0, 1 and 2.
		switch (Application.systemLanguage)
		{
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			for (int j = 0; j < _snsButtons.Length; j++)
			{
				if (j == 0 || j >= 3)
				{
					_snsButtons[j].SetActive(value: true);
				}
				else
				{
					_snsButtons[j].SetActive(value: false);
				}
			}
			break;
		default:
			{
				for (int k = 0; k < _snsButtons.Length; k++)
				{
					if (k < 3)
					{
						_snsButtons[k].SetActive(value: true);
					}
					else
					{
						_snsButtons[k].SetActive(value: false);
					}
				}
				break;
			}
		}
		// Buttons 0 and 6 are then overridden regardless of language. Exhibition builds show both;
		// other builds tie each to one platform. Because index 6 is written directly, the array
		// needs at least seven entries.
		if (DIConstants.CurBuildType == GameBuildType.EXHIBITION)
		{
			_snsButtons[0].SetActive(value: true);
			_snsButtons[6].SetActive(value: true);
		}
		else
		{
			_snsButtons[0].SetActive(DIConstants.CurPlatform == PlatformType.STEAM);
			_snsButtons[6].SetActive(DIConstants.CurPlatform == PlatformType.STOVE);
		}
		// Reposition after toggling so the grid lays out the new set of active buttons.
		_snsGrid.Reposition();
	}

	public override void OnLoad(int paramKeyInt = -1)
	{
	}

	/// <summary>
	/// Reset so the gated buttons work again when the view is re-entered. The handler is attached
	/// to the canceled phase, so it fires when the key is released, not when it is pressed.
	/// </summary>
	public override void OnEnter()
	{
		_isLoading = false;
		actions.FindActionMap("UI").FindAction("AnyKey").canceled += OnAnyKey;
	}

	public override void OnQuit()
	{
		actions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
	}

	private IEnumerator PlayTitleAnimation(float delayTime)
	{
		// Time scale 0 holds the skeleton still during the delay; StartTitleAnimation sets it back
		// to 1.
		titleAnimation.timeScale = 0f;
		_isAnimating = true;
		yield return new WaitForSeconds(delayTime);
		StartTitleAnimation(delegate
		{
			titleUISet.SetActive(value: true);
			_isAnimating = false;
		});
	}

	/// <summary>
	/// Plays "opening" once on track 0. On its Complete event it switches that track to a looping
	/// "idle" and runs callback, if given. The clouds loop on track 1 independently from the start.
	/// </summary>
	public void StartTitleAnimation(Action callback = null)
	{
		titleAnimation.timeScale = 1f;
		titleAnimation.state.SetAnimation(0, "opening", loop: false).Complete += delegate
		{
			titleAnimation.timeScale = 1f;
			titleAnimation.state.SetAnimation(0, "idle", loop: true);
			if (callback != null)
			{
				callback();
			}
		};
		titleAnimation.state.SetAnimation(1, "clouds_idle", loop: true);
	}

	public void ShowTitleMenu()
	{
		// Takes effect only once. After it sets mode 1 it unsubscribes the AnyKey handler, so
		// later key releases are ignored, and the Cancel handler takes over.
		if (!_isAnimating && titleMenuMode == 0)
		{
			titleMenuSet.SetActive(value: true);
			SetMenuBtnsForPlaying();
			titleMenuMode = 1;
			actions.FindActionMap("UI").FindAction("AnyKey").canceled -= OnAnyKey;
			actions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
		}
	}

	/// <summary>
	/// Deactivating and reactivating the menu set re-runs its children's enable handlers. The mask
	/// sprite is looked up again through Localization so it follows the current language.
	/// </summary>
	public void RefreshTitleMenu()
	{
		titleMenuSet.SetActive(value: false);
		titleMenuSet.SetActive(value: true);
		_biMask.sprite = _atlasTitle.GetSprite(Localization.Get("SPRITE_UI_TITLE_DUNGEONINN_MASK"));
	}

	private void SetMenuBtnsForPlaying()
	{
		// The first available choice gets the larger font and the initial hover. A state ready for
		// a new game shows only New Game. Without a continuable stage, Load is focused above New
		// Game. Otherwise all three show, with Continue focused.
		int focusedFontSize = 54;
		int normalFontSize = 40;
		if (CommonMethods.IsReadyToPlayNewGame)
		{
			_continueGame.gameObject.SetActive(value: false);
			_loadGame.gameObject.SetActive(value: false);
			_newGame.gameObject.SetActive(value: true);
			_newGame.fontSize = focusedFontSize;
			UICamera.hoveredObject = _newGame.gameObject;
			_newGame.GetComponent<UIButtonTitleMenu>().SetActiveHoverDirectly();
		}
		else if (!CommonMethods.HasContinuableStage)
		{
			_continueGame.gameObject.SetActive(value: false);
			_loadGame.gameObject.SetActive(value: true);
			_loadGame.fontSize = focusedFontSize;
			_newGame.gameObject.SetActive(value: true);
			_newGame.fontSize = normalFontSize;
			UICamera.hoveredObject = _loadGame.gameObject;
			_loadGame.GetComponent<UIButtonTitleMenu>().SetActiveHoverDirectly();
		}
		else
		{
			_continueGame.gameObject.SetActive(value: true);
			_continueGame.fontSize = focusedFontSize;
			_loadGame.gameObject.SetActive(value: true);
			_loadGame.fontSize = normalFontSize;
			_newGame.gameObject.SetActive(value: true);
			_newGame.fontSize = normalFontSize;
			UICamera.hoveredObject = _continueGame.gameObject;
			_continueGame.GetComponent<UIButtonTitleMenu>().SetActiveHoverDirectly();
		}
		// Delayed 0.02 s so the grid repositions after the active states set above have been
		// applied.
		Invoke("RepositionMenu", 0.02f);
	}

	private void RepositionMenu()
	{
		_menuGrid.Reposition();
	}

	public void StartNewGame()
	{
		// Ignored while loading, outside mode 1, or while the menu widget's alpha is below 0.75,
		// so clicks on a partly visible menu do nothing.
		if (!_isLoading && titleMenuMode == 1 && !(titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f))
		{
			string title = Localization.Get("STRSYS_UI_TITLE_TITLE");
			string desc = Localization.Get("STRSYS_UI_TITLE_DESC");
			string descSub = Localization.Get("STRSYS_UI_TITLE_DESC_SUB");
			string popupOK = Localization.Get("STRSYS_UI_TITLE_START");
			string popupCancle = Localization.Get("STRSYS_UI_TITLE_CANCEL");
			// Two confirmations in a row, the new-game popup and then the difficulty popup; only
			// Ok on both starts a game.
			OkCancelPopup.ShowWithDescsub(title, desc, descSub, popupOK, popupCancle, delegate(PopupResultType resultOnNewGamePopup)
			{
				if (resultOnNewGamePopup == PopupResultType.Ok)
				{
					DifficultyPopup.Show(popupOK, popupCancle, isFreeMode: false, delegate(PopupResultType resultOnDifficultyPopup)
					{
						// Read before the result is checked; if no DifficultyPopup is found, the
						// difficulty falls back to EASY.
						DifficultyType difficultyType = UnityEngine.Object.FindObjectOfType<DifficultyPopup>()?.GetSelectedDifficultyType ?? DifficultyType.EASY;
						if (resultOnDifficultyPopup == PopupResultType.Ok)
						{
							// An unknown week falls back to 1: a typed 99 with no table row starts
							// at week 1 and opens the first prologue.
							if (TableDataManager.Instance.FindWeekInitData(startingWeekNoForTest) == null)
							{
								startingWeekNoForTest = 1;
							}
							RecordDataManager.Instance.InitNewGame(startingWeekNoForTest, difficultyType);
							// Music stops and a view loads only when
							// SetContinuableStageFlag(false) returns true.
							if (CommonMethods.SetContinuableStageFlag(false))
							{
								SoundManager.Instance.StopBGM();
								// Weeks 1, 5, 9, 13, 17 and 21 open the matching theme prologue,
								// one every fourth week from 1. Any other valid week goes straight
								// to the inn lobby, so week 9 opens the Theme03 prologue and week
								// 10 the lobby.
								switch (startingWeekNoForTest)
								{
								case 1:
									ViewLoader.Instance.LoadView(ViewType.Theme01PrologueView);
									break;
								case 5:
									ViewLoader.Instance.LoadView(ViewType.Theme02PrologueView);
									break;
								case 9:
									ViewLoader.Instance.LoadView(ViewType.Theme03PrologueView);
									break;
								case 13:
									ViewLoader.Instance.LoadView(ViewType.Theme04PrologueView);
									break;
								case 17:
									ViewLoader.Instance.LoadView(ViewType.Theme05PrologueView);
									break;
								case 21:
									ViewLoader.Instance.LoadView(ViewType.Theme06PrologueView);
									break;
								default:
									ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
									break;
								}
							}
						}
					});
				}
			});
		}
	}

	public void PopupContinue()
	{
		if (_isLoading || titleMenuMode != 1 || titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f)
		{
			return;
		}
		// The key is the slot-info prefix plus the stage slot number padded to two digits, so slot
		// 3 gives the suffix 03. Without that key in the save file, no popup is shown.
		string slotInfoKey = $"{DIConstants.SaveKeyPrefix_slotInfo}{DIConstants.OnlyStageSaveSlotNumber:D2}";
		if (!ES3.KeyExists(slotInfoKey, DIConstants.SaveFilePath))
		{
			return;
		}
		SaveSlotInfo saveSlotInfo = ES3.Load<SaveSlotInfo>(slotInfoKey, DIConstants.SaveFilePath);
		// The popup title reads as the formatted week text, a colon, then the localized week title
		// stored in the slot.
		string weekText = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), saveSlotInfo.curWeek);
		if (weekText == null)
		{
			weekText = "";
		}
		string popupCancle = Localization.Get("STRSYS_UI_COMMON_CANCEL");
		string popupOk = Localization.Get("STRSYS_UI_COMMON_LOAD_BTN");
		string title = weekText + " : " + Localization.Get(saveSlotInfo.curWeekTitleKey);
		string desc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC");
		OkCancelPopup.Show(title, desc, popupOk, popupCancle, delegate(PopupResultType result)
		{
			if (result == PopupResultType.Ok)
			{
				// On a failed load only a log line is written and the title screen stays. On
				// success the stage view opens with parameter 1 and a load sound plays.
				if (!CommonMethods.LoadMainDataForContinueGame())
				{
					Debug.Log("Continue Stage Failed.");
				}
				else
				{
					ViewLoader.Instance.LoadView(ViewType.StageView, 1);
					SoundManager.Instance.PlaySoundByName("sfx_file_load");
				}
			}
		});
	}

	public void PopupSaveLoad()
	{
		if (!_isLoading && titleMenuMode == 1 && !(titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f))
		{
			ViewLoader.Instance.LoadView(ViewType.SaveLoadView);
			// Set after the request so every gated button ignores further clicks while the next
			// view takes over.
			_isLoading = true;
		}
	}

	public void ChangeLanguage()
	{
		_langueCon.ClickBtnRight();
	}

	public void PopupCredit()
	{
		if (!_isLoading && titleMenuMode == 1)
		{
			ViewLoader.Instance.LoadView(ViewType.CreditView);
			_isLoading = true;
		}
	}

	public void PopupSettings()
	{
		if (!_isLoading && titleMenuMode == 1)
		{
			// The menu hides and the mode becomes 2 while settings are open; the close callback
			// restores the menu and mode 1.
			SettingsPopup.Instance.Show(delegate
			{
				titleMenuSet.SetActive(value: true);
				titleMenuMode = 1;
			});
			titleMenuSet.SetActive(value: false);
			titleMenuMode = 2;
		}
	}

	public void ClickQuitGame()
	{
		if (!_isLoading && titleMenuMode == 1)
		{
			CommonMethods.QuitGame();
		}
	}

	public void ClickGoDiscord()
	{
		Application.OpenURL("https://community.example/discord");
	}

	public void ClickGoTwitter()
	{
		Application.OpenURL("https://social.example/twitter");
	}

	public void ClickGoSteam()
	{
		Application.OpenURL("https://store.example/steam");
	}

	public void ClickGoStove()
	{
		Application.OpenURL("https://store.example/stove");
	}

	public void ClickGoXiaohongshu()
	{
		Application.OpenURL("https://social.example/xiaohongshu");
	}

	public void ClickGoQQ()
	{
		Application.OpenURL("https://community.example/qq");
	}

	public void ClickGoBillibilli()
	{
		Application.OpenURL("https://video.example/bilibili");
	}

	public void GetTitleNumber()
	{
		// int.Parse throws on empty or non-numeric input, which leaves startingWeekNoForTest
		// unchanged.
		startingWeekNoForTest = int.Parse(_inputfield.value);
	}

	private void OnCancel(InputAction.CallbackContext context)
	{
		// Cancel asks to quit only when no popup of either kind is open, the opening has finished
		// and the menu is usable; ClickQuitGame then repeats the _isLoading check.
		if (PopupBase.Popups.Count == 0 && FunctionPopupBase.Popups.Count == 0 && !_isAnimating && titleMenuMode == 1)
		{
			ClickQuitGame();
		}
	}

	private void OnAnyKey(InputAction.CallbackContext context)
	{
		ShowTitleMenu();
	}

	public void StartFreeMode()
	{
		if (!_isLoading && titleMenuMode == 1 && !(titleMenuSet.GetComponent<UIWidget>().alpha < 0.75f))
		{
			// Uses the same hide-and-restore pattern as PopupSettings, with the free-mode
			// preparing popup.
			_fmPreparingPopup.Show(delegate
			{
				titleMenuSet.SetActive(value: true);
				titleMenuMode = 1;
			});
			titleMenuSet.SetActive(value: false);
			titleMenuMode = 2;
		}
	}
}
