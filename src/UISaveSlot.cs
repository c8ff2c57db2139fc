/*
 * Fills one save or load slot from the slot info stored with ES3 and turns a click on the slot
 * into a save or load confirmation flow. SetSlot must run first: it stores the owning
 * SaveLoadView, builds four label strings and shows the slot; SetSlotEmpty and Hide disable the
 * button instead. ClickBtn asks the parent view whether it is in save mode and opens the save
 * popup, or checks that the slot may be loaded and opens the load popup. The popup titles are
 * built from the week labels, so they depend on what SetSlot wrote. On confirmation the code calls
 * CommonMethods to save or load, switches views through ViewLoader and plays a sound.
 */
using UnityEngine;
 
public class UISaveSlot : MonoBehaviour
{
    [SerializeField] private UILabel _labelSlotIndex;
    [SerializeField] private UILabel _labelWeekNum;
    [SerializeField] private UILabel _labelWeekTitle;
    [SerializeField] private UILabel _labelSlotDesc;
    [SerializeField] private UIButton _btnClick;
    [SerializeField] private UISprite _imgFrame;
    [SerializeField] private UISprite _imgWeekNumBg;
    [SerializeField] private GameObject _objContinuedBadge;
    [SerializeField] private int _slotNumForSaveLoad;

    SaveLoadView _parentSaveLoadView;
    bool _isNewSaveSlot = false;

    public void SetSlot(SaveLoadView parentSaveLoadView, int slotNumForSaveLoad, bool isNewSaveSlot = false)
    {
        if (parentSaveLoadView == null) {
            Hide();
            return;
		}

		_isNewSaveSlot = isNewSaveSlot;

		_slotNumForSaveLoad = slotNumForSaveLoad;

        // The key is the slot-info prefix plus the slot number padded to two digits, so slot 3
        // reads prefix + "03" and slot 12 reads prefix + "12".
        string saveKeySlotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{string.Format("{0:D2}", slotNumForSaveLoad)}";

        // The four entries are the slot index, week text, week title and time text, in the order
        // SetUILabels expects; entries left null become empty labels.
        string[] slotLabelInfos = new string[4];

        // A new-save slot fills only the first two entries. A slot with no stored key keeps all
        // four null, which clears every label. In both cases the frame color is left as it was.
        if (isNewSaveSlot) {
			slotLabelInfos[0] = "+";
            slotLabelInfos[1] = Localization.Get("STRSYS_UI_COMMON_NEWSAVE_BTN", true);
		}
        else if (ES3.KeyExists(saveKeySlotInfo, DIConstants.SaveFilePath)) {
            SaveSlotInfo slotInfo = ES3.Load<SaveSlotInfo>(saveKeySlotInfo, DIConstants.SaveFilePath);

            // Slot 0 is labeled as the autosave, the OnlyStageSaveSlotNumber slot as the continue
            // slot, and any other slot by its two-digit number, each with its own frame color.
            if (_slotNumForSaveLoad == 0) {
                SetFrameColor(1);
                slotLabelInfos[0] = Localization.Get("STRSYS_UI_SAVELOAD_SLOT_AUTOSAVE", true);
            }
            else if (_slotNumForSaveLoad == DIConstants.OnlyStageSaveSlotNumber) {
                SetFrameColor(2);
                slotLabelInfos[0] = Localization.Get("STRSYS_UI_COMMON_CONTINUE_TITLE", true);
            }
		    else {
                SetFrameColor(0);
				slotLabelInfos[0] = string.Format("{0:D2}", _slotNumForSaveLoad);
		    }

            // Only the continue slot shows the badge; both branches build the same week-count text
            // from curWeek.
            if (_slotNumForSaveLoad == DIConstants.OnlyStageSaveSlotNumber) {
                _objContinuedBadge.SetActive(true);
				slotLabelInfos[1] = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT", true), slotInfo.curWeek) ?? "";
			}
            else {
				_objContinuedBadge.SetActive(false);
				slotLabelInfos[1] = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT", true), slotInfo.curWeek);
			}
            
            slotLabelInfos[2] = Localization.Get(slotInfo.curWeekTitleKey, true);
			slotLabelInfos[3] = slotInfo.timeInfo;
			// Interim-clear data gets "(CLEAR)" appended to the week text.
			if (slotInfo.isInterimClear) {
				slotLabelInfos[1] += "(CLEAR)";
			}
        }

        SetSlotCommon(parentSaveLoadView);

        SetUILabels(slotLabelInfos);
    }

