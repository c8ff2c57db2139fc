/*
 * Keeps the inn's tile spaces and the room and facility tiles placed on them. In the lobby it
 * serves buying, refunding and board previews; in a stage it picks rooms and facilities for
 * visitors. Lobby init copies per-space purchase steps from RecordDataManager, closes the
 * dormitory spaces and banks their cost as refund tokens, builds one TileSpace per stored entry,
 * then hands the spaces back to the record. Stage init rebuilds the spaces, or a fixed set of
 * FM_TileSpace in free mode, and flattens the placed tiles into _ownedRooms and _ownedFacils,
 * which the visitor draws read. Affordability checks read current tokens, fame tiers and ability
 * levels from LobbyManager's InnStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 로비에서 타일 슬롯 데이터들 관리
/// </summary>
public class InnTileManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for the lazily created singleton; only the Instance getter assigns it.
    /// </summary>
    private static InnTileManager _instance;
    public static InnTileManager Instance
    {
        get
        {
            // Unity's overloaded equality also treats a destroyed component as null. After the
            // object is destroyed, the next access builds a fresh manager with all lists unset.
            if (_instance == null)
            {
                var newObj = new GameObject("~InnTileManager");
                _instance = newObj.AddComponent<InnTileManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Both lobby inits clear this flag and only SetFreeModeFlag sets it, so InitOnEnterStageFM
    /// relies on the caller setting it. When it is set, the worker-bonus sum returns 0 and tutorial
    /// overrides are off. CurPeriod then reads FM_StageManager, and FindFmTileSpace answers.
    /// </summary>
    private bool _isFreeMode;

    /// <summary>
    /// Built only by SetTileSpacesFM; outside free mode it stays null or keeps whatever an earlier
    /// free-mode stage left.
    /// </summary>
    private List<FM_TileSpace> _fmTileSpaces;
    /// <summary>
    /// Rebuilt from scratch by every lobby or stage init, one space per entry in
    /// _purchaseInfoOnSpaces.
    /// </summary>
    private List<TileSpace> _tileSpaces;
    /// <summary>
    /// Flat lists of tiles placed on spaces, created by MakeOwnedTilesList on stage entry. Until
    /// that first runs they are null. Several lookups below use that null to fall back to reading
    /// _tileSpaces.
    /// </summary>
    private List<RoomTile> _ownedRooms;
    private List<FacilTile> _ownedFacils;
    /// <summary>
    /// Camp tokens owed back for dormitory levels closed at lobby init;
    /// GetRefundTokenNumForDormitory reads and zeroes them.
    /// </summary>
    private int _refundTokenNum_DormitoryS;
    private int _refundTokenNum_DormitoryM;
    private Dictionary<string, (sbyte, sbyte)> _purchaseInfoOnSpaces; // 저장키(UName) : (Item1 = 보유 단계, Item2 = 구매 단계)


    //----------------------------
    // Public Methods for Init
    // - Lobby
    //----------------------------
    public void InitForNewWeekInLobby()
    {
        // Order matters: saved steps are loaded before the dormitory keys are read and zeroed.
        // Spaces are built after that and then handed to RecordDataManager.
        _isFreeMode = false;
        InitPurchaseInfoByRecordData();
        CloseDomitoryAndCalculateRefundTokens();
        SetTileSpaces(true);

        RecordTileSpaceInfosForStage();
    }
    public void InitOnLoadSavedataInLobby(bool isInLobby = false)
    {
        // Runs the same four steps as the new-week init when a save is loaded in the lobby.
        _isFreeMode = false;
        InitPurchaseInfoByRecordData(isInLobby);
        CloseDomitoryAndCalculateRefundTokens();
        SetTileSpaces(true);

        RecordTileSpaceInfosForStage();
    }
    private void InitPurchaseInfoByRecordData(bool isInLobby = false)
    {
        // Merges the saved steps into _purchaseInfoOnSpaces. A null or empty dictionary is
        // replaced with a new one. A filled one is kept, so keys absent from the record survive,
        // and matching keys are overwritten.
        var refRecordData = RecordDataManager.Instance.PurchaseInfoOnSpaces;

        if (_purchaseInfoOnSpaces == null || _purchaseInfoOnSpaces.Count == 0) 
            _purchaseInfoOnSpaces = new Dictionary<string, (sbyte, sbyte)>();
        for(int i = 0; i < refRecordData.Count; i++)
        {
            var key = refRecordData.Keys.ToArray()[i];
            // Copied as the same (owned step, bought step) pair order the field uses.
            var value = (refRecordData[key].Item1, refRecordData[key].Item2);

            if (_purchaseInfoOnSpaces.ContainsKey(key))
                _purchaseInfoOnSpaces[key] = value;
            else
                _purchaseInfoOnSpaces.Add(key, value);
        }
    }
    private void SetTileSpaces(bool isInLobby)
    {
        // Creates one TileSpace per purchase-info entry with consecutive UIDs starting at
        // DIConstants.TileSpacesUID_First; 26 entries give UIDs First through First+25. Only the
        // entry count is used here, so the table must hold a space for every UID in that range.
        _tileSpaces = new List<TileSpace>();

        for (int i = 0; i < _purchaseInfoOnSpaces.Count; ++i)
        {
            var targetUID = DIConstants.TileSpacesUID_First + i;
            var findData = TableDataManager.Instance.FindTileSpaceData(targetUID);
            _tileSpaces.Add(new TileSpace().Init(findData, isInLobby));
        }
    }

    /// <summary>
    /// Becomes true as soon as one space offers a tile passing every CheckEnoughToBuy test. A
    /// space's purchasable room is tested before its purchasable facility, and the first hit is
    /// logged.
    /// </summary>
    public bool HasPurchasableTileInLobby
    {
        get
        {
            foreach(var space in _tileSpaces)
            {
                if (space.PurchasableRoomTile != null && CheckEnoughToBuy(space.PurchasableRoomTile))
                {
                    Debug.Log($"[구매가능객실] {space.PurchasableRoomTile.L10N_Name}({space.PurchasableRoomTile.UName})");
                    return true;
                }
                else if (space.PurchasableFacilTile != null && CheckEnoughToBuy(space.PurchasableFacilTile))
                {
                    Debug.Log($"[구매가능시설] {space.PurchasableFacilTile.L10N_Name}");
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// True if any space reports a purchase made this week, the same condition the refund methods
    /// require.
    /// </summary>
    public bool HasRefundableTileInLobby
    {
        get
        {
            foreach (var space in _tileSpaces)
            {
                if (space.HasBoughtThisWeek)
                    return true;
            }
            return false;
        }
    }




    #region[Public Methods for InnTiles]
    //-------------------------------
    // Public Methods for InnTiles
    //-------------------------------
    public bool CheckEnoughToBuy(RoomTile targetRoom)
    {
        // Runs the checks in order and stops at the first failure: camp token, common token, camp
        // fame tier, then operation, service and food levels. Each test passes when the
        // requirement is at most the current value, so equal counts as enough.
        if (!HasEnoughCampTokenToBuy(targetRoom))
            return false;
        if (!HasEnoughAllTokenToBuy(targetRoom))
            return false;
        if (!HasEnoughFameTierToBuy(targetRoom))
            return false;
        if (!HasEnoughAbilOperLvToBuy(targetRoom))
            return false;
        if (!HasEnoughAbilServLvToBuy(targetRoom))
            return false;
        if (!HasEnoughAbilFoodLvToBuy(targetRoom))
            return false;

        return true;
    }
    /// <summary>
    /// Same unlock tests without the two token costs, for when only requirements, not
    /// affordability, matter.
    /// </summary>
    public bool CheckEnoughToBuyExceptTokens(RoomTile targetRoom)
    {
        if (!HasEnoughFameTierToBuy(targetRoom))
            return false;
        if (!HasEnoughAbilOperLvToBuy(targetRoom))
            return false;
        if (!HasEnoughAbilServLvToBuy(targetRoom))
            return false;
        if (!HasEnoughAbilFoodLvToBuy(targetRoom))
            return false;

        return true;
    }
    public bool HasEnoughCampTokenToBuy(RoomTile targetRoom)
    {
        // Mountain rooms read the mountain token count; every other camp value, seaside included,
        // reads the sea count. Example: a cost of 3 against 2 mountain tokens fails.
        var campToken = targetRoom.PossibleCamp == CampType.MOUNTAIN ?
                LobbyManager.Instance.InnStatus.CurTokenMou : LobbyManager.Instance.InnStatus.CurTokenSea;
        if (targetRoom.CostCampToken > campToken)
            return false;
        return true;
    }
    public bool HasEnoughAllTokenToBuy(RoomTile targetRoom)
    {
        // CostGoldToken is compared with the shared CurTokenAll pool whatever the camp.
        if (targetRoom.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll)
            return false;
        return true;
    }
    public bool HasEnoughFameTierToBuy(RoomTile targetRoom)
    {
        // Fame tier comes from the lobby stat of the room's camp, with the same mountain/other
        // split as the token check.
        var curFameTier = targetRoom.PossibleCamp == CampType.MOUNTAIN ?
                LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier;
        if (targetRoom.NeedFameTier > curFameTier)
            return false;
        return true;
    }
    public bool HasEnoughAbilOperLvToBuy(RoomTile targetRoom)
    {
        // Ability checks ignore camp and compare with the inn-wide levels.
        if (targetRoom.NeedOperLv > LobbyManager.Instance.InnStatus.CurAbility_OperLV)
            return false;
        return true;
    }
    public bool HasEnoughAbilServLvToBuy(RoomTile targetRoom)
    {
        if (targetRoom.NeedServLv > LobbyManager.Instance.InnStatus.CurAbility_ServLV)
            return false;
        return true;
    }
    public bool HasEnoughAbilFoodLvToBuy(RoomTile targetRoom)
    {
        if (targetRoom.NeedFoodLv > LobbyManager.Instance.InnStatus.CurAbility_FoodLV)
            return false;
        return true;
    }

    /// <summary>
    /// The facility overloads repeat the room rules field for field, so a rule change has to be
    /// made in both sets.
    /// </summary>
    public bool CheckEnoughToBuy(FacilTile targetFacil)
    {
        if (!HasEnoughCampTokenToBuy(targetFacil))
            return false;
        if (!HasEnoughAllTokenToBuy(targetFacil))
            return false;
        if (!HasEnoughFameTierToBuy(targetFacil))
            return false;
        if (!HasEnoughAbilOperLvToBuy(targetFacil))
            return false;
        if (!HasEnoughAbilServLvToBuy(targetFacil))
            return false;
        if (!HasEnoughAbilFoodLvToBuy(targetFacil))
            return false;

        return true;
    }
    public bool CheckEnoughToBuyExceptTokens(FacilTile targetFacil)
    {
        if (!HasEnoughFameTierToBuy(targetFacil))
            return false;
        if (!HasEnoughAbilOperLvToBuy(targetFacil))
            return false;
        if (!HasEnoughAbilServLvToBuy(targetFacil))
            return false;
        if (!HasEnoughAbilFoodLvToBuy(targetFacil))
            return false;

        return true;
    }
    public bool HasEnoughCampTokenToBuy(FacilTile targetFacil)
    {
        var campToken = targetFacil.PossibleCamp == CampType.MOUNTAIN ?
                LobbyManager.Instance.InnStatus.CurTokenMou : LobbyManager.Instance.InnStatus.CurTokenSea;
        if (targetFacil.CostCampToken > campToken)
            return false;
        return true;
    }
    public bool HasEnoughAllTokenToBuy(FacilTile targetFacil)
    {
        if (targetFacil.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll)
            return false;
        return true;
    }
    public bool HasEnoughFameTierToBuy(FacilTile targetFacil)
    {
        var curFameTier = targetFacil.PossibleCamp == CampType.MOUNTAIN ?
                LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier;
        if (targetFacil.NeedFameTier > curFameTier)
            return false;
        return true;
    }
    public bool HasEnoughAbilOperLvToBuy(FacilTile targetFacil)
    {
        if (targetFacil.NeedOperLv > LobbyManager.Instance.InnStatus.CurAbility_OperLV)
            return false;
        return true;
    }
    public bool HasEnoughAbilServLvToBuy(FacilTile targetFacil)
    {
        if (targetFacil.NeedServLv > LobbyManager.Instance.InnStatus.CurAbility_ServLV)
            return false;
        return true;
    }
    public bool HasEnoughAbilFoodLvToBuy(FacilTile targetFacil)
    {
        if (targetFacil.NeedFoodLv > LobbyManager.Instance.InnStatus.CurAbility_FoodLV)
            return false;
        return true;
    }


    public void BuyFacilityTileInHand(RoomTile targetRoom)
    {
        // Re-checks affordability so nothing is spent on a tile that is not affordable; the call
        // then returns silently.
        if (!CheckEnoughToBuy(targetRoom))
            return;

        // 보유토큰 감소 + UI 갱신
        LobbyManager.Instance.SpendTokenForBuyTile(targetRoom);

        // The tile is placed in its PossibleCamp. Then the space whose purchasable room has the
        // same UName is marked bought; that space must exist, since Find's result is used
        // directly.
        targetRoom.PlaceTileOnBoard(targetRoom.PossibleCamp);
        _tileSpaces.Find(x => x.PurchasableRoomTile?.UName == targetRoom.UName)
                   .BuyInnTile();

        // BelongingCamp is read after placement, so the refreshed list is the camp the tile now
        // sits in.
        if (targetRoom.BelongingCamp == CampType.MOUNTAIN)
            LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshRoomTilesList();
        else
            LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshRoomTilesList();

        // The tile count changed, so the current theme's expand-space goal is re-evaluated after
        // every buy.
        RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();
    }
    public void BuyFacilityTileInHand(FacilTile targetFacil)
    {
        if (!CheckEnoughToBuy(targetFacil))
            return;

        // 보유토큰 감소 + UI 갱신
        LobbyManager.Instance.SpendTokenForBuyTile(targetFacil);

        targetFacil.PlaceTileOnBoard(targetFacil.PossibleCamp);
        _tileSpaces.Find(x => x.PurchasableFacilTile?.UName == targetFacil.UName)
                   .BuyInnTile();

        if (targetFacil.BelongingCamp == CampType.MOUNTAIN)
            LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshFacilTilesList();
        else
            LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshFacilTilesList();

        RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();
    }
    public void RefundFacilityTileInHand(RoomTile targetRoom)
    {
        Debug.Log("TRY TO REFUND ROOM");
        // Only a purchase made this week can be undone; older placements return with no effect.
        if (!targetRoom.RefTileSpace.HasBoughtThisWeek)
            return;

        // 보유토큰 증가 + UI 갱신
        // 커먼토큰 -> 캠프토큰 -> 커먼토큰 순서로 진행
        LobbyManager.Instance.GetTokenForRefundTile(targetRoom.CostCampToken, targetRoom.CostGoldToken, targetRoom.PossibleCamp);

        // 시설화면에서 객실 철거 시 해당 카테고리 UI 갱신을 위함
        var belongingCampType = targetRoom.BelongingCamp;

        // 시설 ID 변경 -> 객실 손님 업데이트 전에 처리 (이전에는 객실 손님 업데이트 후 B02/DomitoryS로 처리했음)
        targetRoom.ReturnTileToHand();

        // The space is found through its current room tile after ReturnTileToHand. The space must
        // therefore still point at this tile until RefundInnTile runs on it.
        _tileSpaces.Find(x => x.CurSetRoomTile?.UName == targetRoom.UName)
                   .RefundInnTile();


        // Uses the camp captured before the tile was returned.
        if (belongingCampType == CampType.MOUNTAIN)
            LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshRoomTilesList();
        else
            LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshRoomTilesList();

        RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();
    }
    public void RefundFacilityTileInHand(FacilTile targetFacil)
    {
        Debug.Log("TRY TO REFUND FACIL");
        if (!targetFacil.RefTileSpace.HasBoughtThisWeek)
            return;

        // 보유토큰 증가 + UI 갱신
        // 커먼토큰 -> 캠프토큰 -> 커먼토큰 순서로 진행
        LobbyManager.Instance.GetTokenForRefundTile(targetFacil.CostCampToken, targetFacil.CostGoldToken, targetFacil.PossibleCamp);

        // 시설화면에서 시설 철거 시 해당 카테고리 UI 갱신을 위함
        var belongingCampType = targetFacil.BelongingCamp;

        // Returned to hand before the space lookup, matching the room refund's order.
        targetFacil.ReturnTileToHand();

        _tileSpaces.Find(x => x.CurSetFacilTile?.UName == targetFacil.UName)
                   .RefundInnTile();


        if (belongingCampType == CampType.MOUNTAIN)
            LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RefreshFacilTilesList();
        else
            LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.RefreshFacilTilesList();

        RecordDataManager.Instance.CurThemeInfo.CheckGoal_ExpandTileSpace();
    }

    public void RecordTileSpaceInfosForStage()
    {
        // Both lobby inits end with this call, so the record holds the spaces as built after the
        // dormitory close.
        RecordDataManager.Instance.RecordPurchasedInnTileInfos(_tileSpaces);
        
    }
    #endregion


    #region[Public Methods for Init On Stage]
    //----------------------------
    // Public Methods for Init
    // - Stage
    //----------------------------
    public void InitOnEnterStage()
    {
        // Stage entry reloads saved steps and rebuilds spaces with isInLobby false, then flattens
        // the placed tiles. The dormitory close step does not run here.
        InitPurchaseInfoByRecordData();
        SetTileSpaces(false);
        MakeOwnedTilesList(false);
    }
    public void InitOnEnterStageFM()
    {
        // Free mode ignores saved purchase info. It builds the fixed FM spaces and lists their
        // placed tiles. SetFreeModeFlag is a separate call.
        SetTileSpacesFM();
        MakeOwnedTilesList(true);
    }


    public void RefreshTilesListFmOnNextWeek()
    {
        // Owned lists are rebuilt from the FM spaces before both camps' stage stats are told to
        // update for the new week.
        MakeOwnedTilesList(true);

        InnManagerOnStage.Instance.CampStat_Mou.UpdateTileInfosWhenNewWeekOnFM();
        InnManagerOnStage.Instance.CampStat_Sea.UpdateTileInfosWhenNewWeekOnFM();
    }

    private void SetTileSpacesFM()
    {
        _fmTileSpaces = new List<FM_TileSpace>();

        Debug.Log("Set TileSpaces for FreeMode - Hard-coded");
        // Always exactly 26 spaces with consecutive UIDs from TileSpacesUID_First, whatever the
        // purchase info holds.
        for (int i = 0; i < 26; ++i)
        {
            var targetUID = DIConstants.TileSpacesUID_First + i;
            var findData = TableDataManager.Instance.FindTileSpaceData(targetUID);
            _fmTileSpaces.Add(new FM_TileSpace().Init(findData));
        }
    }

    /// <summary>
    /// Replaces both owned lists and fills them from the space list the flag selects, which must
    /// already be built. A room space contributes its current room tile and any other space its
    /// current facility tile. Empty spaces contribute nothing.
    /// </summary>
    private void MakeOwnedTilesList(bool isFreeMode)
    {
        // 공간(RoomTile / FacilTile)과는 별개로 소유중인 영속 시설 타일 인스턴스를 담는 리스트
        // isFreeMode일 경우 _tileSpaces -> _fmTileSpaces로 변경
        _ownedRooms = new List<RoomTile>();
        _ownedFacils = new List<FacilTile>();

        if (!isFreeMode)
        {
            foreach (var space in _tileSpaces)
            {
                if (space.IsRoomSpace)
                {
                    if (space.CurSetRoomTile != null)
                        _ownedRooms.Add(space.CurSetRoomTile);
                }
                else
                {
                    if (space.CurSetFacilTile != null)
                        _ownedFacils.Add(space.CurSetFacilTile);
                }
            }
        }
        else
        {
            foreach (var space in _fmTileSpaces)
            {
                if (space.IsRoomSpace)
                {
                    if (space.CurSetRoomTile != null)
                        _ownedRooms.Add(space.CurSetRoomTile);
                }
                else
                {
                    if (space.CurSetFacilTile != null)
                        _ownedFacils.Add(space.CurSetFacilTile);
                }
            }
        }
    }

    public void AddOwnedInnTileLists_ConitnueFM(FM_TileSpace refTileSpace)
    {
        // Keeps the owned list in step with one changed FM space. Whatever tile was listed for the
        // same position and camp is removed, then the space's current tile is added unless already
        // listed. An emptied space therefore just drops its old tile.
        if (refTileSpace.IsRoomSpace)
        {
            // 혹시 모르니 항상 기존에 확실히 제거한 후 추가하는 식
            var removeTarget = _ownedRooms.Find(x => x.PosIndex == refTileSpace.PosIndex && x.BelongingCamp == refTileSpace.CampType);
            if (removeTarget != null)
                _ownedRooms.Remove(removeTarget);

            if (refTileSpace.CurSetRoomTile != null && !_ownedRooms.Contains(refTileSpace.CurSetRoomTile))
                _ownedRooms.Add(refTileSpace.CurSetRoomTile);
        }
        else
        {
            // 혹시 모르니 항상 기존에 확실히 제거한 후 추가하는 식
            var removeTarget = _ownedFacils.Find(x => x.PosIndex == refTileSpace.PosIndex && x.BelongingCamp == refTileSpace.CampType);
            if (removeTarget != null)
                _ownedFacils.Remove(removeTarget);

            if (refTileSpace.CurSetFacilTile != null && !_ownedFacils.Contains(refTileSpace.CurSetFacilTile))
                _ownedFacils.Add(refTileSpace.CurSetFacilTile);
        }
    }


    public RoomTile FindEmptyRoom(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        RoomTile result;

        // A room already reserved for this SpawnID wins and its reservation is consumed. Otherwise
        // the room type the visitor wants is tried, then a grade-weighted draw. Null means no room
        // qualified.
        if (_ownedRooms.Exists(x => x.ReservedSpawnIDs.Contains(visitor.SpawnID)))
        {
            result = _ownedRooms.Find(x => x.ReservedSpawnIDs.Contains(visitor.SpawnID));
            result?.RemoveReservedSpawnID(visitor.SpawnID);
        }
        else
        {
            result = SelectRoomByFacilIdToWantWithUnitHpn(visitor);
            if (result == null)
                result = SelectRoomByUnitGrade(visitor);
        }
        return result;
    }

    public void PickVisitorForRoyalSuiteRoom(List<CharacterInStage> allCandidates)
    {
        // For each empty royal room, one candidate from the same camp is reserved by a uniform
        // draw. If any candidate there is legendary, only legendary ones are drawn from, and camps
        // without candidates are skipped.
        var emptyRoyalSuites = _ownedRooms.FindAll(x => x.RoomType == RoomType.ROYAL && x.Visitors.Count == 0);
        // FindAll never returns null, so this exits only when no royal room is empty.
        if (emptyRoyalSuites?.Count == 0)
            return;

        for (int i = 0; i < emptyRoyalSuites.Count; ++i)
        {
            var filterCamp = allCandidates.FindAll(x => x.Camp == emptyRoyalSuites[i].BelongingCamp);
            if (filterCamp == null || filterCamp.Count == 0)
                continue;

            if (filterCamp.Exists(x => x.Grade == CharacterGrade.LEGENDARY))
                filterCamp = filterCamp.FindAll(x => x.Grade == CharacterGrade.LEGENDARY);

            var drawVisitor = UnityEngine.Random.Range(0, filterCamp.Count);
            emptyRoyalSuites[i].RecordSpawnIDForReserveingRoom(filterCamp[drawVisitor].SpawnID);
        }
    }
    public void PickVisitorForReservedRoomForStory(List<CharacterInStage> allCandidates)
    {
        // Story reservations apply only outside free mode and only for stage numbers 19 and 20.
        if (StageView.Instance.IsFreeMode) return;

        if (StageManager.Instance.CurWeekInitData.stageNumber == 19 || StageManager.Instance.CurWeekInitData.stageNumber == 20)
        {
            // The first mountain room with capacity 2 is reserved for each of the two named story
            // visitors present among the candidates. Without such a room, nothing is reserved.
            var mouDouble = _ownedRooms.Find(x => x.Capacity == 2 && x.BelongingCamp == CampType.MOUNTAIN);

            if (mouDouble == null)
            {
                Debug.Log("Not Valid Room For Stage 19 or 20");
                return;
            }

            foreach (var cis in allCandidates)
            {
                if(cis.UName == "chestnutR02" || cis.UName == "chestnutU01")
                {
                    mouDouble.RecordSpawnIDForReserveingRoom(cis.SpawnID);
                }
            }
        }
    }

    /// <summary>
    /// Candidates also exclude royal and NONE rooms and any room whose reservations block this
    /// visitor. Weight is given per room type, not per room; a room is then picked uniformly within
    /// the drawn type.
    /// </summary>
    private RoomTile SelectRoomByUnitGrade(CharacterInStage visitor)
    {
        // step 1. build candidate list, 
        // condition 1. camp
        // condition 2. isFull
        // condition 3. weight by unit grade

        // step 2. draw room by roomType
        List<RoomTile> candidateRooms = new List<RoomTile>();
        RoomTile resultRoom = null;

        // weight by unit grade, Index 0 = Common, 4 = Legendary, RoomType.NONE = 0
        int[] weightByGrade = CommonMethods.GetRoomWeightsByUnitGrade((int)visitor.Grade);

        Dictionary<string, int> weightDic = new Dictionary<string, int>();
        foreach(var room in _ownedRooms)
        {
            if (visitor.Camp == room.BelongingCamp
                && !room.IsFull && room.RoomType != RoomType.ROYAL && room.RoomType != RoomType.NONE
                && room.CheckUsableWithNoReserved(visitor.SpawnID))
            // default : 히트 안난 상태에서 그룹으로 체크인하는 경우, 각 room 중 CheckUsable 만족하는 애들 중에서 뽑아먹게 됨
            {
                candidateRooms.Add(room);
                // Each type is entered once, so three rooms of one type weigh the same as one.
                if (!weightDic.ContainsKey(room.RoomType.ToString()))
                    weightDic.Add(room.RoomType.ToString(), weightByGrade[(int)room.RoomType]);
            }
        }


        // No candidate room gives null, leaving the visitor without a room.
        if (weightDic.Count == 0)
            return resultRoom;

        // Cumulative draw: with types A at weight 30 and B at weight 10, the draw lies in 0..39.
        // Values 0 to 29 pick A (sum 30 > draw) and 30 to 39 pick B. A weight of 0 never passes
        // the test. Keys and Values enumerate in the same order, so index i is one entry.
        int drawRandom = UnityEngine.Random.Range(0, weightDic.Sum(x => x.Value));

        int sum = 0;
        RoomType drawedRoomType = RoomType.NONE;
        for (int i = 0; i < weightDic.Count; ++i)
        {
            sum += weightDic.Values.ElementAt(i);
            if (sum > drawRandom)
            {
                // Keys hold RoomType.ToString(), so parsing recovers the enum value.
                drawedRoomType = (RoomType)System.Enum.Parse(typeof(RoomType), weightDic.Keys.ElementAt(i));
                break;
            }
        }

        // step 3. re-order room by roomType with candidates
        candidateRooms = candidateRooms.FindAll(x => x.RoomType == drawedRoomType);

        // step 4. draw by candidateRooms[i]
        var drawRoom = UnityEngine.Random.Range(0, candidateRooms.Count);
        resultRoom = candidateRooms[drawRoom];

        return resultRoom;
    }

    /// <summary>
    /// Returns null, leaving the grade draw to the caller, when the camp cannot draw unique
    /// happenings this turn, or the visitor wants nothing. It also returns null when the visitor
    /// holds a reservation, wants an owned facility's BuildID, or wants "ALLROOM".
    /// </summary>
    private RoomTile SelectRoomByFacilIdToWantWithUnitHpn(CharacterInStage visitor)
    {
        // 히트케이스 초과해서 뽑으면 무조건 인연히트로 먼저 쓰다가 강제로 등급 히트가 날아가니까...
        if (!HappeningCaseManager.Instance.CanDrawUniqueHpnsOnThisTurn(visitor.Camp))
            return null;

        // 원하는 시설의 ID를 빈 문자열 아닌 값으로 만들고 타이밍에 뽑아내야함
        if (String.IsNullOrEmpty(visitor.FacilityIDToWant))
            return null;

        // 스토리에서 예약한 객실이 아직 비어 있지 않은 경우
        if (_ownedRooms.Exists(x => x.ReservedSpawnIDs.Contains(visitor.SpawnID)))
            return null;

        // 원하는 대상이 보유 시설이거나 모든 객실인 경우
        if (_ownedFacils.Exists(x => x.BuildID == visitor.FacilityIDToWant) || visitor.FacilityIDToWant == "ALLROOM")
            return null;

        // 원하는 시설 또는 객실 타입에 해당
        RoomType targetType = (RoomType)System.Enum.Parse(typeof(RoomType), visitor.FacilityIDToWant);
        // Any wanted value reaching the parse must be a RoomType name, as Enum.Parse throws
        // otherwise. Candidates are the camp's usable rooms of that type, one drawn uniformly.
        var candidateRooms = _ownedRooms.FindAll(x => x.BelongingCamp == visitor.Camp 
                                                && x.CheckUsableWithNoReserved(visitor.SpawnID)
                                                && x.RoomType == targetType);
        if (candidateRooms == null || candidateRooms.Count == 0)
            return null;

        var drawIndex = UnityEngine.Random.Range(0, candidateRooms.Count);
        return candidateRooms[drawIndex];
    }

    /// <summary>
    /// Returns (true, facility BuildID) when the visitor should use an owned facility, or (false,
    /// BuildID of their checked-in room) to stay in. A tutorial override goes first; otherwise a
    /// weighted draw runs over the least-busy usable facilities plus the room.
    /// </summary>
    public (bool, string) FindRoomOrFacilToBeUsedForStaying(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        // 튜토리얼을 위해 특정 시설을 지정
        var tutorBuildID = FindFacilityToBeUsedByTutorial(visitor, thisPeriod);
        // Any ID other than the two markers is used as given, flagged true only if that facility
        // is owned. "NOFACIL" sends the visitor to their room. "MUSTFACIL" falls through to the
        // normal draw with the room option removed.
        if (!string.IsNullOrEmpty(tutorBuildID))
        {
            // 이용 가능한 시설로 지정된 경우
            if (tutorBuildID != "NOFACIL" && tutorBuildID != "MUSTFACIL")
            {
                var isOpened = _ownedFacils.Exists(x => x.BuildID == tutorBuildID);
                return (isOpened, tutorBuildID);
            }
            else if (tutorBuildID == "NOFACIL") // 이용 가능한 시설이 없는 경우 숙박으로 간주
            {
                var resultRoom = FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
                return (false, resultRoom.BuildID);
            }
        }

        Dictionary<string, int> weightDic = new Dictionary<string, int>();

        var facilsCouldUse = _ownedFacils.FindAll(x => x.CanUseFacil(visitor.Camp));
        if (facilsCouldUse.Count > 0)
        {
            // 동시간대 이용자 수가 가장 적은 시설들만 후보로 사용
            int curVisitorMin = facilsCouldUse.Min(item => item.CurVisitorCount(thisPeriod));
            var curVisitorMinFacils = facilsCouldUse.FindAll(x => x.CurVisitorCount(thisPeriod) == curVisitorMin);
    
            // step 1. build candidate list, 
            foreach (var facil in curVisitorMinFacils) { weightDic.Add(facil.BuildID, facil.Weight); }
        }
        else
        {
            // No usable facility means the visitor stays in the room found by check-in position
            // and camp, which must exist.
            var resultRoom = FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
            return (false, resultRoom.BuildID);
        }
        
        // 튜토리얼에서 시설 이용이 강제되었거나 피티에 도달한 경우 pityRoom 제외
        if (!(tutorBuildID == "MUSTFACIL" || visitor.ReachPity))
        {
            // The room option weighs half the facility total, truncated: weights 10 and 7 sum to
            // 17, so the room gets 8. Under MUSTFACIL or once ReachPity is set, the room is left
            // out and a facility is certain.
            var pityRoom = FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
            var pityRoomCount = weightDic.Sum(x => x.Value);

            pityRoomCount = (int)(pityRoomCount * 0.5f);
            weightDic.Add(pityRoom.BuildID, pityRoomCount);
        }

        // step 2. draw building by candidateRooms[i], 
        int drawRandom = UnityEngine.Random.Range(0, weightDic.Sum(x => x.Value));

        // Same cumulative draw as room selection. With weights 10, 7 and 8 the draw lies in 0..24:
        // 0 to 9 picks the first facility, 10 to 16 the second, 17 to 24 the room.
        int sum = 0;
        string drawedBuildID = null;
        for (int i = 0; i < weightDic.Count; ++i)
        {
            sum += weightDic.Values.ElementAt(i);
            if (sum > drawRandom)
            {
                drawedBuildID = weightDic.Keys.ElementAt(i);
                break;
            }
        }

        // True only when the drawn ID belongs to an owned facility, so the room entry returns
        // false.
        var openedByStayInfo = _ownedFacils.Exists(x => x.BuildID == drawedBuildID);

        return (openedByStayInfo, drawedBuildID);
    }

    private string FindFacilityToBeUsedByTutorial(CharacterInStage visitor, PeriodOfDay thisPeriod)
    {
        // Returns null for no override, "NOFACIL" to keep the visitor in their room, or a facility
        // BuildID to force. Applies only while NeedsTutorial holds and is keyed by the current
        // week code. Unhandled visitors and stages fall through to null.
        if (!NeedsTutorial)
            return null;

        var thisWeekCode = RecordDataManager.Instance.CurWeekCode;

        switch (thisWeekCode)
        {
            case "theme01_stage01":
                // Before turn 10 every visitor stays in. From turn 10 until the named event has
                // occurred, the visitor is sent to their camp's cafe. When a cafe exists, the
                // event is applied and a dialog is queued for the next turn. Without a cafe, or
                // after the event, no override applies.
                if (StageManager.Instance.TurnCount >= 10)
                {
                    if (!StageManager.Instance.IsOccuredEvent("w01_stage_t14b"))
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        if (targetFacil != null)
                        {
                            InnEventManager.Instance.ApplyInnEventsOnStage("w01_stage_t14b", null);
                            StageManager.Instance.PushSpecDiagEventToTimeTable("w01_stage_t14", StageManager.Instance.TurnCount + 1);
                        }
                        return targetFacil?.BuildID;
                    }
                    return null;
                }
                return "NOFACIL";

            case "theme05_stage01":
                // This visitor is routed by period: cafe at midday and night, tavern in the
                // evening, room otherwise. The camp must own these facilities, since BuildID is
                // read from Find's result directly.
                if (visitor.UName == "chestnutR02")
                {
                    if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.MIDDAY)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.EVENING)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.TAVERN);
                        return targetFacil.BuildID;
                    }
                    else if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else
                    {
                        return "NOFACIL";
                    }
                }

                break;

            case "theme05_stage02":
                if (visitor.UName == "chestnutU01")
                {
                    // Night sends this visitor to the cafe; any other period keeps them in their
                    // room.
                    if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else
                    {
                        return "NOFACIL";
                    }
                }
                break;

            case "theme05_stage03":
                if (visitor.UName == "chestnutR02")
                {
                    // Routed by turn count instead of period; any turn not listed keeps the
                    // visitor in their room.
                    if (StageManager.Instance.TurnCount == 8)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.TAVERN);
                        return targetFacil.BuildID;
                    }
                    else if (StageManager.Instance.TurnCount == 12)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else
                    {
                        return "NOFACIL";
                    }
                }
                else if (visitor.UName == "chestnutU01")
                {
                    if (StageManager.Instance.TurnCount == 6) // 1번째 밤
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.RESTRAUNT);
                        return targetFacil.BuildID;
                    }
                    else if (StageManager.Instance.TurnCount == 7) // 2번째 점심
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else if (StageManager.Instance.TurnCount == 8) // 2번째 저녁
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.TAVERN);
                        return targetFacil.BuildID;
                    }
                    else if (StageManager.Instance.TurnCount == 12)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else
                    {
                        return "NOFACIL";
                    }
                }
                break;

            case "theme05_stage04":
                // Both named visitors go to the cafe at night and stay in otherwise. Any other
                // visitor carrying a support effect whose GenID contains the given marker also
                // stays in.
                if (visitor.UName == "chestnutR02" || visitor.UName == "chestnutU01")
                {
                    if (StageManager.Instance.CurPeriodOfDay == PeriodOfDay.NIGHT)
                    {
                        var targetFacil = _ownedFacils.Find(x => x.BelongingCamp == visitor.Camp && x.FacilityType == FacilityType.CAFE);
                        return targetFacil.BuildID;
                    }
                    else
                    {
                        return "NOFACIL";
                    }
                }

                else if (visitor.ActionController.SupFXsOnUnit.Exists(x => x.GenID.Contains("mse_fan_wantsToEnter01")))
                {
                    return "NOFACIL";
                }
                
                break;
        }

        return null;
    }



    public void ClearVisitInfosForQuickLoad()
    {
        // Clears visitor records on every owned room and facility; both owned lists must already
        // be built.
        for (int i = 0; i < _ownedRooms.Count; ++i)
            _ownedRooms[i].ClearVisitorsRecord();

        for (int i = 0; i < _ownedFacils.Count; ++i)
            _ownedFacils[i].ClearVisitorsRecord();
    }

    #endregion



    //-------------------------------
    // Public Methods for Others
    //-------------------------------
    public void CancelUsingFacilByVisitor(string spawnID)
    {
        // A null ID is ignored; otherwise every owned facility is asked to cancel that visitor's
        // use in the current period.
        if (spawnID == null) return;

        foreach (var facil in _ownedFacils)
            facil.CancelUsingCurPeriod(spawnID);
    }
    public void ClearAllFacilityTiles()
    {
        // Walks each of the four lists from the last index down, with a null list counting as
        // zero. Each non-null slot is set to null before Remove is called with the reference it
        // held.
        int loopCount = _tileSpaces?.Count ?? 0;
        while (loopCount > 0)
        {
            var removeTarget = _tileSpaces[--loopCount];
            if (removeTarget != null)
            {
                _tileSpaces[loopCount] = null;
                _tileSpaces.Remove(removeTarget);
            }
        }

        loopCount = _fmTileSpaces?.Count ?? 0;
        while (loopCount > 0)
        {
            var removeTarget = _fmTileSpaces[--loopCount];
            if (removeTarget != null)
            {
                _fmTileSpaces[loopCount] = null;
                _fmTileSpaces.Remove(removeTarget);
            }
        }

        loopCount = _ownedRooms?.Count ?? 0;
        while (loopCount > 0)
        {
            var removeTarget = _ownedRooms[--loopCount];
            if (removeTarget != null)
            {
                _ownedRooms[loopCount] = null;
                _ownedRooms.Remove(removeTarget);
            }
        }

        loopCount = _ownedFacils?.Count ?? 0;
        while (loopCount > 0)
        {
            var removeTarget = _ownedFacils[--loopCount];
            if (removeTarget != null)
            {
                _ownedFacils[loopCount] = null;
                _ownedFacils.Remove(removeTarget);
            }
        }
    }

    public void UpdatePurchasedInfos(TileSpace refSpace)
    {
        if (refSpace == null)
        {
            Debug.Log("Error - Not Valid TileSpace");
            return;
        }
        // Stores the space's current (OwnedStep, BoughtStep) under its UName, adding the key if
        // missing; a null space only logs.
        _purchaseInfoOnSpaces[refSpace.UName] = (refSpace.OwnedStep, refSpace.BoughtStep);
    }

    public string GetHpnCaseDataInfosAtTiles(string selectedTileUName, CampType camp)
    {
        // Builds the camp's board as it would be with the selected tile bought: a space whose
        // purchasable tile matches the name contributes that tile, others their current tile.
        // Usage shares are computed over that set. The matching facility's happening text is
        // returned, or an empty string when none matches.
        List<RoomTile> refRooms = new List<RoomTile>();
        List<FacilTile> refFacils = new List<FacilTile>();

        foreach (var space in _tileSpaces)
        {
            if (space.CampType != camp)
                continue;

            if (space.IsRoomSpace)
            {
                if ((space.PurchasableRoomTile?.UName ?? "") == selectedTileUName)
                    refRooms.Add(space.PurchasableRoomTile);

                else if (space.CurSetRoomTile != null)
                    refRooms.Add(space.CurSetRoomTile);
            }    
            else
            {
                if ((space.PurchasableFacilTile?.UName ?? "") == selectedTileUName)
                    refFacils.Add(space.PurchasableFacilTile);

                else if (space.CurSetFacilTile != null)
                    refFacils.Add(space.CurSetFacilTile);
            }
        }

        int roomCapSum = refRooms.Sum(x => x.Capacity);
        string resultStr = "";
        var facilInfosInDayForUI = GetFacilInfosInDayForUIInnBoard(roomCapSum, refFacils);

        // facilInfosInDayForUI is indexed like refFacils, so share i belongs to facility i.
        for (int i = 0; i < refFacils.Count; ++i)
        {
            if (refFacils[i].UName != selectedTileUName) continue;
            resultStr = refFacils[i].GetHpnCaseDataInfosForInnBoard(facilInfosInDayForUI[i]);
        }

        return resultStr;
    }

    // 공간이 2개 이상인 타일의 실제 스펙은 전부 동일하지만, 선택된 공간 여부에 따라 UI 표기를 다르게 해줘야 함
    // 구매하려하는 타일 = 구매하면 스펙이 달라지면서 해당 UI에 표기해줘야하는 스펙이 달라짐
    public AllFacilityInfoForInnBoard GetFacilityInfoStruct(string selectedSpaceName, CampType camp)
    {
        // The selected space contributes its purchasable tile when one is on offer this week, else
        // its current tile. Other spaces contribute only a placed tile.
        List<RoomTile> refRooms = new List<RoomTile>();
        List<FacilTile> refFacils = new List<FacilTile>();

        foreach (var space in _tileSpaces)
        {
            if (space.CampType != camp)
                continue;

            if (space.IsRoomSpace)
            {
                if (space.UName == selectedSpaceName)
                {
                    if (space.HasPurchasableThisWeek)
                        refRooms.Add(space.PurchasableRoomTile);
                    else
                        refRooms.Add(space.CurSetRoomTile);
                }
                else if (space.CurSetRoomTile != null)
                    refRooms.Add(space.CurSetRoomTile);
            }
            else
            {
                if (space.UName == selectedSpaceName)
                {
                    if (space.HasPurchasableThisWeek)
                        refFacils.Add(space.PurchasableFacilTile);
                    else
                        refFacils.Add(space.CurSetFacilTile);
                }
                else if (space.CurSetFacilTile != null)
                    refFacils.Add(space.CurSetFacilTile);
            }
        }

        // Beds are summed capacities. Room fame, charge and ability values count once per bed, and
        // each facility's fame counts once per bed in the camp. Example: rooms of capacity 2 and 3
        // give 5 beds, so a facility with fame 4 adds 20.
        var totalBedNum = refRooms.Sum(x => x.Capacity);
        var totalFameInDay = refRooms.Sum(x => x.GetExpectedValue_Fame * x.Capacity)
                           + refFacils.Sum(x => x.GetExpectedValue_Fame * totalBedNum);
        var totalIncomeInDay = refRooms.Sum(x => x.GetExpectedValue_Charge * x.Capacity);

        int abilSumForFacil_Oper = refRooms.Sum(x => x.GetExpectedValue_Oper * x.Capacity);
        int abilSumForFacil_Serv = refRooms.Sum(x => x.GetExpectedValue_Serv * x.Capacity);
        int abilSumForFacil_Food = refRooms.Sum(x => x.GetExpectedValue_Food * x.Capacity);
        
        var resultStr = "";
        var facilInfosInDayForUI = GetFacilInfosInDayForUIInnBoard(totalBedNum, refFacils);

        float incomeSumForFacilByDay = 0;
        float[] abilExpSumForFacilByDay = new float[3] { 0, 0, 0 }; // Operation / Service / Food

        // Each facility adds its usage share times its charge and ability values. Happening texts
        // are joined in refFacils order with SeparatorChar between entries.
        for (int i = 0; i < refFacils.Count; ++i)
        {
            incomeSumForFacilByDay += facilInfosInDayForUI[i] * refFacils[i].GetExpectedValue_Charge;
            abilExpSumForFacilByDay[0] += facilInfosInDayForUI[i] * refFacils[i].GetExpectedValue_Oper;
            abilExpSumForFacilByDay[1] += facilInfosInDayForUI[i] * refFacils[i].GetExpectedValue_Serv;
            abilExpSumForFacilByDay[2] += facilInfosInDayForUI[i] * refFacils[i].GetExpectedValue_Food;

            if (i != 0) resultStr += DIConstants.SeparatorChar;
            resultStr += refFacils[i].GetHpnCaseDataInfosForInnBoard(facilInfosInDayForUI[i]);
        }

        // Facility sums are scaled by beds and by 3, then truncated to int when added to the room
        // totals. Example: share 0.25, charge 10 and 4 beds give 0.25*10*4*3 = 30.
        incomeSumForFacilByDay = incomeSumForFacilByDay * totalBedNum * 3;
        for (int i = 0; i < abilExpSumForFacilByDay.Length; ++i)
            abilExpSumForFacilByDay[i] = abilExpSumForFacilByDay[i] * totalBedNum * 3;


        totalIncomeInDay += (int)incomeSumForFacilByDay;

        abilSumForFacil_Oper += (int)abilExpSumForFacilByDay[0];
        abilSumForFacil_Serv += (int)abilExpSumForFacilByDay[1];
        abilSumForFacil_Food += (int)abilExpSumForFacilByDay[2];




        AllFacilityInfoForInnBoard infoStruct = new AllFacilityInfoForInnBoard
        {
            TotalBedNum = totalBedNum,
            TotalIncomeInDay = totalIncomeInDay,
            TotalFameInDay = totalFameInDay,
            TotalAbilExpOperOnDay = abilSumForFacil_Oper,
            TotalAbilExpServOnDay = abilSumForFacil_Serv,
            TotalAbilExpFoodOnDay = abilSumForFacil_Food,
            AllHpnCaseDataInfos = resultStr
        };

        return infoStruct;
    }



    // 해당 캠프에서 해금한 모든 시설 중 이용자 PDR만큼의 수에 대한 시설 타일 (단순 뽑기 방식의 경우, 소속 캠프 시설들의 가중치 합산률에 해당 PDR값)
    // 이용한 손님들의 끝에 0.01(%)가 곱해진 상태의 값을 return
    private float[] GetFacilInfosInDayForUIInnBoard(int roomCapSum, List<FacilTile> refFacilTiles)
    {
        // Each share is the usage percentage over 100 times the facility's fraction of total
        // weight. fme is 0, so the percentage is DefaultProb_UsingFacil capped at 100. Example: a
        // 40 percent base with weights 3 and 1 gives 0.3 and 0.1. An empty list gives an empty
        // array.
        float[] facilInfosInDayForUI = new float[refFacilTiles.Count];

        int pdr = DIConstants.DefaultProb_UsingFacil;
        int fme = 0;
        int fmp = Math.Min(100, pdr + fme);

        var facilWeightSumInCamp = refFacilTiles.Sum(x => x.Weight);
        for (int i = 0; i < facilInfosInDayForUI.Length; ++i)
        {
            facilInfosInDayForUI[i] = fmp * 0.01f * ((float)refFacilTiles[i].Weight / (float)facilWeightSumInCamp);
        }

        return facilInfosInDayForUI;
    }


    public List<RoomTile> RoomTilesOnBoardOrderByUID(CampType targetCamp)
    {
        // Once built, the owned list is filtered by camp. Before that, the placed room of each
        // lobby space in the camp is read. Both paths sort by UID ascending.
        if (_ownedRooms != null)
            return _ownedRooms.FindAll(x => x.BelongingCamp == targetCamp).OrderBy(y => y.UID).ToList();

        // For Lobby
        List<RoomTile> result = new List<RoomTile>();
        foreach (var space in _tileSpaces)
        {
            if (space.CampType != targetCamp) continue;

            var targetTile = space.CurSetRoomTile;
            if (targetTile != null)
                result.Add(targetTile);
        }
        return result.OrderBy(x => x.UID).ToList();
    }
    public List<FacilTile> FacilTilesOnBoardOrderByUID(CampType targetCamp)
    {
        // Facility counterpart of RoomTilesOnBoardOrderByUID with the same fallback.
        if (_ownedFacils != null)
            return _ownedFacils.FindAll(x => x.BelongingCamp == targetCamp).OrderBy(y => y.UID).ToList();

       // For Lobby
       List<FacilTile> result = new List<FacilTile>();
       foreach (var space in _tileSpaces)
       {
           if (space.CampType != targetCamp) continue;

           var targetTile = space.CurSetFacilTile;
           if (targetTile != null)
               result.Add(targetTile);
       }
       return result.OrderBy(x => x.UID).ToList();
    }


    public bool HasNewUnlockedInnTile
    {
        get
        {
            // True if any space unlocked a tile this week; _tileSpaces must be built.
            return _tileSpaces.Exists(x => x.HasNewUnlockedOnThisWeek);
        }
    }
    public List<FacilTile> GetNewUnlockedFacilTiles(CampType targetCamp)
    {
        // Collects the facility tile each space of the camp newly unlocked this week; the list may
        // be empty.
        var result = new List<FacilTile>();
        foreach (var space in _tileSpaces)
        {
            if (space.CampType != targetCamp) continue;

            var targetTile = space.NewUnlockedFacilTileOnThisWeek;
            if (targetTile != null)
                result.Add(targetTile);
        }
        return result;
    }




    public List<RoomTile> GetStayingRoomsOnCurPeriod
    {
        get
        {
            // A new list on every read, holding rooms with guests this period.
            return _ownedRooms.FindAll(x => x.HasGuestsStayingOnCurPeriod);
        }
    }

    public List<FacilTile> GetBeUsedFacilsOnCurPeriod
    {
        get
        {
            return _ownedFacils.FindAll(x => x.HasVisitorsOnCurPeriod);
        }
    }

    private bool HasGuestsInFacilOnCurPeriod(CampType targetCamp)
    {
        // Per-camp checks; the staying one uses CurPeriod, which follows the free-mode flag.
        return _ownedFacils.Exists(x => x.BelongingCamp == targetCamp && x.HasVisitorsOnCurPeriod);
    }
    private bool HasGuestsStayingOnCurPeriod(CampType targetCamp)
    {
        return _ownedRooms.Exists(x => x.BelongingCamp == targetCamp && x.HasGuestsStaying((int)CurPeriod));
    }



    public byte GetAllFacilFameByEnterInn(int intCamp, float fameRatio)
    {
        // Sums, over the camp's facilities, the rounded-up product of entry fame and ratio. Values
        // 2.4 and 1.1 at ratio 0.5 give ceil(1.2)+ceil(0.55) = 2+1 = 3. The total is a byte, so in
        // an unchecked context it wraps past 255.
        byte resultFame = 0;
        var ownedFacils = _ownedFacils.FindAll((x) => (int)x.BelongingCamp == intCamp);
        foreach (var facil in ownedFacils)
        {
            resultFame += (byte)Mathf.Ceil(facil.SetAndGetFameValueWithinRangeByEnterInn * fameRatio);
        }
        return resultFame;
    }

    public bool IsOwnedOrBought(string uName)
    {
        // True if any space reports owning or having bought the named tile.
        foreach(var space in _tileSpaces)
        {
            if (space.HasBoughtTile(uName))
                return true;
        }
        return false;
    }
    public bool IsExpanded(int tilePos, CampType camp)
    {
        // A space counts as expanded once either its bought or its owned step is above 0.
        return _tileSpaces.Exists(x => x.PosIndex == tilePos && x.CampType == camp && (x.BoughtStep > 0 || x.OwnedStep > 0));
    }    
    public bool IsExpandable(int tilePos, CampType camp, bool checkCost = true)
    {
        // Needs a not yet expanded position with a purchase on offer this week. Unless checkCost
        // is false, the purchase must be affordable in camp and common tokens. Fame and ability
        // needs are not checked here.
        if (IsExpanded(tilePos, camp) == true)
            return false;
        
        var findSpace = _tileSpaces.Find(x => x.PosIndex == tilePos && x.CampType == camp && x.HasPurchasableThisWeek);
        if (findSpace == null)
            return false;

        if (checkCost == false)
            return true;

        if (findSpace.IsRoomSpace)
        {
            if (HasEnoughCampTokenToBuy(findSpace.PurchasableRoomTile) && HasEnoughAllTokenToBuy(findSpace.PurchasableRoomTile))
                return true;
        }
        else
        {
            if (HasEnoughCampTokenToBuy(findSpace.PurchasableFacilTile) && HasEnoughAllTokenToBuy(findSpace.PurchasableFacilTile))
                return true;
        }

        return false;
    }
    public bool IsJustOpened(string uName)
    {
        // True if any space reports the named tile as just opened.
        foreach(var space in _tileSpaces)
        {
            if (space.IsJustOpenedWithName(uName))
                return true;
        }
        return false;
    }


    public FacilTile FindFacilTileOnBoard(string uName)
    {
        // Null or empty names give null. Once the owned list exists it alone is searched;
        // otherwise placed facility tiles are read from the spaces.
        if (string.IsNullOrEmpty(uName))
            return null;

        if (_ownedFacils != null)
            return _ownedFacils.Find(x => x.UName == uName);

        foreach(var space in _tileSpaces)
        {
            if (space.IsRoomSpace == false)
                if (space.CurSetFacilTile?.UName == uName)
                    return space.CurSetFacilTile;
        }
        return null;
    }
    public RoomTile FindRoomTileOnBoard(string uName)
    {
        // Room counterpart of FindFacilTileOnBoard with the same fallback.
        if (string.IsNullOrEmpty(uName))
            return null;

        if (_ownedRooms != null)
            return _ownedRooms.Find(x => x.UName == uName);

        foreach (var space in _tileSpaces)
        {
            if (space.IsRoomSpace == true)
                if (space.CurSetRoomTile?.UName == uName)
                    return space.CurSetRoomTile;
        }
        return null;
    }


    // technical problem - SpecSpawn needs CharacterInStage.StayingBuildID
    public RoomTile FindRoomTileAtStage(string buildID) => _ownedRooms.Find(x => x.BuildID == buildID);
    /// <summary>
    /// Stage lookups search only the owned lists and return null when nothing matches; camp is
    /// compared as its int value.
    /// </summary>
    public RoomTile FindRoomTileAtStage(sbyte spacePos, int intCamp) => _ownedRooms.Find(x => (int)x.BelongingCamp == intCamp && x.PosIndex == spacePos);
    public FacilTile FindFacilTileAtStage(string buildID) => _ownedFacils.Find(x => x.BuildID == buildID);
    public FacilTile FindFacilTileAtStage(sbyte spacePos, int intCamp) => _ownedFacils.Find(x => (int)x.BelongingCamp == intCamp && x.PosIndex == spacePos);


    // Facility1_AI - Dormitory, 시설 검색 인디케이터 활성화를 위해
    public RoomTile FindRoomTileOnBoard(int posIndex, CampType camp) => 
        _tileSpaces.Find(x => x.PosIndex == posIndex && x.CampType == camp).CurSetRoomTile;
    /// <summary>
    /// A space must exist at that position and camp, since the property is read from Find's result
    /// directly.
    /// </summary>
    public FacilTile FindFacilTileOnBoard(int posIndex, CampType camp) => 
        _tileSpaces.Find(x => x.PosIndex == posIndex && x.CampType == camp).CurSetFacilTile;
    public TileSpace FindTileSpaceForUIInnBoard(int posIndex, CampType camp) => 
        _tileSpaces.Find(x => x.PosIndex == posIndex && x.CampType == camp);


    public bool HasTileSpaceIncludedBonusSkill(int skillUID)
    {
        // False before spaces are built; otherwise true if any space carries the bonus skill.
        if (_tileSpaces == null)
            return false;
        return _tileSpaces.Exists(x => x.HasBonusSkillOnThisSpace(skillUID));
    }
    public int GetSumOfTileSpaceIncludedBonusWorker(int intWorkerType)
    {
        int resultIntValue = 0;
        // Free mode always yields 0; otherwise each space adds how many workers of the given type
        // it grants.
        if (_isFreeMode)
            return resultIntValue;

        foreach (var space in _tileSpaces)
        {
            resultIntValue += space.GetCountBonusWorkerOnThisSpace(intWorkerType);
        }
        return resultIntValue;
    }
    public bool HasFacilTileOrHigher(FacilitySubType specFacilSubType, CampType specCamp)
    {
        // Maps the subtype to its board position, where -1 means none. Then checks that the camp's
        // facility at that position has a subtype at least as high in enum order.
        var refTilePos = CommonMethods.GetRelatedTilePosBySpecFacilSubType(specFacilSubType);
        if (refTilePos == -1)
            return false;

        if (!_ownedFacils.Exists(x => x.PosIndex == refTilePos && x.BelongingCamp == specCamp))
            return false;

        if (_ownedFacils.Find(x => x.PosIndex == refTilePos && x.BelongingCamp == specCamp).TileSubType >= specFacilSubType)
            return true;
        else
            return false;
    }
    public string GetFacilTileBuildIdOrHigher(FacilitySubType specFacilSubType, CampType specCamp)
    {
        // Same test as HasFacilTileOrHigher, returning the facility's BuildID on success and null
        // otherwise.
        var refTilePos = CommonMethods.GetRelatedTilePosBySpecFacilSubType(specFacilSubType);
        if (refTilePos == -1)
            return null;

        FacilTile findFacil = _ownedFacils.Find(x => x.PosIndex == refTilePos && x.BelongingCamp == specCamp);
        if (findFacil == null)
            return null;

        if (findFacil.TileSubType >= specFacilSubType)
            return findFacil.BuildID;
        else
            return null;
    }


    // For AdventureScene
    public int NumberOfAllUnlockTiles => _ownedRooms.Count + _ownedFacils.Count;


    /// <summary>
    /// Both exclude tiles whose camp is NONE; NumberOfAllUnlockTiles counts them.
    /// </summary>
    public List<FacilTile> AllFacilTilesOnBoard => _ownedFacils.FindAll(x => x.BelongingCamp != CampType.NONE);
    public List<RoomTile> AllRoomTilesOnBoard => _ownedRooms.FindAll(x => x.BelongingCamp != CampType.NONE);


    // 장기투숙하는 도미토리는 공실이 발생하지 않음
    // 쉬는 시간이 되면 사실상 폐쇄
    private void CloseDomitoryAndCalculateRefundTokens()
    {
        // Skipped in free mode and when dormitories are not split into rooms.
        if (_isFreeMode) return;
        if (!CommonMethods.IsSplitIntoRoomInDormitory) return;

        string uNameOfDomitoryS = "tileLocSea13";
        string uNameOfDomitoryM = "tileLocMou13";

        // Item1 is the owned step, and both keys must exist. If neither dormitory is owned the
        // method stops and the earlier refund amounts stay.
        var DomitoryS_stepTookEffect = _purchaseInfoOnSpaces[uNameOfDomitoryS].Item1;
        var DomitoryM_stepTookEffect = _purchaseInfoOnSpaces[uNameOfDomitoryM].Item1;

        if (DomitoryS_stepTookEffect == 0 && DomitoryM_stepTookEffect == 0)
            return;

        var temp_refundTokenNum_DormitoryS = 0;
        var temp_refundTokenNum_DormitoryM = 0;

        var temp_DomitoryS_stepTookEffect = DomitoryS_stepTookEffect;
        var temp_DomitoryM_stepTookEffect = DomitoryM_stepTookEffect;

        // Local and recorded steps are reset to (0, 0) for both camps, even when only one was
        // owned.
        _purchaseInfoOnSpaces[uNameOfDomitoryS] = (0, 0);
        _purchaseInfoOnSpaces[uNameOfDomitoryM] = (0, 0);

        RecordDataManager.Instance.PurchaseInfoOnSpaces[uNameOfDomitoryS] = (0, 0);
        RecordDataManager.Instance.PurchaseInfoOnSpaces[uNameOfDomitoryM] = (0, 0);

        var roomNamesForDomitoryS = new string[3] { "dormitoryS_lv1", "dormitoryS_lv2", "dormitoryS_lv3" };
        var roomNamesForDomitoryM = new string[3] { "dormitoryM_lv1", "dormitoryM_lv2", "dormitoryM_lv3" };
        // The refund is the sum of costCampToken for each level up to the owned step: a step of 2
        // returns the level 1 and level 2 costs.
        for (int i = 0; i < temp_DomitoryS_stepTookEffect; ++i)
            temp_refundTokenNum_DormitoryS += TableDataManager.Instance.FindRoomTileData(roomNamesForDomitoryS[i]).costCampToken;
        for (int i = 0; i < temp_DomitoryM_stepTookEffect; ++i)
            temp_refundTokenNum_DormitoryM += TableDataManager.Instance.FindRoomTileData(roomNamesForDomitoryM[i]).costCampToken;

        Debug.Log($"refundToken Sea{DomitoryS_stepTookEffect}-{temp_refundTokenNum_DormitoryS} Mou{DomitoryM_stepTookEffect}-{temp_refundTokenNum_DormitoryM}");
        // Overwrites any amount not yet claimed from an earlier init.
        _refundTokenNum_DormitoryS = temp_refundTokenNum_DormitoryS;
        _refundTokenNum_DormitoryM = temp_refundTokenNum_DormitoryM;

    }

    public int GetRefundTokenNumForDormitory(CampType camp)
    {
        // Read-once: returns the camp's stored refund and zeroes it, so a second call returns 0.
        // Camps other than mountain and seaside get 0.
        int refundValue = 0;
        switch (camp)
        {
            case CampType.MOUNTAIN:
                refundValue = _refundTokenNum_DormitoryM;
                _refundTokenNum_DormitoryM = 0;
                break;

            case CampType.SEASIDE:
                refundValue = _refundTokenNum_DormitoryS;
                _refundTokenNum_DormitoryS = 0;
                break;
        }
        return refundValue;
    }



    // Getter and Setter
    public void SetFreeModeFlag(bool isFreeMode)
    {
        // Must be called to enter free mode; both lobby inits set it back to false.
        this._isFreeMode = isFreeMode;
    }
    public int NumberOfAllRoomSpace
    {
        get
        {
            if (_tileSpaces == null)
                Debug.Log("Warning - NumberOfAllRoomSpace / TileSpace null");

            // -1 signals spaces not built, distinct from a real count of 0.
            return _tileSpaces?.FindAll(x => x.IsRoomSpace).Count ?? -1;
        }
    }
    public int NumberOfAllFacilSpaceExceptSpring
    {
        get
        {
            if (_tileSpaces == null)
                Debug.Log("Warning - NumberOfAllFacilSpace / TileSpace null");

            // Counts non-room spaces in the mountain and seaside camps only.
            return _tileSpaces?.FindAll(x => !x.IsRoomSpace && (x.CampType == CampType.MOUNTAIN || x.CampType == CampType.SEASIDE)).Count ?? -1;
        }
    }
    public int GetTileCounts_mGoal_Fixed(CampType camp, bool isRoom, sbyte critStep)
    {
        if (_tileSpaces == null)
        {
            Debug.Log("Warning - GetTileCounts_mGoal_Fixed / TileSpace null");
            return -1;
        }
        
        // Counts camp spaces of the given kind whose owned step has reached critStep; -1 if spaces
        // are not built.
        return _tileSpaces.FindAll(x => x.CampType == camp
        && x.IsRoomSpace == isRoom
        && x.OwnedStep >= critStep).Count; 
    }
    public int GetTilesCounts_mGoal_Ready(CampType camp, bool isRoom, sbyte critStep)
    {
        if (_tileSpaces == null)
        {
            Debug.Log("Warning - GetTilesCounts_mGoal_Ready / TileSpace null");
            return -1;
        }

        // Counts spaces bought up to critStep but not yet owned at it: with critStep 2, bought 2
        // and owned 1 counts, while owned 2 does not.
        return _tileSpaces.FindAll(x => x.CampType == camp
        && x.IsRoomSpace == isRoom
        && x.BoughtStep >= critStep
        && x.OwnedStep < critStep).Count;
    }

    /// <summary>
    /// Tutorial overrides never apply in free mode.
    /// </summary>
    bool NeedsTutorial => !_isFreeMode && StageManager.Instance.NeedsTutorial;
    PeriodOfDay CurPeriod =>
    _isFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;

    public FM_TileSpace FindFmTileSpace(int tilePos, CampType camp)
    {
        // Null outside free mode, and null when no FM space matches.
        if (!_isFreeMode)
            return null;
        return _fmTileSpaces.Find(x => x.PosIndex == tilePos && x.CampType == camp);
    }



    public void ShowDebugLog_AllOwnedTiles()
    {
        // Each owned facility is logged as camp marker ([S] seaside, [M] otherwise), UID,
        // two-digit position and name. Before the owned list exists, the lobby spaces' placed
        // facilities are listed instead, with BoughtStep added.
        string tileStr = "### [All Owned Inn Tiles]";
        tileStr += "\n - [FTiles] ";
        if (_ownedFacils != null)
        {
            foreach (var tile in _ownedFacils)
            {
                var seaOrMou = tile.BelongingCamp == CampType.SEASIDE ? "[S]" : "[M]";
                tileStr += string.Format("({0}{1}/{2:D2}/{3}) ", seaOrMou, tile.UID, tile.PosIndex, tile.L10N_Name);
            }
        }
        else if (_tileSpaces != null)
        {
            foreach (var tileSpace in _tileSpaces)
            {
                if (tileSpace.CurSetFacilTile != null)
                {
                    var tile = tileSpace.CurSetFacilTile;
                    var seaOrMou = tile.BelongingCamp == CampType.SEASIDE ? "[S]" : "[M]";
                    tileStr += string.Format("({0}{1}/{2:D2}/{3}/{4}) ", seaOrMou, tile.UID, tile.PosIndex, tile.L10N_Name, tileSpace.BoughtStep);
                }
            }
        }
        Debug.Log(tileStr);
    }
}
