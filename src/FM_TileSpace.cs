/*
 * Builds a free-mode tile space from a TileSpaceData row and tracks which level of its inner tile
 * is owned and placed on the board. Init resolves the row's tile names to table uids and marks the
 * space as a room space or a facility space. It then builds a list of settable tiles with an empty
 * slot 0 and picks the current tile from the owned step. TryToGetInnTile moves the owned step up
 * by one, and TryToUpgardeInnTile_Continue jumps it to a given level. Both place the chosen tile
 * for the camp type, and _ownedStep indexes the settable lists directly.
 */
using System.Collections.Generic;

public class FM_TileSpace : TileSpace
{
    public FM_TileSpace Init(TileSpaceData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _campType = baseData.campType;
        _posIndex = baseData.tilePos;
        // Cleared here and rebuilt by InitSettableInnTiles during InitInnTileInfo_FM.
        _settableRooms = null;
        _settableFacils = null;

        InitInnTileInfo_FM(baseData);

        return this;
    }

    int[] _innTileUidListFM;
    
    void InitInnTileInfo_FM(TileSpaceData baseData)
    {
        // The order matters: the uid list and _isRoomSpace must exist before InitSettableInnTiles
        // reads them, and _ownedStep must be set before InitCurSetInnTileForStage indexes with it.
        _innTileUidListFM = InitAndGetInnTileUidList_FM(baseData);
        InitUnlockInfo_FM(baseData);
        _ownedStep = 0;
        // 기본으로 가지고 있는 타일 세팅
        if (baseData.tilePos >= 0 && baseData.tilePos <= 2)
        {
            // 메인조감실
            _ownedStep = 1;
        }
        else if (baseData.tilePos == 12)
        {
            // 분수 광장
            _ownedStep = 1;
        }

        InitSettableInnTiles();
        InitCurSetInnTileForStage();
    }

    int _curPossibleStageNum = 16;
    void InitUnlockInfo_FM(TileSpaceData baseData)
    {
        // 현재 프리스테이지까지 열려있는 공간인지 확인
        int[] stageOpenData = baseData.GetOpenStageNums;
        _unlockStep = 0;
        // Counts open stages from the first entry forwards and stops at the first one above
        // _curPossibleStageNum. With {3, 10, 20} and 16 this gives 2.
        for (int i = 0; i < stageOpenData.Length; ++i)
        {
            if (stageOpenData[i] > _curPossibleStageNum)
            {
                break;
            }

            _unlockStep++;
        }
    }
    
    int[] InitAndGetInnTileUidList_FM(TileSpaceData baseData)
    {
        string[] tileNames = baseData.GetAllTileNames;
        // Counting stops at the first null or empty name, so any names after a gap are ignored;
        // with {"A","B","","D"} the count is 2.
        int tileListLength = 0;
        foreach (string e in tileNames)
        {
            if (string.IsNullOrEmpty(e))
            {
                break;
            }

            tileListLength++;
        }

        // Only the first name decides the kind, and every later name is then looked up in that
        // same table.
        _isRoomSpace = TableDataManager.Instance.FindRoomTileData(tileNames[0]) != null;
        
        UnityEngine.Debug.Log(string.Format("FM 타일 셋업({0}) - 객실? {1} / 개수{2:D2} ({3},{4},{5},{6})"
            , baseData.uName
            , _isRoomSpace
            , tileNames.Length
            , baseData.tileNameLv1
            , baseData.tileNameLv2
            , baseData.tileNameLv3
            , baseData.tileNameLv4));

        int[] innTileUidList;
        innTileUidList = new int[tileListLength];
        for (int i = 0; i < tileListLength; ++i)
        {
            if (_isRoomSpace)
            {
                // Each stored uid is the table uid, and that value is what later
                // goes back into FindRoomTileData/FindFacilTileData by uid.
                innTileUidList[i] = TableDataManager.Instance.FindRoomTileData(tileNames[i]).uid;
            }
            else
            {
                innTileUidList[i] = TableDataManager.Instance.FindFacilTileData(tileNames[i]).uid;
            }
        }

        return innTileUidList;
    }

    void InitSettableInnTiles()
    {
        _settableRooms = new List<RoomTile>();
        _settableFacils = new List<FacilTile>();

        _curSetRoom = null;
        _curSetFacil = null;

        // The loop runs Length + 1 times, so each list ends up one longer than the uid list; with
        // 3 uids the rooms list is [null, t1, t2, t3], and slot i holds uid i - 1.
        for (int i = 0; i <= _innTileUidListFM.Length; ++i)
        {
            if (_isRoomSpace)
            {
                // 0번 인덱스는 비워둠
                if (i == 0)
                {
                    _settableRooms.Add(null);
                }
                else
                {
                    var tileUid = _innTileUidListFM[i - 1];
                    var roomData = TableDataManager.Instance.FindRoomTileData(tileUid);
                    _settableRooms.Add(new RoomTile().InitOnFreeMode(roomData, _campType, _posIndex));
                }  
            }
            else
            {
                // 0번 인덱스는 비워둠
                if (i == 0)
                {
                    _settableFacils.Add(null);
                }
                else
                {
                    var tileUid = _innTileUidListFM[i - 1];
                    var facilData = TableDataManager.Instance.FindFacilTileData(tileUid);
                    _settableFacils.Add(new FacilTile().InitOnFreeMode(facilData, _campType, _posIndex));
                }    
            }
        }
        
        _setIndex = -1;
    }
    
