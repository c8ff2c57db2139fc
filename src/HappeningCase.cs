/*
 * Models one happening case with three kinds of items: a draw item that fires when the case is
 * drawn, cope items the player may reserve, and an expire item. A case is built either from table
 * data by Init(HappeningCaseData, ...) or from save data. It then moves NOT_DRAW → NORMAL through
 * DrawAndSetReady, and NORMAL ↔ RESERVED through Reserve and the cancel methods. It ends COPED
 * through FirmUpUsing, or EXPIRED through BeExpired or a no-result firm-up. WrapUpData runs the
 * per-turn step for the current state, and the read-only accessors let UI and turn logic find the
 * item to execute. Card creation and refreshes go through the StageView singleton.
 */
using System;
using UnityEngine;

public class HappeningCase
{
    private int _uid;                                          // DB 고유번호
    private string _uName;                                     // DB의 UName 값을 그대로 참조
    private string _strTitle;
    private string _strDecisionDesc;
    private string _strNoticeDesc;
    private bool _useHpnCard;
    private string _noticeEventName;
    private short _reactTypeID;
    private bool _useNoticePopup;
    private bool _showIconOnTL;
    /// <summary>
    /// Gates the unit-ID setup in the table Init and the checkout-duration checks in Reserve and
    /// HasPossibleCopeItem.
    /// </summary>
    private bool _needVisitor;
    private bool _hideExpireInfo;

    private HappeningItem _drawItem;
    /// <summary>
    /// May be null when the table gives no cope names or a count of zero; after ClearHpnItems its
    /// slots are null.
    /// </summary>
    private HappeningItem[] _copeItems;
    private HappeningItem _expireItem;

    private string _illustImg;
    private string _thumbIconImg;

    private int _deadline;
    private HpnCaseState _state;
    /// <summary>
    /// Set to _deadline at draw and decremented once per WrapUpData while NORMAL, so a deadline of
    /// 3 reaches 0 after three NORMAL turns; nothing in this class expires the case when it hits
    /// zero.
    /// </summary>
    private int _remainedTurn;
    /// <summary>
    /// One-way flag set by SetHidden; it forces UseHpnCard and ShowIconOnTL to false.
    /// </summary>
    private bool _isHidden;

    // **** Runtime Data ***
    private UIHappeningCard _hpnCard;
    // 아래는 UnitHpn을 위한 런타임 정보
    private string _unitSpawnID;
    /// <summary>
    /// Filled only when the table Init got a spawn ID for a case that needs a visitor, or restored
    /// from save data.
    /// </summary>
    private bool _isUnitHpn;
    private string _facilIDForUnitHpn;

    // **** Public Props ***
    #region .
    public int UID { get { return _uid; } }
    public string UName { get { return _uName; } }
    // --------------------------------------
    public string L10N_Title { get { return Localization.Get(_strTitle); } }
    public string StrTitle { get { return _strTitle; } }
    public string L10N_DecisionDesc { get { return Localization.Get(_strDecisionDesc); } }
    public string L10N_NoticeDesc { get { return Localization.Get(_strNoticeDesc); } }
    public bool UseHpnCard { get { return (_isHidden) ? false : _useHpnCard; } }
    public string NoticeEventName { get { return _noticeEventName; } }
    public short ReactTypeID { get { return _reactTypeID; } }
    public bool UseNoticePopup { get { return _useNoticePopup; } }
    public bool ShowIconOnTL { get { return (_isHidden) ? false : _showIconOnTL; } }
    public bool NeedVisitor { get { return _needVisitor; } }
    public bool HideExpireInfo { get { return _hideExpireInfo; } }
    // --------------------------------------
    public HappeningItem HpnWhenDrawed { get { return _drawItem; } }
    public HappeningItem[] HpnWhenCoped { get { return _copeItems; } }
    public HappeningItem HpnAtExpiration { get { return _expireItem; } }
    // --------------------------------------
    public string IllustImg { get { return _illustImg; } }
    public string ThumbIconImg { get { return _thumbIconImg; } }
    // --------------------------------------
    public int Deadline { get { return _deadline; } }
    public int RemainedTurn { get { return _remainedTurn; } }
    public HpnCaseState State { get { return _state; } }
    public bool IsHidden { get { return _isHidden; } }
    public UIHappeningCard HpnCard { get { return _hpnCard; } }
    // --------------------------------------
    // 아래는 UnitHpn을 위한 런타임 정보
    public string UnitSpawnID { get { return _unitSpawnID; } }
    public bool IsUnitHpn { get { return _isUnitHpn; } }
    public string FacilIDForUnitHpn { get { return _facilIDForUnitHpn; } }
    #endregion

