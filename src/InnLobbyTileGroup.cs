using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facil or Room을 통합해 관리하는 게 더 좋지 않을까? 라는 생각이 들어서 new 파일로 생성
/// </summary>
public class InnLobbyTileGroup : MonoBehaviour
{
    [SerializeField] private UIBoardTile[] _arrayRoomTiles;
    [SerializeField] private UIBoardTile[] _arrayfacilTiles;

    private int campIndex;
    CampType _refCamp;

    void Awake()
    {

    }

    public void Init(int _nIndex, CampType _camp)
    {
        campIndex = _nIndex;
        _refCamp = _camp;

        // Board의 기본 정보를 초기화. Board의 UIBoardTile 스크립트 내에서 DESC COND 등을 초기화한다
        ReflectTiles(false, true);
    }

    /// <summary>
    /// 백업 해두었던 Board의 Desc. 공개에 필요한 Lend 정보를 다시 채워 넣는다
    /// </summary>
    /// <param name="isRefreshTileSpaceInfo"> 개방에 대한 대응인가? </param>
    public void ReflectTiles(bool isRefreshTileSpaceInfo, bool isPurchased)
    {
        // 상단 보드 출력
        SetBoardInfos();
    }

    /// <summary>
    /// 보드판이 확장되는 연출시 보드의 타일을 축소크기로 보여주기 위한 함수
    /// </summary>
    public void ZoomAllTiles(bool isZoom)
    {
        foreach (var roomTile in _arrayRoomTiles){
            roomTile.SetFocus(isZoom);
        }

        foreach (var facilTile in _arrayfacilTiles){
            facilTile.SetFocus(isZoom);
        }

        DeselectTile();
    }

    public void DeselectTile()
    {
        for (int i = 0; i < _arrayRoomTiles.Length; i++)
        {
            _arrayRoomTiles[i].SelectTile(false);
        }

        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            _arrayfacilTiles[i].SelectTile(false);
        }