    /// <summary>
    /// States 0, 1 and 2 each choose one color for both the frame and the week-number background;
    /// any other value leaves both colors unchanged.
    /// </summary>
    void SetFrameColor(int nState) {
        switch (nState) {
            case 0:
                _imgFrame.color = _imgWeekNumBg.color = UIColor.Brown100;
                break;
            case 1:
				_imgFrame.color = _imgWeekNumBg.color = UIColor.Brown200;
				break;
            case 2:
                _imgFrame.color = _imgWeekNumBg.color = UIColor.Yellow;
                break;
        }
    }

    void SetSlotCommon(SaveLoadView parentSaveLoadView)
    {
        _parentSaveLoadView = parentSaveLoadView;

        this.gameObject.SetActive(true);
        _btnClick.isEnabled = true;
    }

    /// <summary>
    /// Shows the slot with a disabled button and cleared labels; the parent view is not assigned
    /// here, so such a slot can't reach ClickBtn through its button.
    /// </summary>
    public void SetSlotEmpty()
    {
        _isNewSaveSlot = false;

        this.gameObject.SetActive(true);
        _btnClick.isEnabled = false;

        SetUILabels(null);
    }

    public void Hide()
    {
        _isNewSaveSlot = false;
        
        this.gameObject.SetActive(false);
        _btnClick.isEnabled = false;
    }

    void SetUILabels(string[] slotLabelInfos = null)
    {
        string[] labelInfos;
        int infoCountCheck = 4;

        // A null array or one with fewer than four entries is replaced by four nulls, so every
        // label is cleared; longer arrays use only their first four entries.
        if (slotLabelInfos == null || slotLabelInfos.Length < infoCountCheck) {
            labelInfos = new string[infoCountCheck];
        }
		else {
            labelInfos = slotLabelInfos;
		}

        _labelSlotIndex.text = labelInfos[0] ?? "";
        _labelWeekNum.text = labelInfos[1] ?? "";
        _labelWeekTitle.text = labelInfos[2] ?? "";
        _labelSlotDesc.text = labelInfos[3] ?? "";
    }