    /// <summary>
    /// Table-based construction for a newly picked case; CommonInit must run first because the
    /// visitor check below reads _needVisitor.
    /// </summary>
    public void Init(HappeningCaseData baseData, string unitSpawnID = null, bool isUnitHpn = false)
    {
        CommonInit(baseData);

        if (unitSpawnID != null && _needVisitor)
        {
            // 유닛이 필요한 경우라면 유닛ID를 준비해준다.
            _unitSpawnID = unitSpawnID;
            _isUnitHpn = isUnitHpn;
            // Falls back to an empty string when no stage character has this spawn ID, which makes
            // HpnCardBgImgRelatedFacil return an empty name.
            _facilIDForUnitHpn = CharacterManager.Instance.Characters.Find(x => x.SpawnID == unitSpawnID)?.GetFacilityIDToWant ?? "";
        }

        _drawItem = MakeHpnItem(baseData.drawItem);
        // Cope items are picked here, so which ones appear is fixed when the case is built, not
        // when it is drawn.
        _copeItems = ChooseAndMakeCopeHpnItems(baseData.copeItems, baseData.copeNum);
        _expireItem = MakeHpnItem(baseData.expireItem);
        // DrawAndSetReady only proceeds from this state.
        _state = HpnCaseState.NOT_DRAW;
    }
    // 세이브 데이터에서 초기화
    public void Init(SaveInfo_HpnCase caseSaveData, SaveInfo_HpnItem[] refItemSaveDatas)
    {
        // Static fields still come from the table by the saved uName. The saved runtime values
        // then overwrite them, including the notice event name that OverrideNoticeEventName may
        // have changed.
        HappeningCaseData baseData = TableDataManager.Instance.FindHappeningCaseData(caseSaveData.uName);
        CommonInit(baseData);

        _state = (HpnCaseState)caseSaveData.hpnCaseState;
        _deadline = caseSaveData.deadline;
        _remainedTurn = caseSaveData.remainedTurn;
        _isHidden = caseSaveData.isHidden;
        _unitSpawnID = caseSaveData.unitSpawnID;
        _noticeEventName = caseSaveData.noticeEventName;
        _isUnitHpn = caseSaveData.isUnitHpn;
        _facilIDForUnitHpn = caseSaveData.facilIDForUnitHpn;

        // Keeps only the item saves belonging to this case, matched by parent case uName.
        SaveInfo_HpnItem[] targetHpnItemDatas = System.Array.FindAll(refItemSaveDatas, x => x.parentCaseUName == _uName);
        if (targetHpnItemDatas == null) return;

        string targetItemUName;

        targetItemUName = baseData.drawItem;    // *** DrawItem
        // The draw item is rebuilt from save only when the table still names it and has data for
        // it; otherwise _drawItem stays null.
        if(targetItemUName != null && TableDataManager.Instance.FindHappeningItemData(targetItemUName) != null)
        {
            SaveInfo_HpnItem targetItemData = System.Array.Find(targetHpnItemDatas, x => x.uName == targetItemUName);
            _drawItem = MakeHpnItem(targetItemData);
        }

        targetItemUName = baseData.expireItem;  // *** ExpireItem
        if (targetItemUName != null && TableDataManager.Instance.FindHappeningItemData(targetItemUName) != null)
        {
            SaveInfo_HpnItem targetItemData = System.Array.Find(targetHpnItemDatas, x => x.uName == targetItemUName);
            _expireItem = MakeHpnItem(targetItemData);
        }

        // Cope item names are saved as one separator-joined string. An empty string leaves
        // _copeItems null; otherwise each name gets one slot, in saved order.
        string targetItemNames = caseSaveData.copedItems;  // *** CopeItems
        string[] targetCopeItem = targetItemNames.Split(DIConstants.SeparatorChar);
        if (targetItemNames != "" && targetCopeItem?.Length > 0)
        {
            _copeItems = new HappeningItem[targetCopeItem.Length];
            for (int i = 0; i < targetCopeItem.Length; i++)
            {
                SaveInfo_HpnItem targetItemData = System.Array.Find(targetHpnItemDatas, x => x.uName == targetCopeItem[i]);
                // Each slot is filled from its matching item save, with no table lookup.
                _copeItems[i] = MakeHpnItem(targetItemData);

                // IN_PROGRESS 상태라면 발생하는 최초 렌더에서 바로 렌더될 수 있도록...
                if (_copeItems[i].State == HpnItemState.IN_PROGRESS)
                {
                    StageView.Instance.uiTimelineTable.FirmUpEvents(_copeItems[i]);
                }
            }
        }
    }