        SetBoardInfos();
    }

    // 튜토리얼 단계에서 중요한 타일을 표시할때 사용하는 라인
    public void ShowHighlightTile(int nIndex)
    {
        // Negative indexes and indexes at or beyond facility count plus room count only log and
        // show no pointer.
        if (nIndex < 0) {
            Debug.Log("(!) Wrong Range"); return;
        }

        if (nIndex < _arrayfacilTiles.Length) {
            CommonTutorialEffect.Show(_arrayfacilTiles[nIndex].transform.position, TutorialPointerType.TOP);
        } else if (nIndex < _arrayfacilTiles.Length + _arrayRoomTiles.Length) {
            // Index past the facility count maps into the room array, so index 0..facil-1 points
            // at facility tiles and the rest at room tiles; with 3 facilities and 4 rooms, index 5
            // shows room tile 2.
            CommonTutorialEffect.Show(_arrayRoomTiles[nIndex - _arrayfacilTiles.Length].transform.position, TutorialPointerType.TOP);
        } else {
            Debug.Log("(!) Wrong Range");
        }
    }

    #region SELECT TILE
    /// <summary>
    /// 선택한 Room의 tile을 찾아 Ring 이펙트를 표시하고 [UIBoardTile]을 반환한다
    /// </summary>
    /// <param name="beSelectedSpace"></param>
    public UIBoardTile SelectTileSpace(TileSpace beSelectedSpace)
    {
        // A null space returns before the board refresh, so the current display stays as it was.
        if (beSelectedSpace == null) {
            return null;
        }

        UIBoardTile result = null;

        if (beSelectedSpace.IsRoomSpace) {
            // Tiles are matched by reference to the given space; when no tile holds it, nothing is
            // selected, the board is still refreshed and null is returned.
            int nIndex = Array.FindIndex(_arrayRoomTiles, x => x.RefSpace == beSelectedSpace);
            if (nIndex != -1) {
                _arrayRoomTiles[nIndex].SelectTile(true);
                result = _arrayRoomTiles[nIndex];
            }
        } else {
            int nIndex = Array.FindIndex(_arrayfacilTiles, x => x.RefSpace == beSelectedSpace);
            if (nIndex != -1) {
                _arrayfacilTiles[nIndex].SelectTile(true);
                result = _arrayfacilTiles[nIndex];
            }
        }

        // 하단 보드 출력: 캠프, 이펙트
        SetBoardInfos();

        return result;
    }

    /// <summary>
    /// Setup Panel의 inn Setting 단계에서 키보드, 패드 조작의 편의성을 위해 미리 선택된 상태를 만들어 둔다
    /// SetBoardInfos 을 실제 호출하지는 않는다
    /// </summary>
    public void SelectTileOnInitialize()
    {
        // SetUp단계에서 거점의 자동 선택 로직
        int selectTileIndex = CommonMethods.IsSplitIntoRoomInDormitory ? 0 : _arrayRoomTiles.Length - 1; // 철거 되었으면 맨 왼쪽, 아니면 루프타일 선택

        // 초기화는 보이지 않더라고 비활성화 되지 않은 Room만 된다는 점을 유의
        _arrayRoomTiles[selectTileIndex].SelectTile(true);
        // Gives NGUI keyboard and pad navigation a starting object so the first input acts on the
        // preselected tile.
        UICamera.selectedObject = _arrayRoomTiles[selectTileIndex].gameObject;

        // stage CampTile
        InnLobbyView.Instance.manageInn.SelectTileAndShowDetail(_arrayRoomTiles[selectTileIndex].RefSpace);

        // Only tiles carrying the navigation component get the start-selected flag; others keep
        // the selection set above.
        if(_arrayRoomTiles[selectTileIndex].GetComponent<UIKeyNavigationToClick>() != null)
        _arrayRoomTiles[selectTileIndex].GetComponent<UIKeyNavigationToClick>().startsSelected = true;
    }

    /// <summary>
    /// Component 가 생애주기의 마지막에 입력을 받도록 호출 순서를 설정해 두지 않았기에 Display Info도 별도로 관리한다
    /// </summary>
    private void SetBoardInfos()
    {
        string selectedRoom = null;
        // Room selection wins over facility selection; with nothing selected the name stays null
        // rather than empty.
        if (Array.Exists(_arrayRoomTiles, x => x.IsSelected)) {
            var target = Array.Find(_arrayRoomTiles, x => x.IsSelected);
            selectedRoom = target != null ? target.RefSpace?.UName : "";
        }
        else if (Array.Exists(_arrayfacilTiles, x => x.IsSelected)) {
            var target = Array.Find(_arrayfacilTiles, x => x.IsSelected);
            selectedRoom = target != null ? target.RefSpace?.UName : "";
        }

        // The facility info lookup runs before the tiles are rebuilt below, so tiles read the
        // state of the current selection.
        InnTileManager.Instance.GetFacilityInfoStruct(selectedRoom, _refCamp);

        SetRoomTilesOnBoard();
        SetFacilTilesOnBoard();
    }
    #endregion
    private Dictionary<string, int> DecodingHpnCaseDataLowInfos(string lowData)
    {
        Dictionary<string, int> hpnCaseDataLowInfos = new Dictionary<string, int>();
        // Input is pairs joined by the separator char, each pair split into key and number; a pair
        // without a second part or with a non-numeric value throws.
        string[] splitData = lowData.Split(DIConstants.SeparatorChar);

        foreach (var item in splitData)
        {
            string[] splitItem = item.Split(DIConstants.SeparatorForHpnAtFacil);

            // On a duplicate key the first value is kept and later ones are skipped.
            if (!hpnCaseDataLowInfos.ContainsKey(splitItem[0]))
                hpnCaseDataLowInfos.Add(splitItem[0], int.Parse(splitItem[1]));
            else
                continue;
        }

        return hpnCaseDataLowInfos;
    }

    private void RefreshPredictedWeeklyInfo(int[] varInfos, Dictionary<string, int> hpnCaseDataLowInfos)
    {
        int day = varInfos[(int)PredictionInfoType.DAY];
        int week = varInfos[(int)PredictionInfoType.WEEK];
        int williamCall = varInfos[(int)PredictionInfoType.WILLIAMCALL];
        int waveIntensity = varInfos[(int)PredictionInfoType.WAVEINTENSITY];
        int waveThreat = varInfos[(int)PredictionInfoType.WAVETHREAT];
        int isStageEnemy = varInfos[(int)PredictionInfoType.STAGEENEMY];
    }

    #region SETUP & SHOW TILES
    private void SetRoomTilesOnBoard()
    {
        for (int i = 0; i < _arrayRoomTiles.Length; i++)
        {
            TileSpace space = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayRoomTiles[i].PosIndex, _refCamp);

            // Closed room spaces are hidden instead of initialised; facility tiles have no such
            // check and are always initialised.
            if (space.NeedsToSetHideClosed)
            {
                _arrayRoomTiles[i].HideForClosedTile();
            }
            else
            {
                _arrayRoomTiles[i].Init(space);
            }
        }
    }

    private void SetFacilTilesOnBoard()
    {
        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            TileSpace space = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayfacilTiles[i].PosIndex, _refCamp);
            _arrayfacilTiles[i].Init(space);
        }
    }
    #endregion
}
