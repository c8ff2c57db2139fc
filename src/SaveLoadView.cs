/*
 * Shows the save/load slot list. Awake collects a UISaveSlot from each grid child. OnLoad picks
 * save or load mode from the current scene and fills the slots. OnEnter shows the UI and hooks
 * Cancel. SetAndShowSlots counts saved entries from the ES3 save file's keys, then assigns each
 * slot widget a saved number, an empty state or hidden. The tab clicks rerun the same layout in
 * the other mode. FixedUpdate turns the background clock hands to the system time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class SaveLoadView : ViewBase
{
    private static SaveLoadView _instance;

    //배경
    [SerializeField] private UILabel            _label_Title;
    [SerializeField] private UILabel            _label_Desc;
    [SerializeField] private GameObject         _clockHand_big;
    [SerializeField] private GameObject         _clockHand_small;

    //UI
    [SerializeField] private GameObject         _uiSaveLoad;
    [SerializeField] private UIButton           _tab_Load;
    [SerializeField] private UIButton           _tab_Save;
    [SerializeField] private UIGrid             _gridSavePoints;

    private bool                                _isLoading = false;
    private bool                                _isForSave;
    /// <summary>
    /// True only when the view is opened from the MonthlyResult scene.
    /// </summary>
    private bool                                _isForSaveClearData;

    /// <summary>
    /// Number of main-data keys, excluding those whose names contain the stage-only slot number; it
    /// includes the "00" key when present.
    /// </summary>
    private int                                 _savedSlotCount;

    private List<UISaveSlot>                    _allSaveSlots = new();

    public static SaveLoadView                  Instance => _instance;
    public override ViewType                    ViewType => ViewType.SaveLoadView;

    public bool                                 IsForSave => _isForSave;

    public bool                                 IsForSaveClearData => _isForSaveClearData;
    public int                                  SavedSlotCount => _savedSlotCount;

    /// <summary>
    /// Full once the count exceeds the widget count minus one; with 6 widgets, full at 6 or more.
    /// </summary>
    public bool                                 IsFullSavedSlot => _savedSlotCount > _allSaveSlots.Count - 1;

    private void                                Awake()
    {
        GetAllSaveSlotList();

        _uiSaveLoad.SetActive(false);
    }

    public override void                        OnLoad(int paramKeyInt = -1)
    {
        _isForSaveClearData = SceneLoader.CurrentSceneName == "MonthlyResult";

        // The InnLobby scene follows the lobby's save flag, MonthlyResult always opens in save
        // mode, and every other scene opens in load mode.
        if (SceneLoader.CurrentSceneName == "InnLobby")
        {
            if (InnLobbyView.Instance.IsSaveLoadViewSave)
                InitUIs(true);
            else
                InitUIs(false);
        }
        else if (SceneLoader.CurrentSceneName == "MonthlyResult")
            InitUIs(true);
        else
            InitUIs(false);

        // Kept hidden until OnEnter shows it.
        _uiSaveLoad.SetActive(false);
    }

    public override void                        OnEnter()
    {
        _isLoading = false;

        _uiSaveLoad.SetActive(true);

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
    }

    public override void                        OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
    }

    private void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }

        GoToBack();
    }


    public void GoToBack()
    {
        // Set after the first call and reset in OnEnter, so repeated Cancel presses load the
        // previous view only once.
        if (_isLoading)
            return;

        ViewLoader.Instance.LoadPrevView();
        _isLoading = true;
    }

    private void FixedUpdate()
    {
        SetClockOnBg();
    }

    public void InitUIs(bool isForSave)
    {
        _isForSave = isForSave;

        if (isForSave)
            SetPopupUIForSave();
        else
            SetPopupUIForLoad();
    }

    private void GetAllSaveSlotList()
    {
        var slotList = _gridSavePoints.GetChildList();

        // Widget order follows the grid's child list, which decides which widget is slot 0.
        for (byte i = 0; i < slotList.Count; ++i)
        {
            _allSaveSlots.Add(slotList[i].GetComponent<UISaveSlot>());
        }
    }

    private void                 SetPopupUIForLoad()
    {
        _label_Title.text           = Localization.Get("STRSYS_UI_COMMON_LOAD_TITLE", true);
        _label_Desc.text            = Localization.Get("STRSYS_UI_COMMON_LOAD_DESC", true);

        SetAndShowSlots();

        _gridSavePoints.Reposition();
    }

    private void                 SetPopupUIForSave()
    {
        _label_Title.text           = Localization.Get("STRSYS_UI_COMMON_SAVE_TITLE", true);
        _label_Desc.text            = Localization.Get("STRSYS_UI_COMMON_SAVE_DESC", true);

        SetAndShowSlots();

        _gridSavePoints.Reposition();
    }

    /// <summary>
    /// Assigns every widget in both modes. Slot numbers start at 1 regardless of how many widgets
    /// the fixed entries took.
    /// </summary>
    private void                 SetAndShowSlots()
    {
        bool containEmptySaveSlot;
        bool containStageClearDataSlot;

        // Without a save file, both flags and the count are zero, so all slots up to
        // SaveSlotCountMAX show empty.
        if (!ES3.FileExists(DIConstants.SaveFilePath))
        {
            containEmptySaveSlot    = false;
            containStageClearDataSlot = false;
            _savedSlotCount         = 0;
        }
        else
        {
            var allKeys = ES3.GetKeys(DIConstants.SaveFilePath);

            containEmptySaveSlot    = ES3.KeyExists(DIConstants.SaveKeyPrefix_mainData + "00", DIConstants.SaveFilePath);
            containStageClearDataSlot = CommonMethods.HasContinuableStage;
            _savedSlotCount         = Array.FindAll(allKeys, x => x.Contains(DIConstants.SaveKeyPrefix_mainData) && !x.Contains(DIConstants.OnlyStageSaveSlotNumber.ToString()))?.Length ?? 0;
        }

        // Excludes the "00" entry. Keys for 00, 01 and 02 give a count of 3 and a real count of 2.
        var realSavedSlotCount  = _savedSlotCount - (containEmptySaveSlot ? 1 : 0);
        var slotStartIndex      = 1;

        byte hardCodedSlotAmt;

        if (_isForSave)
        {
            // With room left, widget 0 becomes the new save at the next number; 2 saved slots make
            // it slot 3.
            if (realSavedSlotCount < DIConstants.SaveSlotCountMAX)
            {
                _allSaveSlots[0].SetSlot(this, realSavedSlotCount + 1, true);
                hardCodedSlotAmt = 1;
            }
            else
                hardCodedSlotAmt = 0;

            for (int i = hardCodedSlotAmt; i < _allSaveSlots.Count; ++i)
            {
                // Numbers up to the real count show saved data, numbers up to SaveSlotCountMAX
                // show empty, and later widgets are hidden.
                if (slotStartIndex <= realSavedSlotCount)
                {
                    _allSaveSlots[i].SetSlot(this, slotStartIndex, false);
                }
                else if (slotStartIndex <= DIConstants.SaveSlotCountMAX)
                {
                    _allSaveSlots[i].SetSlotEmpty();
                }
                else
                {
                    _allSaveSlots[i].Hide();
                }

                ++slotStartIndex;
            }
        }
        else
        {
            // Load mode lists the stage-only slot, then slot 0, before the numbered saves; the
            // stage slot appears only together with slot 0.
            if (containEmptySaveSlot && containStageClearDataSlot)
            {
                _allSaveSlots[0].SetSlot(this, DIConstants.OnlyStageSaveSlotNumber, false);
                _allSaveSlots[1].SetSlot(this, 0, false);
                hardCodedSlotAmt = 2;
            }
            else if (containEmptySaveSlot)
            {
                _allSaveSlots[0].SetSlot(this, 0, false);
                hardCodedSlotAmt = 1;
            }
            else
                hardCodedSlotAmt = 0;


            for (int i = hardCodedSlotAmt; i < _allSaveSlots.Count; ++i)
            {
                if (slotStartIndex <= realSavedSlotCount)
                {
                    _allSaveSlots[i].SetSlot(this, slotStartIndex, false);
                }
                else if (slotStartIndex <= DIConstants.SaveSlotCountMAX)
                {
                    _allSaveSlots[i].SetSlotEmpty();
                }
                else
                {
                    _allSaveSlots[i].Hide();
                }

                ++slotStartIndex;
            }
        }
    }

    public void                 ClickSaveTabForSetSlots()
    {
        _isForSave = true;

        SetPopupUIForSave();
    }

    public void                 ClickLoadTabForSetSlots()
    {
        _isForSave = false;

        SetPopupUIForLoad();
    }

    private void                SetClockOnBg()
    {
        var curDate = DateTime.Now;

        // The hour angle adds 30 degrees per hour plus the minute share; 3:30 gives 90 + 15 = 105,
        // and the minute angle is 180.
        var zRotationHour = (curDate.Hour % 12) / 12f * 360f + (curDate.Minute / 60f) * 30f;
        var zRotationMin = curDate.Minute / 60f * 360f;

        // Angles are negated so the hands turn clockwise; the big-hand object gets the hour angle.
        _clockHand_big.transform.localRotation = Quaternion.Euler(0f, 0f, -zRotationHour);
        _clockHand_small.transform.localRotation = Quaternion.Euler(0f, 0f, -zRotationMin);
    }
}