    /// <summary>
    /// Copies the table-defined, non-runtime fields; both Init overloads call it before setting
    /// anything else.
    /// </summary>
    private void CommonInit(HappeningCaseData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _strTitle = baseData.strTitle;
        _strDecisionDesc = baseData.strDesc;
        _strNoticeDesc = baseData.strNotice;

        _useHpnCard = baseData.useHpnCard;
        _noticeEventName = baseData.noticeEvent;
        _reactTypeID = baseData.reactTypeID;
        _useNoticePopup = baseData.useNoticePopup;
        _showIconOnTL = baseData.showIconOnTL;

        _needVisitor = baseData.needVisitor;
        _hideExpireInfo = baseData.hideExpireInfo;

        _illustImg = baseData.illustImg;
        _thumbIconImg = baseData.thumbnailImg;
    }

    /// <summary>
    /// Returns null when the table has no item of that name, and callers treat that as no item.
    /// </summary>
    private HappeningItem MakeHpnItem(string uName)
    {
        HappeningItemData itemData = TableDataManager.Instance.FindHappeningItemData(uName);
        if (itemData == null) return null;

        HappeningItem hpnItem = new HappeningItem();
        hpnItem.Init(this, itemData);
        return hpnItem;
    }
    /// <summary>
    /// Restores an item from its save entry without checking the table.
    /// </summary>
    private HappeningItem MakeHpnItem(SaveInfo_HpnItem saveHpnItemInfo)
    {
        HappeningItem hpnItem = new HappeningItem();
        hpnItem.Init(this, saveHpnItemInfo);
        return hpnItem;
    }
    /// <summary>
    /// Turns a separator-joined list of item names into at most three cope items. With 4 names and
    /// count 2, two names are taken through the random index list. With 3 names and count 5, count
    /// is capped to 3 and all three are used in order. With 2 names and count 3, both are used in
    /// order. Empty input or a count of 0 gives null.
    /// </summary>
    private HappeningItem[] ChooseAndMakeCopeHpnItems(string value, int count)
    {
        if (string.IsNullOrEmpty(value)) return null;
        if(count == 0) return null;

        // 3을 넘으면 최대값으로 제한
        count = Mathf.Min(count, 3);

        string[] copeItems = value.Split(DIConstants.SeparatorChar);
        HappeningItem[] result = new HappeningItem[Mathf.Min(count, copeItems.Length)]; // 가끔 넘치게 데이터를 줌

        if (count < copeItems.Length)
        {
            // 랜덤하게 선택
            int[] shufflingIndexes = CommonMethods.MakeRandomNumberList(copeItems.Length, 0);
            for (int i = 0; i < count; i++)
            {
                HappeningItem itemTemp = MakeHpnItem(copeItems[shufflingIndexes[i]]);
                // An unknown item name leaves a null slot, dropped from the array on return.
                if (itemTemp != null) result[i] = itemTemp;
            }
        }
        else if(count == copeItems.Length)
        {
            for (int i = 0; i < count; i++)
            {
                HappeningItem itemTemp = MakeHpnItem(copeItems[i]);
                if (itemTemp != null) result[i] = itemTemp;
            }
        }
        else
        {
            // 다 넘어옴
            for (int i = 0; i < copeItems.Length; i++)
            {
                HappeningItem itemTemp = MakeHpnItem(copeItems[i]);
                if (itemTemp != null) result[i] = itemTemp;
            }
        }
        // Compacts the result so unknown names leave no null entries; the array may come back
        // empty.
        return Array.FindAll(result, x => x != null);
    }
    /// <summary>
    /// Ignores names the inn event table does not know and keeps the current notice event.
    /// </summary>
    public void OverrideNoticeEventName(string noticeEventName)
    {
        if (TableDataManager.Instance.FindInnEventData(noticeEventName) == null)
        {
            return;
        }

        _noticeEventName = noticeEventName;
    }


