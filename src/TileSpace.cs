/*
 * Models one fixed slot on the inn board and the chain of tile levels that can be placed in it.
 * Init copies the table row, then in order builds the UID of every level (three per named tile),
 * works out how many steps the current stage unlocks, loads the owned and bought steps from
 * RecordDataManager, and finally builds either the lobby tile lists or the single stage tile. In
 * the lobby the settable lists hold one tile per step from _ownedStep to _unlockStep, and
 * _setIndex points at the bought step; BuyInnTile and RefundInnTile move _boughtStep and _setIndex
 * together and report to InnTileManager. The remaining members derive purchase, lock, tier and
 * bonus information from these step counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class TileSpace
{
    // 보드에 고정된 값 -> 따라서 DataManager 클래스에서 설정해줌
    protected int _uid;
    /// <summary>
    /// Also the key used to look up this space's purchase record in
    /// RecordDataManager.PurchaseInfoOnSpaces.
    /// </summary>
    protected string _uName;
    protected CampType _campType;
    protected int _posIndex; // 보드에 고정된 위치값
    /// <summary>
    /// Three consecutive UIDs per named tile, so step s (counted from 1) sits at index s-1 and the
    /// list length is the highest possible step.
    /// </summary>
    private int[] _innTileUidList;
    /// <summary>
    /// Highest step the current stage allows, counted the same way as _boughtStep.
    /// </summary>
    protected sbyte _unlockStep;

    // 저장대상
    protected sbyte _ownedStep;
    private sbyte _boughtStep; // -1이면 Lock임, 0이상이면 Open임. 0이면 렙1, 1이면 렙2...

    // 저장에서 가져와야 함
    private sbyte _justUnlockStep;
    /// <summary>
    /// Set for board positions 6 and 7 from stage 17 on, which makes the first step owned even
    /// without a purchase.
    /// </summary>
    private bool _defaultBought;

    // 런타임에 배치됨
    protected sbyte _setIndex;

    // 기타
    protected bool _isInLobby;
    protected bool _isRoomSpace; // 이건 생성자 & 데이터 저장으로 충족함
    protected List<RoomTile> _settableRooms; // 개수: Owned Step까지만
    protected List<FacilTile> _settableFacils; // 개수: Owned Step까지만, 앞은 UID 0
    protected RoomTile _curSetRoom;
    protected FacilTile _curSetFacil;

    public int UID { get => _uid; }
    public string UName { get => _uName; }
    public CampType CampType { get => _campType; }
    public int PosIndex { get => _posIndex; }

    public int[] InnTileUIDList { get => _innTileUidList; }
    public sbyte UnlockStep { get => _unlockStep; }
    public sbyte OwnedStep { get => _ownedStep; }
    public sbyte BoughtStep { get => _boughtStep; }
    public bool IsRoomSpace { get => _isRoomSpace; }



    // 객체 생성, Spawn시에 실행
    public TileSpace Init(TileSpaceData baseData, bool isInLobby)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _campType = baseData.campType;
        _posIndex = baseData.tilePos;
        _isInLobby = isInLobby;

        _settableRooms = null;
        _settableFacils = null;

        // Runs after the fields above are copied, because the unlock and purchase steps read
        // _posIndex and _uName.
        InitInnTileInfoForThisSpace(baseData, isInLobby);

        return this;
    }

    private void InitInnTileInfoForThisSpace(TileSpaceData baseData, bool isInLobby)
    {
        // Order matters: InitPurchasedInfo reads _defaultBought set by InitUnlockInfo, and both
        // tile builders read _innTileUidList and the step counters.
        InitInnTileUidList(baseData);
        InitUnlockInfo(baseData);
        InitPurchasedInfo();
        if (isInLobby) { InitSettableInnTilesForInLobby(); }
        else { InitCurSetInnTileForStage(); }
    }
    private void InitInnTileUidList(TileSpaceData baseData)
    {
        // 전체 전시가능한 방 타일의 UID 채움
        string[] tileNames = baseData.GetAllTileNames;
        int roomCount = 0, i = 0;
        // Names are counted until the first null or empty one, so any name after a gap is ignored.
        foreach (var roomName in tileNames)
        {
            if (string.IsNullOrEmpty(roomName))
                break;
            roomCount++;
        }

        // The space type comes from whether the first name resolves to a room definition; if not,
        // every name is looked up as a facility.
        this._isRoomSpace = TableDataManager.Instance.FindRoomTileData(tileNames[0]) != null;
        // 객실 개수 * 3 => 아이템 하나당 3렙 보유
        _innTileUidList = new int[roomCount * 3];


        // Lv1,2,3,4의 각 객체에 대한 Uid를 5, 6, 7, ... 이런식으로 배정됨.
        // 여러 Space에 동일한 객체가 배정되면 같은 UID를 가짐.
        foreach (var roomName in tileNames)
        {
            if (string.IsNullOrEmpty(roomName))
                break;

            int roomDefUid = this._isRoomSpace ? TableDataManager.Instance.FindRoomTileData(roomName).uid : TableDataManager.Instance.FindFacilTileData(roomName).uid;
            // Example: names A (uid 10) and B (uid 20) give [10, 11, 12, 20, 21, 22], so steps 1
            // to 3 are A's levels and steps 4 to 6 are B's.
            for (int j = 0; j < 3; j++)
            {
                _innTileUidList[i] = roomDefUid + j;
                i++;
            }
        }
    }
    private void InitUnlockInfo(TileSpaceData baseData)
    {
        _justUnlockStep = 0;
        var stageNums = baseData.GetOpenStageNums;
        for (int i = stageNums.Length - 1; i >= 0; i--) // 0부터 하면 잠겨짐
        {
            // Scanning from the highest tier down, the first tier whose open stage has been
            // reached decides the step; if no tier has been reached, _unlockStep keeps its current
            // value.
            if (stageNums[i] <= RecordDataManager.Instance.CurStageNum)
            {
                // 여기서 UnlockStep을 설정함
                // diffStage 개념은 InitStage나 InitEvenPurchase에서 실행됨
                int diffStageNum = RecordDataManager.Instance.CurStageNum - stageNums[i];
                sbyte openStageNum = (sbyte)Math.Min(diffStageNum, 2);
                // Example: open stages [1, 5, 99, 99] at stage 6 pick index 1 with diff 1, giving
                // step 1*3 + 1 + 1 = 5, the second level of the second tile; each later stage adds
                // one step until that tile's third level.
                _unlockStep = (sbyte)(i * 3 + openStageNum + 1);

                if (_posIndex == 6 || _posIndex == 7)
                {
                    if (RecordDataManager.Instance.CurStageNum >= 17)
                    {
                        _defaultBought = true;
                    }
                }

                if (diffStageNum == 0) // 방금 오픈됨
                    _justUnlockStep = _unlockStep;

                break;
            }
        }
    }
    private void InitPurchasedInfo()
    {
        // The record is a tuple of owned and bought steps keyed by this space's name.
        bool isSuccessToGetPurchaseInfo = RecordDataManager.Instance.PurchaseInfoOnSpaces.TryGetValue(_uName, out (sbyte ownedStep, sbyte boughtStep) value);
        if (!isSuccessToGetPurchaseInfo) // 구매가 안되었을 경우 = 튜토리얼이 지금 다 열려있으니까
        {
            Debug.Log("Error - Failed to Get PurchaseInfo");
            // Without a record the space starts with nothing owned or bought, and the
            // default-bought rule below is skipped.
            _ownedStep = 0;
            _boughtStep = 0;
            return;
        }

        this._ownedStep = value.ownedStep;
        this._boughtStep = value.boughtStep;
        // A default-bought space that owns nothing is raised to one owned and one bought step.
        if (_ownedStep == 0 && _defaultBought)
        {
            _ownedStep = 1;
            _boughtStep = 1;
        }
    }

    private void InitSettableInnTilesForInLobby()
    {
        _settableRooms = new List<RoomTile>();
        _settableFacils = new List<FacilTile>();
        this._curSetRoom = null;
        this._curSetFacil = null;

        // Example: owned 2, unlock 4 and bought 3 give entries for steps 2, 3 and 4, and _setIndex
        // 1 selects step 3; only the list matching the space type is filled, and step 0 becomes a
        // null entry because no tile exists there.
        for (int i = _ownedStep; i <= _unlockStep; i++)
        {
            if (this._isRoomSpace)
            {
                if (i == 0)
                {
                    _settableRooms.Add(null); // 0단계 방 없음
                    continue;
                }

                // Lv1은 _innTileUIDList[0-1]임
                int targetUID = _innTileUidList[i - 1];
                RoomTileData definedTile = TableDataManager.Instance.FindRoomTileData(targetUID);
                _settableRooms.Add(new RoomTile().InitOnIntermission(definedTile, _campType));
            }
            else
            {
                if (i == 0)
                {
                    _settableFacils.Add(null); // 0단계 방 없음
                    continue;
                }

                // Lv1은 _innTileUIDList[0-1]임
                int targetUID = _innTileUidList[i - 1];
                FacilTileData definedTile = TableDataManager.Instance.FindFacilTileData(targetUID);
                _settableFacils.Add(new FacilTile().InitOnIntermission(definedTile, _campType));
            }
        }

        // The list starts at _ownedStep, so this difference indexes the entry of the bought step.
        _setIndex = (sbyte)(_boughtStep - _ownedStep);
    }
    /// <summary>
    /// Logs the UID list and the settable tiles of this space for checking its state.
    /// </summary>
    private void ShowDebugLogForCheckSettableInfos()
    {
        Debug.Log($"[TileSpace] {_uName} / OS {_ownedStep} US {_unlockStep}");
        string str = $"[TileSpace] {_uName} ";
        if (_isRoomSpace) // Room
        {
            str += $"<R1> ";
            foreach (int intUID in _innTileUidList)
            {
                str += $"{intUID} / ";
            }
        }
        else
        {
            str += $"<F1> ";
            foreach (int intUID in _innTileUidList)
            {
                str += $"{intUID} / ";
            }
        }

        Debug.Log(str);

        string strh = $"[TileSpace] {_uName} ";
        if (_isRoomSpace) // Room
        {
            strh += $"<R2> ";
            foreach (var roomTile in _settableRooms)
            {
                strh += $"({roomTile?.UID}){roomTile?.UName} / ";
            }
        }
        else
        {
            strh += $"<F2> ";
            foreach (var facilTile in _settableFacils)
            {
                strh += $"({facilTile?.UID}){facilTile?.UName} / ";
            }
        }

        Debug.Log(strh);
    }


    // StageSatrt시점인 FreeMode에만 실행됨
    private void InitCurSetInnTileForStage()
    {
        _settableRooms = null;
        _settableFacils = null;
        _curSetRoom = null;
        _curSetFacil = null;

        _setIndex = -1; // Stage에서는 사용하지 않음
        // Only the bought step is built as an object placed at _posIndex; with nothing bought both
        // current tiles stay null.
        if (_boughtStep == 0)
            return;

        // Lv1은 _innTileUIDList[0-1]임
        int targetUID = _innTileUidList[_boughtStep - 1];
        RoomTileData definedTile;
        if (_isRoomSpace)
        {
            definedTile = TableDataManager.Instance.FindRoomTileData(targetUID);
            this._curSetRoom = new RoomTile().InitOnStage(definedTile, _campType, _posIndex);
        }
        else
        {
            FacilTileData definedFacil = TableDataManager.Instance.FindFacilTileData(targetUID);
            this._curSetFacil = new FacilTile().InitOnStage(definedFacil, _campType, _posIndex);
        }
    }



    public void InitForLoadInLobby()
	{
	}

    public void InitForReloadInLobby()
    {
    }

	public void BuyInnTile()
    {
        if (!_isNextPurchasable)
            return;

        // Moving _setIndex with _boughtStep keeps CurSetRoomTile and CurSetFacilTile on the newly
        // bought step.
        _boughtStep++;
        _setIndex++;

		InnTileManager.Instance.UpdatePurchasedInfos(this);
    }
    /// <summary>
    /// Checks run in order: tutorial lock, lobby only, not already at the last level, next step
    /// within _unlockStep, and for room spaces the hide-closed rule.
    /// </summary>
    private bool _isNextPurchasable // 구매로 다음 슬롯이 열린 것인가?
    {
        get
        {
            if (_isTutorialLock)
                return false;

            if (!_isInLobby)
                return false; // InLobby가 아니면 구매는 불가능함

			if (_boughtStep == _innTileUidList.Length)
				return false; // 최대보유 상태에서는 구매 불가능

			if (_boughtStep + 1 > _unlockStep)
                return false; // UnlockStep을 벗어나면 불가능함

            if (_isRoomSpace && NeedsToSetHideClosed)
                return false;

            return true;
        }
    }
    public void RefundInnTile()
    {
        if (!_isRefundable)
            return;

		// _setIndex drops with _boughtStep so the current tile moves back one entry in the
		// settable list.
		_boughtStep--;
        _setIndex--;

		InnTileManager.Instance.UpdatePurchasedInfos(this);
	}
	private bool _isRefundable // 환불로 슬롯이 사라진 것인가?
    {
        get
        {
            if (!_isInLobby)
                return false; // InLobby가 아니면 구매는 불가능함

			// Only steps bought beyond _ownedStep can be refunded, so steps already owned stay in
			// place.
			if (_boughtStep - 1 < _ownedStep)
                return false; // OwnedStep에 도달한 상태에서는 환불 불가능

			return true;
		}
	}
    public bool IsRefundable { get => _isRefundable; }



    public RoomTile CurSetRoomTile
    {
        // In the lobby the tile comes from the settable list at _setIndex, which is the null
        // step-0 entry when nothing is bought; on a stage it is the single object built by
        // InitCurSetInnTileForStage.
        get => _isInLobby && _isRoomSpace ? _settableRooms[_setIndex] : _curSetRoom;
	}
    public FacilTile CurSetFacilTile
    {
        get => _isInLobby && !IsRoomSpace ? _settableFacils[_setIndex] : _curSetFacil;
	}

    public bool NeedsToSetHideClosed
    {
        get
        {
            int posIdx = this._posIndex;
            // Only positions 6, 7 and 12 are affected: with
            // CommonMethods.IsSplitIntoRoomInDormitory set only 12 needs hiding, otherwise only 6
            // and 7 do.
            switch (posIdx)
            {
                case 6 or 7 or 12: // 숙박동 가려막기 스페이스
                {
                    if (CommonMethods.IsSplitIntoRoomInDormitory)
                    {
                        if (this._posIndex != 12)
                            return false;

                        return true;
                    }
                    else
                    {
                        if (this._posIndex != 12)
                            return true; // 소라동이 마지막 추가타일임(이때는 Split을 안했음)

                        return false;
                    }

                }
            }

            return false;
        }
    }

    public bool HasBoughtTile(string tileUName)
    {
        int tileUID;
        // A name with no matching definition resolves to 0 and gives false.
        tileUID = this._isRoomSpace ? TableDataManager.Instance.FindRoomTileData(tileUName)?.uid ?? 0 : TableDataManager.Instance.FindFacilTileData(tileUName)?.uid ?? 0;
        if (tileUID == 0)
            return false;

        // Only the first UID of each named tile equals its definition uid, so a match means that
        // tile's first level is bought; with [10, 11, 12, 20, 21, 22], tile 20 needs at least four
        // bought steps.
        for (int i = 0; i < this._boughtStep; i++)
        {
            if (this._innTileUidList[i] == tileUID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The entry after _setIndex is the next step to buy; null when no purchase is allowed or the
    /// space is of the other type.
    /// </summary>
    public RoomTile PurchasableRoomTile => _isNextPurchasable && _isRoomSpace ? _settableRooms[_setIndex + 1] : null;
    public FacilTile PurchasableFacilTile => _isNextPurchasable && !_isRoomSpace ? _settableFacils[_setIndex + 1] : null;



    // 오픈 시점이 이번주인 경우만 반환함 ("새로운 오픈"임), _isNextPurchasable는 구매로 오픈된 것임.
    // The settable lists start at _ownedStep, so the step just opened sits at _justUnlockStep - _ownedStep.
    public RoomTile NewUnlockedRoomTileOnThisWeek => _isRoomSpace && (_justUnlockStep != 0) ? _settableRooms[_justUnlockStep - _ownedStep] : null;
    public FacilTile NewUnlockedFacilTileOnThisWeek => !_isRoomSpace && (_justUnlockStep != 0) ? _settableFacils[_justUnlockStep - _ownedStep] : null;
    /// <summary>
    /// True when a step opened on the current stage, as set in InitUnlockInfo.
    /// </summary>
    public bool HasNewUnlockedOnThisWeek => _justUnlockStep != 0;


    /// <summary>
    /// True only when nothing is placed yet and the next buyable tile has the given name.
    /// </summary>
    public bool IsJustOpenedWithName(string tileUName)
    {
        if (this._isRoomSpace)
        {
            // 자연스러운 오픈인가?
            if (this.CurSetRoomTile != null)
                return false;
			if (this.PurchasableRoomTile == null)
				return false;
			return this.PurchasableRoomTile.UName == tileUName;
        }

		if (this.CurSetFacilTile != null)
			return false;
		if (this.PurchasableFacilTile == null)
			return false;
		return this.PurchasableFacilTile.UName == tileUName;
	}


	public bool IsJustOpened
    {
		get
		{
			// 자연스러운 오픈인가?
			if (this._isRoomSpace)
				return this.CurSetRoomTile == null && this.PurchasableRoomTile != null;
			return this.CurSetFacilTile == null && this.PurchasableFacilTile != null;
		}
	}
    /// <summary>
    /// True when nothing is placed and nothing can be bought, which also covers the tutorial lock
    /// and being on a stage.
    /// </summary>
    public bool IsAllLocked
    {
        get
        {
            if (this._isRoomSpace)
                return this.CurSetRoomTile == null && this.PurchasableRoomTile == null;
            return this.CurSetFacilTile == null && this.PurchasableFacilTile == null;
        }
    }
    /// <summary>
    /// True when either the room slot or the facility slot currently holds a tile.
    /// </summary>
    public bool HasCurInnTile => this.CurSetRoomTile != null || this.CurSetFacilTile != null;


    public (int, int) GetTierAndLevelOfPurchasable
    {
        get
        {
            if (!_isNextPurchasable)
                return (-1, -1);

            // Converts the next step to a tier of three levels; bought 3 makes step 4, DivRem
            // gives 1 remainder 1, so tier 2 level 1, while step 6 gives 2 remainder 0, read as
            // tier 2 level 3.
            int tier = Math.DivRem(_boughtStep + 1, 3, out var level);
            tier = level == 0 ? tier : tier + 1;
            level = level == 0 ? 3 : level;

            return (tier, level);
        }
    }
    public (int, int) GetTierAndLevelOfSet
    {
        get
        {
            if (_boughtStep == 0)
                return (-1, -1);

            // Same conversion applied to the bought step itself, with (-1, -1) when nothing is
            // bought.
            int tier = Math.DivRem(_boughtStep, 3, out var level);
            tier = level == 0 ? tier : tier + 1;
            level = level == 0 ? 3 : level;

            return (tier, level);
        }
    }
    public bool HasBoughtThisWeek
    {
        get
        {
            // Any step bought past _ownedStep counts as a purchase made this week.
            return _ownedStep < _boughtStep;
        }
    }

    public bool HasPurchasableThisWeek => _isNextPurchasable;
    public bool HasRestrictByStoryEvent
    {
        get
        {
            // Only the exact runtime type FM_TileSpace skips the story-event check.
            if (this.GetType() == typeof(FM_TileSpace))
                return false;

            return InnEventManager.Instance.HasRestrictByStoryEvent(_posIndex, _boughtStep, _ownedStep, _unlockStep, (int)_campType);
        }
    }
    /// <summary>
    /// While a tutorial lock applies, the space is never reported as fully bought.
    /// </summary>
    public bool IsMaxBought => _boughtStep == _innTileUidList.Length && !_isTutorialLock;
    /// <summary>
    /// True when nothing is owned and no step can be bought right now.
    /// </summary>
    public bool HasNoTileAndNoUnlocked => _ownedStep == 0 && !_isNextPurchasable;


    /// <summary>
    /// Caps purchases by stage: one bought step before stage 5, two before stage 10, three before
    /// stage 13, and no tutorial cap after that.
    /// </summary>
    private bool _isTutorialLock
    {
        get
        {
            if (this._boughtStep >= 1 && RecordDataManager.Instance.CurStageNum < 5)
                return true;
            if (this._boughtStep >= 2 && RecordDataManager.Instance.CurStageNum < 10)
                return true;
            if (this._boughtStep >= 3 && RecordDataManager.Instance.CurStageNum < 13)
                return true;
            return false;
        }
    }

    public bool HasBonusSkillOnThisSpace(int skillUID)
    {
        if (_isRoomSpace)
            return false;

        // Every bought facility step is checked, not only the current one, so bonuses of earlier
        // levels still count.
        for (int i = 0; i < this._boughtStep; i++)
        {
            var tileData = TableDataManager.Instance.FindFacilTileData(_innTileUidList[i]);
            if (tileData.bonusType == FacilBonus.SKILL && tileData.bonusParam == skillUID)
                return true;
        }
        return false;
    }
    public int GetCountBonusWorkerOnThisSpace(int intWokrerType)
    {
        if (_isRoomSpace)
            return 0;

        var nResult = 0;
        // Example: if two of three bought steps carry a MAX_AP bonus for this worker type, the
        // result is 2.
        for (int i = 0; i < this._boughtStep; i++)
        {
            var tileData = TableDataManager.Instance.FindFacilTileData(_innTileUidList[i]);
            if (tileData.bonusType == FacilBonus.MAX_AP && tileData.bonusParam == intWokrerType)
                nResult = nResult + 1;
        }
        
        return nResult;
    }
}