    void InitCurSetInnTileForStage()
    {
        if (_isRoomSpace)
        {
            // With an owned step of 0 this picks the empty slot, so no tile is current; step 1
            // picks the first level.
            _curSetRoom = _settableRooms[_ownedStep];
        }
        else
        {
            _curSetFacil = _settableFacils[_ownedStep];
        }
    }
    
    /// <summary>
    /// Moves up exactly one level. The RefValue check below only logs, and the result depends only
    /// on whether a next tile exists.
    /// </summary>
    public bool TryToGetInnTile(int wrRefValue)
    {
        // WeeklyReward로부터 전달받은 RefValue가 타일 단계랑 일치하는지 확인...
        // WeeklyReward RefValue = OwnedStep + 1
        if (wrRefValue != _ownedStep + 1)
        {
            UnityEngine.Debug.Log("Not Matched - WeeklyReward RefValue != OwnedStep + 1");
        }
        
        if (_isRoomSpace)
        {
            // A false return leaves _ownedStep and the current tile unchanged.
            if(NextRoomTile == null)
            {
                UnityEngine.Debug.Log("No NextRoomTile");
                return false;
            }

            // The step is raised before indexing, so the new current tile is the same object
            // NextRoomTile returned.
            _ownedStep++;

            _curSetRoom = _settableRooms[_ownedStep];
            _curSetRoom.PlaceTileOnBoard(_campType);
        }
        else
        {
            if(NextFacilTile == null)
            {
                UnityEngine.Debug.Log("No NextFacilTile");
                return false;
            }

            _ownedStep++;
                
            _curSetFacil = _settableFacils[_ownedStep];
            _curSetFacil.PlaceTileOnBoard(_campType);
        }

        return true;
    }
    
    /// <summary>
    /// Sets the owned step straight to wrRefValue, so levels can be skipped; with 4 slots and owned
    /// step 1, a RefValue of 3 places level 3.
    /// </summary>
    public bool TryToUpgardeInnTile_Continue(int wrRefValue)
    {
        // WeeklyReward로부터 전달받은 RefValue가 타일 단계에 따른 세팅 가능한 타일 리스트의 인덱스랑 일치하는지 확인...
        // WeeklyReward RefValue <= OwnedStep (= 남오 타일 단계) → 배치 실패
        // WeeklyReward RefValue >= SettableTiles.Count (= 객실/시설 단계 수 + 1)  → 배치 실패
        if (wrRefValue <= _ownedStep)
        {
            UnityEngine.Debug.Log($"Not Matched - WeeklyReward RefValue <= OwnedStep [{_uid}] R{wrRefValue} O{_ownedStep}");
            return false;
        }

        // Count already includes the null slot, so wrRefValue must stay below Count to index
        // within the list below.
        if ((_isRoomSpace && wrRefValue >= _settableRooms.Count) ||
            _isRoomSpace == false && wrRefValue >= _settableFacils.Count)
        {
            UnityEngine.Debug.Log($"Not Matched - WeeklyReward RefValue > Count of Settable InnTiles  " +
                                  $"[{_uid}] R{wrRefValue} SR{_settableRooms.Count}/SF{_settableFacils.Count}");
            return false;
        }

        if (_isRoomSpace)
        {
            if(NextRoomTile == null)
            {
                UnityEngine.Debug.Log("No NextRoomTile");
                return false;
            }

            // After the two range checks, NextRoomTile above cannot be null here unless a non-zero
            // slot holds null.
            _ownedStep = (sbyte)wrRefValue;

            _curSetRoom = _settableRooms[_ownedStep];
            _curSetRoom.PlaceTileOnBoard(_campType);
        }
        else
        {
            if(NextFacilTile == null)
            {
                UnityEngine.Debug.Log("No NextFacilTile");
                return false;
            }

            _ownedStep = (sbyte)wrRefValue;

            _curSetFacil = _settableFacils[_ownedStep];
            _curSetFacil.PlaceTileOnBoard(_campType);
        }

        return true;
    }

    public RoomTile NextRoomTile
    {
        get
        {
            // Returns null at the last level; with 4 slots and owned step 3, the index 4 is not
            // below 4.
            return _ownedStep + 1 < _settableRooms.Count ? _settableRooms[_ownedStep+1] : null;
        }
    }

    public FacilTile NextFacilTile
    {
        get
        {
            // Same rule as NextRoomTile, applied to the facility list.
            return _ownedStep + 1 < _settableFacils.Count ? _settableFacils[_ownedStep+1] : null;
        }
    }
}