    /// <summary>
    /// Moves a fresh case to NORMAL. The deadline is read from the table, the draw item fires at
    /// once, and the cope and expire items are set ready. Only then is the card built, so it sees
    /// the ready state.
    /// </summary>
    public void DrawAndSetReady()
    {
        if (_state != HpnCaseState.NOT_DRAW)
        {
            // A second call, or a call on a restored case past NOT_DRAW, only logs and changes
            // nothing.
            Debug.Log("Warning - HpnCase InitState Error");
            return;
        }

        _state = HpnCaseState.NORMAL;
        // The table deadline string is converted to a turn count, which also seeds the countdown.
        _deadline = CommonMethods.ConvertStrTurnInfoToInt(TableDataManager.Instance.FindHappeningCaseData(_uName).deadline);
        _remainedTurn = _deadline;

        // 여기 카드가 드로우될 시에도 효과가 발동된다!!
        if (_drawItem != null) _drawItem.ExecuteHpnItemByForce();
        // 발동 가능한 items는 각 ReadyState로....
        if (_copeItems != null) if (_copeItems?.Length > 0) foreach (HappeningItem item in _copeItems) item.SetReady();
        // Expire도 마찬가지
        if (_expireItem != null) _expireItem.SetReady();

        MakeHpnCardAndInit();
    }
    /// <summary>
    /// Creates and initializes the UI card unless the case is hidden or the table disables cards;
    /// the card gets the list's current Items.Count as its position.
    /// </summary>
    public void MakeHpnCardAndInit(bool isForQuickLoad = false)
    {
        if(UseHpnCard == false)
        {
            return;
        }
        UIHappeningCardList hpnCardList = StageView.Instance.UIHpnCardList;

        GameObject cardObj = hpnCardList.CreateHpnCardObj();
        _hpnCard = cardObj.GetComponent<UIHappeningCard>();

        // On quick load, a case past NORMAL passes the extra true flag to the card's Init.
        if (isForQuickLoad && _state != HpnCaseState.NORMAL)
        {
            _hpnCard.Init(this, hpnCardList.Items.Count, true);
        }
        else
        {
            _hpnCard.Init(this, hpnCardList.Items.Count);
        }
    }