    void ShowSavePopup()
    {
        string strCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL", true);
        string strOK = Localization.Get("STRSYS_UI_COMMON_SAVE_BTN", true);
        string popupTitle;
        string popupDesc;
        string popupSubDesc;

        // A new slot uses fixed localized texts; an overwrite uses the current labels as the
        // title, for example "week text : week title", plus an extra overwrite warning line.
        popupTitle = _isNewSaveSlot ? Localization.Get("STRSYS_UI_CONFIRM_NEWSAVE_TITLE", true) : _labelWeekNum.text + " : " + _labelWeekTitle.text;
        popupDesc = _isNewSaveSlot ? Localization.Get("STRSYS_UI_CONFIRM_NEWSAVE_DESC", true) : Localization.Get("STRSYS_UI_CONFIRM_OVERWIRTESAVE_DESC", true);
        popupSubDesc = _isNewSaveSlot ? "" : Localization.Get("STRSYS_UI_CONFIRM_OVERWIRTESAVE_DESC_SUB", true);

        if (_isNewSaveSlot) {
            OkCancelPopup.Show(popupTitle, popupDesc, strOK, strCancel, (result) =>
            {
                if (result == PopupResultType.Ok) {
                    // Clear-data mode saves through SaveDataAtEpilogue; any other mode uses
                    // SaveGame with false for the same slot.
                    if (_parentSaveLoadView.IsForSaveClearData) {
                        CommonMethods.SaveDataAtEpilogue(_slotNumForSaveLoad);
                    } 
                    else {
						CommonMethods.SaveGame(_slotNumForSaveLoad, false);
                    }
                    
                    // The captured locals are reused for the follow-up confirmation, whose close
                    // button returns to the parent view.
                    popupTitle = Localization.Get("STRSYS_UI_CONFIRM_NEWSAVE_TITLE", true);
                    popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMESAVED_DESC", true);
                    strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE", true);

                    OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, (doneResult) =>
                    {
                        _parentSaveLoadView.GoToBack();
                    });

                    SoundManager.Instance.PlaySoundByName("sfx_file_save");
                }
            });
		}
        else {
            OkCancelPopup.ShowWithDescsub(popupTitle, popupDesc, popupSubDesc, strOK, strCancel, (result) =>
            {
                if (result == PopupResultType.Ok) {
                    if (_parentSaveLoadView.IsForSaveClearData) {
                        CommonMethods.SaveDataAtEpilogue(_slotNumForSaveLoad);
                    }
                    else {
						CommonMethods.SaveGame(_slotNumForSaveLoad, false);
                    }
                    
                    popupTitle = Localization.Get("STRSYS_UI_CONFIRM_OVERWIRTESAVE_TITLE", true);
                    popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMESAVED_DESC", true);
                    strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE", true);

                    OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, (doneResult) =>
                    {
                        _parentSaveLoadView.GoToBack();
                    });                    

					SoundManager.Instance.PlaySoundByName("sfx_file_save");
				}
            });
        }
    }

    void ShowLoadPopup()
    {
        string strCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL", true);
        string strOK = Localization.Get("STRSYS_UI_COMMON_LOAD_BTN", true);
        string popupTitle;
        string popupDesc;
        string popupSubDesc;

        // From the title view with no continuable stage, the plain load text is used. With a
        // continuable stage, the continue slot gets the continue text and any other slot adds the
        // sub-line from the continue-description key. From any other view, the load sub-line is
        // always added.
        if (ViewLoader.Instance.PrevViewType == ViewType.TitleView)
        {
            if (CommonMethods.HasContinuableStage == false) {
                popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
                popupDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC", true);
                popupSubDesc = null;
            }
            else {
                if (_slotNumForSaveLoad == DIConstants.OnlyStageSaveSlotNumber) {
                    popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
                    popupDesc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC", true);
                    popupSubDesc = null;
                }
                else {
                    popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
                    popupDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC", true);
                    popupSubDesc = Localization.Get("STRSYS_UI_CONFIRM_CONTINUE_DESC_SUB", true);
                }
            }
        }
        else {
            popupTitle = _labelWeekNum.text + " : " + _labelWeekTitle.text;
            popupDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC", true);
            popupSubDesc = Localization.Get("STRSYS_UI_CONFIRM_LOAD_DESC_SUB", true);
        }

        // A sub-line always leads to a lobby load. Without one, a lobby load follows when no stage
        // can be continued; only the continue slot from the title view reaches the stage load at
        // the end.
        if (string.IsNullOrEmpty(popupSubDesc) == false) {
            OkCancelPopup.ShowWithDescsub(popupTitle, popupDesc, popupSubDesc, strOK, strCancel, (result) =>
            {
                if (result == PopupResultType.Ok) {
                    LoadToLobbyOnUISaveSlot();
                }
            });
            return;
        }

        if (CommonMethods.HasContinuableStage == false) {
            OkCancelPopup.Show(popupTitle, popupDesc, strOK, strCancel, (result) =>
            {
                if (result == PopupResultType.Ok) {
                    LoadToLobbyOnUISaveSlot();
                }
            });
            return;
        }

        OkCancelPopup.Show(popupTitle, popupDesc, strOK, strCancel, (result) =>
        {
            if (result == PopupResultType.Ok) {
                LoadToStageOnUISaveSlot();
            }
        });
    }

    void LoadToLobbyOnUISaveSlot()
    {
        // The load is refused while the stage view is in free mode.
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode) {
            Debug.Log("Not Available In Free-Mode");
            return;
        }

        if (CommonMethods.IsInterimClearData(_slotNumForSaveLoad)) {
            CommonMethods.LoadGame(_slotNumForSaveLoad);
            // CurThemeNum is read after LoadGame, so the epilogue view follows the loaded data:
            // theme 1 opens EpiloguePage1 and theme 3 opens the view two values after it.
            ViewLoader.Instance.LoadView((ViewType)((int)ViewType.EpiloguePage1 + RecordDataManager.Instance.CurThemeNum - 1), -1);
        }
        else {
            CommonMethods.LoadGame(_slotNumForSaveLoad);

            // In the Title scene the lobby view is opened; elsewhere the lobby is re-initialized
            // in place and a confirmation popup returns to the parent view when closed.
            if (SceneLoader.CurrentSceneName == "Title") {
                ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
            }
            else {
                InnLobbyView.Instance.InitForLoadGameInLobbyView();



                string popupTitle = Localization.Get("STRSYS_UI_CONFIRM_LOAD_TITLE", true);
                string popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOADED_DESC", true);
                string strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE", true);

                OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK, (doneResult) =>
                {
                    _parentSaveLoadView.GoToBack();
                });
            }
        }

		// Plays for both the epilogue and the lobby path; only the free-mode return skips it.
		SoundManager.Instance.PlaySoundByName("sfx_file_load");
	}

    void LoadToStageOnUISaveSlot()
    {
        // Continuing a stage works only from the Title scene and only if the continue data loads;
        // success opens the stage view with argument 1.
        if (SceneLoader.CurrentSceneName != "Title") {
            Debug.Log("Continue Stage is only available in the title scene.");
            return;
        }

        if (CommonMethods.LoadMainDataForContinueGame() == false) {
            Debug.Log("Continue Stage Failed.");
            return;
        }

        ViewLoader.Instance.LoadView(ViewType.StageView, 1);
		SoundManager.Instance.PlaySoundByName("sfx_file_load");
	}

    /// <summary>
    /// Shows its own load popup and, on OK, follows the same epilogue or lobby rules as
    /// LoadToLobbyOnUISaveSlot. In the non-title case it returns to the parent view before the
    /// loaded message appears rather than when that message closes.
    /// </summary>
    void PopupLoad(string popupTitle, string popupDesc, string popupSubDesc, string strOK, string strCancel)
    {
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && StageView.Instance.IsFreeMode) {
            Debug.Log("Not Available In Free-Mode");
            return;
        }

        OkCancelPopup.ShowWithDescsub(popupTitle, popupDesc, popupSubDesc, strOK, strCancel, (result) =>
        {
            if (result == PopupResultType.Ok)
            {
                if (CommonMethods.IsInterimClearData(_slotNumForSaveLoad))
                {
                    CommonMethods.LoadGame(_slotNumForSaveLoad);
                    ViewLoader.Instance.LoadView((ViewType)((int)ViewType.EpiloguePage1 + RecordDataManager.Instance.CurThemeNum - 1), -1);
                }
                else
                {
                    CommonMethods.LoadGame(_slotNumForSaveLoad);

                    if (SceneLoader.CurrentSceneName == "Title")
                    {
                        ViewLoader.Instance.LoadView(ViewType.InnLobbyView);
                    }
                    else
                    {
                        InnLobbyView.Instance.InitForLoadGameInLobbyView();
                        _parentSaveLoadView.GoToBack();

                        popupTitle = Localization.Get("STRSYS_UI_CONFIRM_LOAD_TITLE", true);
                        popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOADED_DESC", true);
                        strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE", true);

                        OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK);
                    }
                }

				SoundManager.Instance.PlaySoundByName("sfx_file_load");
			}
        });
    }

    void ShowCannotLoadByNewChapter()
    {
        string popupTitle = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOAD_RESTRICT_TITLE", true);
        string popupDesc = Localization.Get("STRSYS_UI_SAVELOAD_GAMELOAD_RESTRICT_DESC", true);
        string strOK = Localization.Get("STRSYS_UI_COMMON_CLOSE", true);

        OkCancelPopup.ShowOnlyConfirmBtn(popupTitle, popupDesc, strOK);
    }

    /// <summary>
    /// Loads the slot info under the same two-digit key SetSlot uses and reports its interim-clear
    /// flag.
    /// </summary>
    bool IsTryingToLoadClearData {
		get {
			string saveKeySlotInfo = $"{DIConstants.SaveKeyPrefix_slotInfo}{string.Format("{0:D2}", _slotNumForSaveLoad)}";

			SaveSlotInfo slotInfo = ES3.Load<SaveSlotInfo>(saveKeySlotInfo, DIConstants.SaveFilePath);

            if (slotInfo.isInterimClear) {
                return true;
			}

            return false;
		}
	}

    /// <summary>
    /// _parentSaveLoadView is assigned only by SetSlot, which also enables the button. In load
    /// mode, a slot that fails CheckCanLoadDataForEA gets a restriction popup instead of the load
    /// popup.
    /// </summary>
    public void ClickBtn() {
        if (_parentSaveLoadView.IsForSave) {
            ShowSavePopup();
		}
        else {
            if (CommonMethods.CheckCanLoadDataForEA(_slotNumForSaveLoad) == false) {
                ShowCannotLoadByNewChapter();
                return;
            }

			ShowLoadPopup();
		}
    }
}
