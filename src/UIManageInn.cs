/*
 * Zoomed inn-management view over the seaside board (index 0) and the mountain board (index 1).
 * Init must run first. It sets up both boards and the per-camp baseline weekly totals, and on its
 * first call hides the view, zeroes the labels and wires the camp tabs. ZoomIn shows the view and
 * selects a camp. SelectTileAndShowDetail then moves the view with SetCampeInfo and shows the
 * predicted weekly totals for the chosen tile next to their difference from the baselines. Trades
 * reset the baselines, ZoomOut reverses everything unless a tutorial step blocks it, and Update
 * maps two input actions onto the long-press expand and refund buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class UIManageInn : MonoBehaviour
{
    [SerializeField] private List<InnLobbyTileGroup> _innBoards = new List<InnLobbyTileGroup>();

    [SerializeField] private UILabel _campName;
    [SerializeField] private UIInnBoardFameTier _campFame;
    [SerializeField] private UISprite _campImg;
    [SerializeField] private UIManageInnCampTab[] _campTab;
    [SerializeField] private BoardTileDetail _boardTileDetail;

    [SerializeField] private TweenScale _twScale;
    [SerializeField] private TweenPosition _twPos;
    /// <summary>
    /// Target x positions for the position tween, indexed by camp number (0 seaside, 1 mountain).
    /// The y position used with them is fixed at 480.
    /// </summary>
    [SerializeField] private float[] _zoomInXPos;
    /// <summary>
    /// Captured on the first Init, before any tween has moved the transform. SetCampeInfo(-1)
    /// tweens back to it.
    /// </summary>
    private Vector3 _zoomOriginalPos;

    [SerializeField] UILabel _capacityNumber;
    [SerializeField] UILabel _varCapacityNumber;

    [SerializeField] UILabel _totalGoldCharge;
    [SerializeField] UILabel _varGoldCharge;

    [SerializeField] private UILabel _totalDoubtBonus;
    [SerializeField] private UILabel _varDoubtBonus;

    [SerializeField] UILabel _totalFameBonus;
    [SerializeField] UILabel _varFameBonus;

    [SerializeField] private UILabel _totalOperExp;
    [SerializeField] private UILabel _totalServExp;
    [SerializeField] private UILabel _totalFoodExp;

    [SerializeField] private UILabel _varOperExp;
    [SerializeField] private UILabel _varServExp;
    [SerializeField] private UILabel _varFoodExp;

    [SerializeField] UITable _tableTokens;
    [SerializeField] private List<UILabel> _labelTokenNum;
    [SerializeField] private UIStatusExpInfo _expInfo;

    [SerializeField] private UILongPressButton _expandLongPressBtn;
    [SerializeField] private UILongPressButton _refundLongPressBtn;

    [SerializeField] private GameObject _manageInnUI;

    private int _tileSetCostMAX = 0;

    /// <summary>
    /// Baseline weekly totals per camp index (0 seaside, 1 mountain). RefreshPredictedWeeklyInfo
    /// shows each predicted total minus the matching baseline.
    /// </summary>
    int[] _fixedCapacity = new int[2];
    int[] _fixedIncome = new int[2];
    int[] _fixedFame = new int[2] { 0, 0 };
    int[] _fixedOperExp = new int[2] { 0, 0 };
    int[] _fixedServExp = new int[2] { 0, 0 };
    int[] _fixedFoodExp = new int[2] { 0, 0 };


    /// <summary>
    /// Makes the label reset and tab wiring in Init run only on its first call.
    /// </summary>
    private bool _mStart = false;
    /// <summary>
    /// Makes the first SelectCamp pick board 0 whatever index it is given.
    /// </summary>
    private bool _initialOpen = false;

    /// <summary>
    /// Stays NONE until SetCampeInfo(0) or SetCampeInfo(1) runs. Indexing below treats NONE as
    /// mountain in some places and as seaside in others.
    /// </summary>
    private CampType _selectedCamp = CampType.NONE;

    private UIBoardTile _selectedUIBoardtile;
    public UIBoardTile SelectedUIBoardTile { get { return _selectedUIBoardtile; } }
    public BoardTileDetail BoardTileDetail { get { return _boardTileDetail; } }
    /// <summary>
    /// True while the position tween component is still enabled.
    /// </summary>
    public bool IsAnimating { get { return _twPos.enabled; } }
    public bool IsOpened { get { return this.gameObject.activeSelf; } }

    public CampType SelectedCamp { get { return _selectedCamp; } }

    /// <summary>
    /// Callback from the latest ZoomIn. ZoomOut invokes it once and then clears it.
    /// </summary>
    private Action _zoomOutAction;

    public void Init()
    {
        _innBoards[0].Init(0, CampType.SEASIDE);
        _innBoards[1].Init(1, CampType.MOUNTAIN);
        // With isExpand false, baselines for both camps are recomputed from InnTileManager and no
        // label is parsed.
        UpdateInitWeekInfoValeus(isExpand: false, isPurchased: true);

        _innBoards[0].ZoomAllTiles(isZoom: false);
        _innBoards[1].ZoomAllTiles(isZoom: false);

        // The labels are set to "0" so that a later Int32.Parse of them in
        // UpdateInitWeekInfoValeus does not fail on empty text.
        if (!_mStart)
        {
            this.gameObject.SetActive(false);
            _capacityNumber.text = "0";
            _totalGoldCharge.text = "0";
            _totalFameBonus.text = "0";
            _totalOperExp.text = "0";
            _totalServExp.text = "0";
            _totalFoodExp.text = "0";

            _varCapacityNumber.text = "";
            _varGoldCharge.text = "";
            _varFameBonus.text = "";
            _varOperExp.text = "";
            _varServExp.text = "";
            _varFoodExp.text = "";

            _zoomOriginalPos = _twPos.transform.localPosition;
            // Clicking the tab of the camp already selected does nothing.
            _campTab[0].SetCallbackClick(() =>
            {
                if (_selectedCamp != CampType.SEASIDE)
                {
                    SelectCamp(0);
                }
            });
            _campTab[1].SetCallbackClick(() =>
            {
                if (_selectedCamp != CampType.MOUNTAIN)
                {
                    SelectCamp(1);
                }
            });

            _mStart = true;
        }
    }

    public void ZoomIn(Action zoomOutAction)
    {
        this.gameObject.SetActive(true);
        _innBoards[0].ZoomAllTiles(isZoom: true);
        _innBoards[1].ZoomAllTiles(isZoom: true);

        // Passes one more than the current camp's numeric value, wrapped to 0 or 1 for
        // non-negative values. On the first open SelectCamp ignores this and uses board 0.
        SelectCamp(((int)_selectedCamp + 1) % 2);
        _twScale.PlayForward();
        _zoomOutAction = zoomOutAction;

        UpdateUI();
    }

    public bool ZoomOut()
    {
        bool isZoomOut = true;
        // While a tutorial step blocks leaving, nothing is recorded, reversed or hidden, and false
        // is returned. Otherwise the method returns true.
        if (HasRestrictionByTutorial == true)
        {
            return false;
        }

        // Tile space info is recorded before the boards are unzoomed and the view is hidden.
        InnTileManager.Instance.RecordTileSpaceInfosForStage();
        _innBoards[0].ZoomAllTiles(isZoom: false);
        _innBoards[1].ZoomAllTiles(isZoom: false);
        _twScale.PlayReverse();
        // Tweens back to the original position and clears every tab highlight, but leaves
        // _selectedCamp unchanged.
        SetCampeInfo(-1);
        _zoomOutAction?.Invoke();
        _zoomOutAction = null;
        this.gameObject.SetActive(false);
        return isZoomOut;
    }

    private void SelectCamp(int nState)
    {
        // This only selects a tile on a board; the camp switch and position tween follow when
        // SelectTileAndShowDetail reaches SetCampeInfo.
        if (!_initialOpen)
        {
            _innBoards[0].SelectTileOnInitialize();
            _initialOpen = true;
        }
        else
        {
            _innBoards[nState].SelectTileOnInitialize();
        }
    }

    private void SetCampeInfo(int nState)
    {
        // nState -1 returns to the original position, while 0 or 1 moves to (_zoomInXPos[nState],
        // 480, 0) and refreshes the token and experience displays. UpdateUI runs only when the
        // camp actually changes.
        Vector3 targetPos = _zoomOriginalPos;
        switch (nState)
        {
            case -1:
                targetPos = _zoomOriginalPos;
                break;
            case 0:
                targetPos = new Vector3(_zoomInXPos[0], 480, 0);
                UpdateTokenNumbers();
                UpdateAllInnExpUI();
                if (_selectedCamp != CampType.SEASIDE)
                {
                    _selectedCamp = CampType.SEASIDE;
                    UpdateUI();
                }
                break;
            case 1:
                targetPos = new Vector3(_zoomInXPos[1], 480, 0);
                UpdateTokenNumbers();
                UpdateAllInnExpUI();
                if (_selectedCamp != CampType.MOUNTAIN)
                {
                    _selectedCamp = CampType.MOUNTAIN;
                    UpdateUI();
                }
                break;
        }
        // The tween starts from the current position, so a switch during a running tween continues
        // from wherever the view is.
        _twPos.from = _twPos.transform.localPosition;
        _twPos.to = targetPos;
        _twPos.ResetToBeginning();
        _twPos.PlayForward();

        // Every tab is cleared first, so at most one tab ends up highlighted, and none for -1.
        foreach (var tabs in _campTab)
        {
            tabs.SetSelected(false);
        }
        if (nState != -1)
        {
            _campTab[nState].SetSelected(true);
        }
    }

    private void UpdateUI()
    {
        // Every camp other than MOUNTAIN, including NONE, shows the seaside name, flag and fame
        // stats.
        _campName.text = (_selectedCamp == CampType.MOUNTAIN) ? Localization.Get("STRSYS_UI_INNBOARD_CAMP_MOUNTAIN") : Localization.Get("STRSYS_UI_INNBOARD_CAMP_SEASIDE");
        _campImg.spriteName = (_selectedCamp == CampType.MOUNTAIN) ? "tab_camp_flag_mou" : "tab_camp_flag_sea";
        // Turning the image off and on again makes Unity rerun its OnDisable and OnEnable after
        // the sprite change.
        _campImg.gameObject.SetActive(false);
        _campImg.gameObject.SetActive(true);

        CampStatInLobby campStat = (_selectedCamp == CampType.MOUNTAIN) ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea;
        _campFame.SetFameValue(campStat.Camp, campStat.FameInfos);
    }

    public void UpdateTokenNumbers()
    {
        // Unity cannot start coroutines on an inactive GameObject, so the animated count is used
        // only while the view is active. Otherwise the text is set directly.
        if (this.gameObject.activeSelf == true)
        {
            StartCoroutine(TextEffect.StartChangeValue(_labelTokenNum[0], 0.1f, LobbyManager.Instance.InnStatus.CurTokenSea, false, null, 1.2f));
            StartCoroutine(TextEffect.StartChangeValue(_labelTokenNum[1], 0.1f, LobbyManager.Instance.InnStatus.CurTokenMou, false, null, 1.2f));
            StartCoroutine(TextEffect.StartChangeValue(_labelTokenNum[2], 0.1f, LobbyManager.Instance.InnStatus.CurTokenAll, false, null, 1.2f));
        }
        else
        {
            _labelTokenNum[0].text = string.Format("{0}", LobbyManager.Instance.InnStatus.CurTokenSea);
            _labelTokenNum[1].text = string.Format("{0}", LobbyManager.Instance.InnStatus.CurTokenMou);
            _labelTokenNum[2].text = string.Format("{0}", LobbyManager.Instance.InnStatus.CurTokenAll);
        }
    }

    private void UpdateAllInnExpUI()
    {
        UpdateInnExpUI(AbilityType.OPERATION);
        UpdateInnExpUI(AbilityType.SERVICE);
        UpdateInnExpUI(AbilityType.FOOD);

        // From stage 5 on the third token label is shown. Reposition re-lays out the table after
        // either visibility change.
        if (RecordDataManager.Instance.CurStageNum <= 4)
        {
            _labelTokenNum[2].gameObject.SetActive(false);
            _tableTokens.Reposition();
        }
        else
        {
            _labelTokenNum[2].gameObject.SetActive(true);
            _tableTokens.Reposition();
        }
    }

    private void UpdateInnExpUI(AbilityType abilityType)
    {
        int level = 0;
        int exp = 0;
        switch (abilityType)
        {

            case AbilityType.OPERATION:
                level = LobbyManager.Instance.InnStatus.CurAbility_OperLV;
                exp = LobbyManager.Instance.InnStatus.CurAbility_OperEXP;
                break;
            case AbilityType.SERVICE:
                level = LobbyManager.Instance.InnStatus.CurAbility_ServLV;
                exp = LobbyManager.Instance.InnStatus.CurAbility_ServEXP;
                break;
            case AbilityType.FOOD:
                level = LobbyManager.Instance.InnStatus.CurAbility_FoodLV;
                exp = LobbyManager.Instance.InnStatus.CurAbility_FoodEXP;
                break;
            // An unrecognised ability is logged and SetExpInfo is skipped.
            default:
                Debug.Log("Not Valid AbilityType");
                return;
        }

        _expInfo.SetExpInfo(abilityType, level, exp);
    }

    /// <summary>
    /// The array order is beds, income, fame, then operation, service and food experience, matching
    /// UpdateLodgeDescInfo. Each difference label is hidden when its value equals the baseline. For
    /// example, capacity 12 against a baseline of 10 passes 2 to AddPlusSign and shows that label.
    /// </summary>
    private void RefreshPredictedWeeklyInfo(int[] varInfos)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        int _capacity = varInfos[0];
        int goldCharge = varInfos[1];
        int _totalFame = varInfos[2];
        int operExp = varInfos[3];
        int servExp = varInfos[4];
        int foodExp = varInfos[5];


        _capacityNumber.text = string.Format("{0}", _capacity);
        _totalGoldCharge.text = string.Format("{0}", goldCharge);
        _totalFameBonus.text = string.Format("{0}", _totalFame);

        _totalOperExp.text = string.Format("{0}", operExp);
        _totalServExp.text = string.Format("{0}", servExp);
        _totalFoodExp.text = string.Format("{0}", foodExp);

        // The doubt bonus total is always shown as "-" here; its difference label is not touched.
        _totalDoubtBonus.text = "-";

        int nCampType = _selectedCamp == CampType.SEASIDE ? 0 : 1;

        _varCapacityNumber.text = TextEffect.AddPlusSign(_capacity - _fixedCapacity[nCampType]);
        _varGoldCharge.text = TextEffect.AddPlusSign(goldCharge - _fixedIncome[nCampType]);
        _varFameBonus.text = TextEffect.AddPlusSign(_totalFame - _fixedFame[nCampType]);
        _varOperExp.text = TextEffect.AddPlusSign(operExp - _fixedOperExp[nCampType]);
        _varServExp.text = TextEffect.AddPlusSign(servExp - _fixedServExp[nCampType]);
        _varFoodExp.text = TextEffect.AddPlusSign(foodExp - _fixedFoodExp[nCampType]);

        _varCapacityNumber.gameObject.SetActive(_capacity == _fixedCapacity[nCampType] ? false : true);
        _varGoldCharge.gameObject.SetActive(goldCharge == _fixedIncome[nCampType] ? false : true);
        _varFameBonus.gameObject.SetActive(_totalFame == _fixedFame[nCampType] ? false : true);
        _varOperExp.gameObject.SetActive(operExp == _fixedOperExp[nCampType] ? false : true);
        _varServExp.gameObject.SetActive(servExp == _fixedServExp[nCampType] ? false : true);
        _varFoodExp.gameObject.SetActive(foodExp == _fixedFoodExp[nCampType] ? false : true);
    }

    /// <summary>
    /// After a purchase with isExpand set, the totals now shown on the labels become the selected
    /// camp's baseline, so the differences drop to zero. Otherwise both camps are recomputed from
    /// InnTileManager with a null tile name. Int32.Parse throws if a label holds text that is not
    /// an integer.
    /// </summary>
    private void UpdateInitWeekInfoValeus(bool isExpand, bool isPurchased)
    {
        int nCampType;

        if (isExpand && isPurchased)
        {
            nCampType = _selectedCamp == CampType.SEASIDE ? 0 : 1;
            _fixedCapacity[nCampType] = Int32.Parse(_capacityNumber.text);
            _fixedIncome[nCampType] = Int32.Parse(_totalGoldCharge.text);
            _fixedFame[nCampType] = Int32.Parse(_totalFameBonus.text);
            _fixedOperExp[nCampType] = Int32.Parse(_totalOperExp.text);
            _fixedServExp[nCampType] = Int32.Parse(_totalServExp.text);
            _fixedFoodExp[nCampType] = Int32.Parse(_totalFoodExp.text);
        }
        else
        {
            AllFacilityInfoForInnBoard info = InnTileManager.Instance.GetFacilityInfoStruct(null, CampType.SEASIDE);
            _fixedCapacity[0] = info.TotalBedNum;
            _fixedIncome[0] = info.TotalIncomeInDay;
            _fixedFame[0] = info.TotalFameInDay;
            _fixedOperExp[0] = info.TotalAbilExpOperOnDay;
            _fixedServExp[0] = info.TotalAbilExpServOnDay;
            _fixedFoodExp[0] = info.TotalAbilExpFoodOnDay;

            info = InnTileManager.Instance.GetFacilityInfoStruct(null, CampType.MOUNTAIN);
            _fixedCapacity[1] = info.TotalBedNum;
            _fixedIncome[1] = info.TotalIncomeInDay;
            _fixedFame[1] = info.TotalFameInDay;
            _fixedOperExp[1] = info.TotalAbilExpOperOnDay;
            _fixedServExp[1] = info.TotalAbilExpServOnDay;
            _fixedFoodExp[1] = info.TotalAbilExpFoodOnDay;
        }
    }

    /// <summary>
    /// The baseline is updated from the displayed labels before the board is refreshed, for either
    /// camp.
    /// </summary>
    public void RefreshBoardInfAfterTrade(CampType targetCampBoard, bool isPurchased)
    {
        switch (targetCampBoard)
        {
            case CampType.MOUNTAIN:
                UpdateInitWeekInfoValeus(isExpand: true, isPurchased);
                _innBoards[1].ReflectTiles(isRefreshTileSpaceInfo: true, isPurchased);
                break;
            case CampType.SEASIDE:
                UpdateInitWeekInfoValeus(isExpand: true, isPurchased);
                _innBoards[0].ReflectTiles(isRefreshTileSpaceInfo: true, isPurchased);
                break;
            default:
                break;
        }
        _boardTileDetail.RefreshInfoAfterTrade(isPurchased);

        if (isPurchased && _selectedUIBoardtile != null)
        {
            _selectedUIBoardtile.ShowExpandEffect();
        }
    }

    public void SelectTileAndShowDetail(TileSpace refSpace)
    {
        // Selections made while the view is hidden are ignored, leaving the previous selection in
        // place.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        _innBoards[0].DeselectTile();
        _innBoards[1].DeselectTile();

        if (refSpace == null)
        {
            Debug.Log("TileSpace Error");
            _selectedUIBoardtile = null;
            return;
        }
        _boardTileDetail.Show(refSpace);

        // Mountain tiles use board 1 and camp 1, and every other camp uses board 0 and camp 0.
        // SetCampeInfo updates _selectedCamp before UpdateLodgeDescInfo reads it.
        if (refSpace.CampType == CampType.MOUNTAIN)
        {
            _selectedUIBoardtile = _innBoards[1].SelectTileSpace(refSpace);
            SetCampeInfo(1);
        }
        else
        {
            _selectedUIBoardtile = _innBoards[0].SelectTileSpace(refSpace);
            SetCampeInfo(0);
        }

        UpdateLodgeDescInfo();
    }

    public void UpdateLodgeDescInfo()
    {
        if (_selectedUIBoardtile == null)
        {
            return;
        }

        string sTileUName = _selectedUIBoardtile?.RefSpace.UName;

        // Facility totals for the selected tile in the selected camp, packed in the order
        // RefreshPredictedWeeklyInfo unpacks them.
        AllFacilityInfoForInnBoard info = InnTileManager.Instance.GetFacilityInfoStruct(sTileUName, _selectedCamp);
        int[] varInfos = new int[] { info.TotalBedNum, info.TotalIncomeInDay, info.TotalFameInDay, info.TotalAbilExpOperOnDay, info.TotalAbilExpServOnDay, info.TotalAbilExpFoodOnDay };
        RefreshPredictedWeeklyInfo(varInfos);
    }

    public void ShowHighlight(CampType campeType, int nTileIndex)
    {
        _innBoards[campeType == CampType.SEASIDE ? 0 : 1].ShowHighlightTile(nTileIndex);
    }

    private void OnEnable()
    {
        CheckDialogueOnEnable();
    }

    private bool CheckDialogueOnEnable()
    {
        if (RecordDataManager.Instance.CurWeekCode != "theme01_stage02")
        {
            return false;
        }

        bool bFinishedCheckTileDialogue = RecordDataManager.Instance.IsOccuredEvent("w02_lobby_03");
        if (bFinishedCheckTileDialogue)
        {
            if (!InnTileManager.Instance.IsOwnedOrBought("tavernM_Normal_lv1"))
            {
                ShowHighlight(CampType.MOUNTAIN, 1);
            }

            if (!InnTileManager.Instance.IsOwnedOrBought("standardTw08S_lv1"))
            {
                ShowHighlight(CampType.SEASIDE, 8);
            }
        }

        return bFinishedCheckTileDialogue;
    }

    /// <summary>
    /// Returns the result of ApplyInnEventsOnIntermission when the current week's tutorial
    /// condition is not met, and false in any other case. In theme05 stages 1 to 3, &amp;&amp;
    /// binds tighter than ||. The check therefore fires when either camp has neither tile 3 nor
    /// tile 4 expanded; for example, mountain with 3 expanded is fine, but seaside with neither
    /// triggers it.
    /// </summary>
    private bool HasRestrictionByTutorial
    {
        get
        {
            switch (RecordDataManager.Instance.CurWeekCode)
            {
                case "theme01_stage02":                     
                    if (!RecordDataManager.Instance.IsOccuredEvent("w02_lobby_03"))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_02");
                    }
                    else if (InnTileManager.Instance.IsOwnedOrBought("tavernM_Normal_lv1") == false
                        || InnTileManager.Instance.IsOwnedOrBought("standardTw08S_lv1") == false)
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w02_lobby_02");
                    }

                    break;
                case "theme05_stage01":
                case "theme05_stage02":
                case "theme05_stage03":
                    if (InnTileManager.Instance.IsExpanded(3, CampType.MOUNTAIN) == false && InnTileManager.Instance.IsExpanded(4, CampType.MOUNTAIN) == false
                        || InnTileManager.Instance.IsExpanded(3, CampType.SEASIDE) == false && InnTileManager.Instance.IsExpanded(4, CampType.SEASIDE) == false)
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w17_lobby_03");
                    }
                    break;
                case "theme05_stage04":
                    // Total capacity of all mountain room tiles; below 6 triggers the event.
                    int capacity = LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RoomTiles.Sum(x => x.Capacity);
                    if (capacity < 6)
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w20_lobby_01a");
                    }
                    break;
                case "theme06_stage01":
                case "theme06_stage02":
                case "theme06_stage03":
                case "theme06_stage04":
                    if (InnEventManager.Instance.HasRestrictionStartingStageByTutorial)
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnIntermission("w21_lobby_tc06a");
                    }
                    break;
                default:
                    break;
            }

            return false;
        }
    }
    /// <summary>
    /// Reset to false whenever Execute or CancelExecute is newly pressed. A long press can start
    /// only while it is false.
    /// </summary>
    bool hadLongPressExecuted = false;

    /// <summary>
    /// Does nothing while a dialogue is still running or any popup is open, and in that case
    /// neither StopPress is called either. Execute is checked before CancelExecute. While it drives
    /// the expand button, the method returns before the refund button's StopPress is reached.
    /// </summary>
    private void Update()
    {
        // Triggering long press
        if (DialoguePortraitPopup.Instance.isEnd == false
            || PopupBase.Popups.Count > 0)
        {
            return;
        }
        
        if(Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").WasPressedThisFrame() 
            || Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").WasPressedThisFrame()) {
            hadLongPressExecuted = false;
        }        

        // If "Execute" button is pressed
        // we will treat as "Expand" the tile
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").IsPressed()
            && _boardTileDetail.IsAvailableToExpand == true
            && hadLongPressExecuted == false)
        {
            // Long press "Expand" button
            _expandLongPressBtn.StartPress();
            return;
        }
        _expandLongPressBtn.StopPress();

        // If "CancelExecute" button is pressed
        // we will treat as "Refund" the tile
        if (Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").IsPressed()
            && _boardTileDetail.IsAvailableToRefund == true
            && hadLongPressExecuted == false)
        {
            // Long press "Refund" button
            _refundLongPressBtn.StartPress();
            return;
        }
        _refundLongPressBtn.StopPress();
    }
}