    /// <summary>
    /// Returns true when the item reports enough cost. Otherwise it shows a toast for the lacking
    /// cost type and returns false: gold gets its own message, and any other type gets the
    /// worker-cost message.
    /// </summary>
    private bool CheckHpnItemCostForReserving(HappeningItem refHpnItem)
    {
        if(refHpnItem.HasEnoughCostForCheckCostAtHpnCase.Item1)
        {
            return true;
        }

        string errorMsg;

        if (refHpnItem.HasEnoughCostForCheckCostAtHpnCase.Item2 == CostType.GOLD)
        {
            errorMsg = Localization.Get("STRSYS_UI_TOASTMSG_ERROR_NOTENOUGH_GOLD");
        }
        else
        {
            errorMsg = CommonMethods.GetToastMSGForWorkerCostError(WorkerType.NONE);
        }
        CommonToastMsg.Show(ToastMsgType.Default, errorMsg);

        return false;
    }
    /// <summary>
    /// Reserves one cope item. Nothing happens if the item is already reserved or the case has no
    /// cope items. Checks run in order: ability level, then cost, then, for visitor cases only,
    /// enough stay before checkout. Each failed check shows a toast and leaves state unchanged.
    /// </summary>
    public void Reserve(HappeningItem copeHpnItem, bool refreshUI = true)
    {
        if (copeHpnItem.State == HpnItemState.RESERVED)
        {
            return;
        }

        if (_copeItems?.Length > 0)
        {
            // Error Check
            if (copeHpnItem.HasEnoughAbilityLevelForCope == false)
            {
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_HPN_ERROR_NOTENOUGHABIL"));
                return;
            }
            if (CheckHpnItemCostForReserving(copeHpnItem) == false)
            {
                return;
            }
            if(_needVisitor)
            {
                if (copeHpnItem.HasEnoughDurationUntilChkOut == false)
                {
                    CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_HPN_ERROR_NOTENOUGHDURRATION"));
                    return;
                }
            }

            // 만약을 위해서...
            HappeningItem reservedItem = System.Array.Find(_copeItems, x => x.State == HpnItemState.RESERVED);
            // Any previously reserved cope item is released first, so this case keeps at most one
            // reserved item.
            if (reservedItem != null) reservedItem.CancelReserved();

            // Do Reserve
            copeHpnItem.Reserve();

            // The case state follows the reservation; refreshUI lets callers batch several changes
            // into one card refresh.
            _state = HpnCaseState.RESERVED;
            if (refreshUI) StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();
        }
    }
    /// <summary>
    /// Releases only the given item, yet sets the whole case back to NORMAL.
    /// </summary>
    public void Cancel(HappeningItem copeHpnItem, bool refreshUI = true)
    {
        // Cancel Reserve
        copeHpnItem.CancelReserved();

        _state = HpnCaseState.NORMAL;
        if (refreshUI) StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();
    }

    /// <summary>
    /// Releases every cope item and returns the case to NORMAL, whatever was reserved.
    /// </summary>
    public void CancelReserved(bool refreshUI = true)
    {
        if (_copeItems?.Length > 0)
        {
            foreach (HappeningItem item in _copeItems) item.CancelReserved();
        }

        _state = HpnCaseState.NORMAL;
        if (refreshUI) StageView.Instance.UIHpnCardList.UpdateHpnCardsUIState();
    }

    /// <summary>
    /// Commits the turn's choice. The reserved item is firmed up and every other cope item is
    /// closed; then the expire item is closed, the case becomes COPED and quests are checked. A
    /// reserved item marked no-result instead ends the case as EXPIRED at once.
    /// </summary>
    public void FirmUpUsing(bool refreshUI = true)
    {
        for(int i=0; i<(_copeItems?.Length ?? 0); i++)
        {
            if (_copeItems[i].State == HpnItemState.RESERVED)
            {
                if (_copeItems[i].IsNoResult)
                {
                    var effects = _copeItems[i].HpnEffects;
                    // An item with no effects, or only NONE effects, is just closed; otherwise its
                    // effects run at once.
                    if ((effects?.Length ?? 0) <= 0 || !Array.Exists(effects, x => x.Type != HpnEffectType.NONE))
                    {
                        _copeItems[i].Close();
                    }
                    else
                    {
                        _copeItems[i].ExecuteHpnItemByForce();
                    }
                    _state = HpnCaseState.EXPIRED;
                    // Returning here skips the later cope items, the expire item, the COPED state
                    // and the quest check.
                    return;
                }
                else
                {
                    _copeItems[i].FirmUpUsing();
                }
            }
            else
            {
                // Clear Items
                _copeItems[i].Close();
            }
        }
        if (_expireItem != null) _expireItem.Close();

        _state = HpnCaseState.COPED;

        // Quest Check
        QuestManager.Instance.Check_ByFirmUpHappening(this, _uName);
    }

    /// <summary>
    /// Closes every cope item and firms up the expire item instead, ending in EXPIRED.
    /// </summary>
    public void BeExpired(bool refreshUI)
    {
        for (int i = 0; i < (_copeItems?.Length ?? 0); i++)
        {
            _copeItems[i].Close();
        }

        if (_expireItem != null) _expireItem.FirmUpUsing();

        _state = HpnCaseState.EXPIRED;
    }

    /// <summary>
    /// Per-turn step chosen by state. NORMAL counts down the remaining turns, COPED and EXPIRED
    /// wrap up their items, and NOT_DRAW or RESERVED do nothing.
    /// </summary>
    public void WrapUpData()
    {
        switch (_state)
        {
            case HpnCaseState.NORMAL: _remainedTurn--; break;
            case HpnCaseState.COPED:
                if (_copeItems != null)
                {
                    for (int i = 0; i < _copeItems.Length; i++)
                    {
                        _copeItems[i].WrapUp();
                    }
                }
                break;
            case HpnCaseState.EXPIRED:
                if (_expireItem != null) _expireItem.WrapUp();
                break;
        }
    }
    public void SetHidden()
    {
        _isHidden = true;
    }

    // *************
    // 각종 편의기능
    public HappeningItem NeedExecuteHpnItem
    {
        get
        {
            // A COPED case reports its first cope item in RESULT. An EXPIRED case reports the
            // expire item only when it is in RESULT. Anything else gives null.
            if (_state == HpnCaseState.COPED && _copeItems != null)
            {
                return System.Array.Find(_copeItems, x => x.State == HpnItemState.RESULT);
            }
            else if (_state == HpnCaseState.EXPIRED && _expireItem != null && _expireItem.State == HpnItemState.RESULT)
            {
                return _expireItem;
            }
            return null;
        }
    }
    public HappeningItem NeedExecuteHpnItemBeforeResult
    {
        get
        {
            // Same choice as NeedExecuteHpnItem, but keyed on items that reach their result this
            // turn.
            if (_state == HpnCaseState.COPED && _copeItems != null)
            {
                return System.Array.Find(_copeItems, x => x.IsBeResultOnThisTurn);
            }
            else if (_state == HpnCaseState.EXPIRED && _expireItem != null && _expireItem.IsBeResultOnThisTurn)
            {
                return _expireItem;
            }
            return null;
        }
    }

    public HappeningItem HasDoneHpnItem
    {
        get
        {
            // Only COPED cases report a DONE cope item; the first one found is returned.
            if (_state == HpnCaseState.COPED && _copeItems != null)
            {
                return System.Array.Find(_copeItems, x => x.State == HpnItemState.DONE);
            }
            else
            {
                return null;
            }
        }
    }

    public CampType MainCampType
    {
        get
        {
            // A case counts as MOUNTAIN or SEASIDE only when every cope item shares that camp;
            // with no cope items or mixed camps it is INN. For example, one MOUNTAIN item and one
            // SEASIDE item give INN.
            if (_copeItems == null || _copeItems.Length == 0)
            {
                return CampType.INN;
            }
            else
            {
                int mouCopeNum = System.Array.FindAll(_copeItems, x => x.CampType == CampType.MOUNTAIN).Length;
                int seaCopeNum = System.Array.FindAll(_copeItems, x => x.CampType == CampType.SEASIDE).Length;
                if(mouCopeNum == _copeItems.Length)
                {
                    return CampType.MOUNTAIN;
                }
                else if(seaCopeNum == _copeItems.Length)
                {
                    return CampType.SEASIDE;
                }
                else
                {
                    return CampType.INN;
                }
            }
        }
    }

    /// <summary>
    /// Clears each item's effects and drops the references; the cope array keeps its length, but
    /// its slots become null.
    /// </summary>
    public void ClearHpnItems()
    {
        if (_drawItem != null)
        {
            _drawItem.ClearHpnEffect();
            _drawItem = null;
        }

        if (_copeItems?.Length > 0)
        {
            for (int i = 0; i < _copeItems.Length; i++)
            {
                _copeItems[i].ClearHpnEffect();
                _copeItems[i] = null;
            }
        }

        if (_expireItem != null)
        {
            _expireItem.ClearHpnEffect();
            _expireItem = null;
        }
    }

    public bool HasPossibleCopeItem
    {
        get
        {
            if (_needVisitor == false) return true;  // 방문자가 없다면 항상 possible

            if (_copeItems != null)
            {
                // A visitor case is possible when at least one cope item lasts until checkout;
                // with no cope items it counts as possible.
                var tempArr = Array.FindAll(_copeItems, x => x.HasEnoughDurationUntilChkOut == true);
                if (tempArr == null || tempArr.Length == 0) return false;
            }

            return true;
        }
    }

    public HappeningItem CurProgressingItem
    {
        get
        {
            // Only a COPED case can have an in-progress cope item; the first IN_PROGRESS one is
            // returned.
            if (_state != HpnCaseState.COPED) return null;

            for (int i = 0; i < _copeItems.Length; i++)
            {
                if(_copeItems[i].State == HpnItemState.IN_PROGRESS)
                {
                    return _copeItems[i];
                }
            }
            return null;
        }
    }

    public HappeningItem CurDoneCopedItem
    {
        get
        {
            // Returns the first DONE cope item of a COPED case.
            if (_state != HpnCaseState.COPED) return null;

            for (int i = 0; i < _copeItems.Length; i++)
            {
                if (_copeItems[i].State == HpnItemState.DONE)
                {
                    return _copeItems[i];
                }
            }
            return null;
        }
    }

    public bool IsNeedShowingCardWhenQuickLoad
    {
        get
        {
            // A quick load shows cards for NORMAL cases, and for COPED or EXPIRED cases that still
            // have an IN_PROGRESS cope item; RESERVED and NOT_DRAW cases get none.
            switch (_state)
            {
                case HpnCaseState.NORMAL:
                    return true;
                case HpnCaseState.COPED:
                    {
                        // An EXPIRED case also checks the cope items, when it has any.
                        if (!Array.Exists(_copeItems, x => x.State == HpnItemState.IN_PROGRESS)) return false;
                        return true;
                    }
                case HpnCaseState.EXPIRED:
                    {
                        if (_copeItems == null || !Array.Exists(_copeItems, x => x.State == HpnItemState.IN_PROGRESS)) return false;
                        return true;
                    }
                default:
                    return false;
            }
        }
    }

    public HappeningItem CurReservedHpnItem
    {
        get
        {
            // Only a RESERVED case is searched, and Reserve keeps at most one of its items in
            // RESERVED.
            if (_state != HpnCaseState.RESERVED) return null;

            for (int i = 0; i < _copeItems.Length; i++)
            {
                if (_copeItems[i].State == HpnItemState.RESERVED)
                {
                    return _copeItems[i];
                }
            }
            return null;
        }
    }

    public string HpnCardBgImgRelatedFacil
    {
        get
        {
            // Empty unless this is a unit happening with a facility ID. Otherwise the facility
            // tile on the stage is looked up, and its table entry supplies the card background
            // image name.
            if (_isUnitHpn == false)
            {
                return "";
            }

            if(string.IsNullOrEmpty(_facilIDForUnitHpn))
            {
                return "";
            }

            FacilTile facilTile = InnTileManager.Instance.FindFacilTileAtStage(_facilIDForUnitHpn);
            return TableDataManager.Instance.FindFacilTileData(facilTile.UName).hpnCardBgImgName;
        }
    }
}
