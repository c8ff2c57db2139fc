/*
 * Shows one camp's inn board: name and icon, fame and suspicion gauges, predicted daily totals
 * with their change against a stored baseline, happening cards, and the room and facility tiles.
 * Init sets the camp, then ReflectTiles fixes the baseline and calls SetBoardInfos. SetBoardInfos
 * is the shared refresh that every selection change also calls. It asks the tile manager for
 * totals keyed by the selected tile's space name, parses the happening string, animates the totals
 * and rebuilds both tile arrays. The baseline fields hold the figures the change labels subtract
 * from.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIInnBoard : MonoBehaviour
{
    [SerializeField] UILabel _campName;
    [SerializeField] UISprite _gaugeDoubtDummy;
    [SerializeField] UISprite[] _imgSuspicionMeters;
    [SerializeField] UIShowToolip _tooltipDoubtDesc;


    [SerializeField] UILabel _capacityNumber;
    [SerializeField] UILabel _totalGoldCharge;
    [SerializeField] UILabel _totalDoubtBonus;
    [SerializeField] UILabel _totalFameBonus;

    [SerializeField] UILabel _totalOperExp;
    [SerializeField] UILabel _totalServExp;
    [SerializeField] UILabel _totalFoodExp;

    [SerializeField] UILabel _varCapacityNumber;
    [SerializeField] UILabel _varGoldCharge;
    [SerializeField] UILabel _varDoubtBonus;
    [SerializeField] UILabel _varFameBonus;

    [SerializeField] UILabel _varOperExp;
    [SerializeField] UILabel _varServExp;
    [SerializeField] UILabel _varFoodExp;

    [SerializeField] UILabel _labelDesc;
    [SerializeField] UISprite _campImg;

    [SerializeField] UIBoardTile[] _arrayRoomTiles;
    [SerializeField] UIBoardTile[] _arrayfacilTiles;

    [SerializeField] UIHappeningCardInLobby[] arrayHpnCards;
    [SerializeField] UIGrid gridHpnCards;
    [SerializeField] UILabel _labelExtraHpnNum;

    [SerializeField] UIInnBoardFameTier _fameTier;

    int campIndex;

    private CampType _refCamp;

    private int _tileSetCostMAX;

    private int _fixedCapacity, _fixedIncome, _fixedFame, _fixedOperExp, _fixedServExp, _fixedFoodExp;

    void Awake()
    {
        // The totals start at '0' so that a later int.Parse of these labels in
        // UpdateInitWeekInfoValeus has a number to read even before any animation has written one.
        _capacityNumber.text = "0";
        _totalGoldCharge.text = "0";
        _totalFameBonus.text = "0";
        _totalOperExp.text = "0";
        _totalServExp.text = "0";
        _totalFoodExp.text = "0";
    }

    public void Init(int _nIndex, CampType _camp)
    {
        // (!!) Init은 동적 타일 변화가 없을 때(게임 초반엔)만 호출됩니다. 

        campIndex = _nIndex;
        _refCamp = _camp;

        // Any camp other than MOUNTAIN, including INN, gets the seaside name and icon.
        _campName.text = _refCamp == CampType.MOUNTAIN ? Localization.Get("STRSYS_UI_INNBOARD_CAMP_MOUNTAIN") : Localization.Get("STRSYS_UI_INNBOARD_CAMP_SEASIDE");
        _campImg.spriteName = _refCamp == CampType.MOUNTAIN ? "camp_icon_2" : "camp_icon_1";

        _labelDesc.text = Localization.Get("STRSYS_UI_INNBOARD_EXPECT_DESC_FACIL");

        // With the first flag false the baseline comes from the totals with no selection, so while
        // no tile is selected every change label starts hidden.
        ReflectTiles(false, true);


        // 호감도
        CampStatInLobby campInfoInLobby = _refCamp == CampType.MOUNTAIN ? LobbyManager.Instance.InnStatus.CampStatInLobby_Mou : LobbyManager.Instance.InnStatus.CampStatInLobby_Sea;

        // The mountain camp reads the mountain stats and every other camp reads the seaside stats,
        // matching the name choice above.
        _fameTier.SetFameValue(campInfoInLobby.Camp, campInfoInLobby.FameInfos);

        // 수상함
        int nDoubt = campInfoInLobby.CurDoubt;
        int nMaxDoubt = campInfoInLobby.CurMaxDoubt;
        _tooltipDoubtDesc.tooltipDesc = $"{Localization.Get("STRSYS_UI_TERM_DOUBT")} {nDoubt}/{nMaxDoubt}";
        // Example: doubt 30 of 120 gives a ratio of 0.25 and a fill of 0.75, so the gauge shows
        // the remaining share rather than the current doubt.
        float fRatio = (float)nDoubt / (float)nMaxDoubt;

        _gaugeDoubtDummy.fillAmount = 1.0f - fRatio;

        // Each meter's parent object is hidden, so none of the suspicion meter images show on this
        // board.
        foreach (var item in _imgSuspicionMeters) {
            item.transform.parent.gameObject.SetActive(false);
        }
    }

    // UIInnTileUI.PurchasedTile() 호출되어 본 함수 호출.
    public void ReflectTiles(bool isRefreshTileSpaceInfo, bool isPurchased) {

        // The baseline is fixed before SetBoardInfos runs, because the change labels subtract it
        // from the new totals.
        UpdateInitWeekInfoValeus(isRefreshTileSpaceInfo, isPurchased);

        SetBoardInfos();
    }

    public void DeselectTile() {
        // With both arrays cleared, the refresh below finds no selection, passes a null name and
        // shows the totals for no selected tile.
        for (int i = 0; i < _arrayRoomTiles.Length; i++) {
            _arrayRoomTiles[i].SelectTile(false);
        }

        for (int i = 0; i < _arrayfacilTiles.Length; i++) {
            _arrayfacilTiles[i].SelectTile(false);
        }

        SetBoardInfos();
    }

    public void ShowHighlightTile(int nIndex) {
        // Indices count facility tiles first and room tiles after: with 4 facility and 6 room
        // tiles, index 5 points at room tile 1 and 10 or more is rejected.
        if (nIndex < 0) {
            Debug.Log("(!) Wrong Range");
            return;
        }

        if (nIndex < _arrayfacilTiles.Length) {
            CommonTutorialEffect.Show(_arrayfacilTiles[nIndex].transform.position, TutorialPointerType.TOP);
        }
        else if (nIndex < _arrayfacilTiles.Length + _arrayRoomTiles.Length) {
            CommonTutorialEffect.Show(_arrayRoomTiles[nIndex - _arrayfacilTiles.Length].transform.position, TutorialPointerType.TOP);
        }
        else {
            Debug.Log("(!) Wrong Range");
        }
    }

    /// <summary>
    /// 타일 선택 셋팅 후 선택한 타일 반환
    /// </summary>
    public UIBoardTile SelectTileSpace(TileSpace beSelectedSpace) {
        if (beSelectedSpace == null) {
            return null;
        }
        UIBoardTile selectedTile = null;
        if (beSelectedSpace.IsRoomSpace) {
            // Matching is by reference to the same TileSpace object; if no tile holds it, nothing
            // is selected, the board still refreshes and null is returned.
            int tileIndex = System.Array.FindIndex(_arrayRoomTiles, x => x.RefSpace == beSelectedSpace);
            if (tileIndex != -1) {
                _arrayRoomTiles[tileIndex].SelectTile(true);
                selectedTile = _arrayRoomTiles[tileIndex];
            }
        }
        else {
            int tileIndex = System.Array.FindIndex(_arrayfacilTiles, x => x.RefSpace == beSelectedSpace);
            if (tileIndex != -1) {
                _arrayfacilTiles[tileIndex].SelectTile(true);
                selectedTile = _arrayfacilTiles[tileIndex];
            }
        }

        SetBoardInfos();
        return selectedTile;
    }

    public void SelectTileOnInitialize() {
        // 도미토리 최초 오픈중 SplitRoom True라면
        // 1층( arrayRoomTiles.Length - 1) 이 아니라 0층을 강제로 설정해 둡니다.
        var nIndex = CommonMethods.IsSplitIntoRoomInDormitory ? 0 : _arrayRoomTiles.Length - 1;

        _arrayRoomTiles[nIndex].SelectTile(true);
        // Setting the selected object and startsSelected puts navigation focus on the same tile
        // the detail view is showing.
        UICamera.selectedObject = _arrayRoomTiles[nIndex].gameObject;

        InnLobbyView.Instance.manageInn.SelectTileAndShowDetail(_arrayRoomTiles[nIndex].RefSpace);

        if (_arrayRoomTiles[nIndex].GetComponent<UIKeyNavigationToClick>() != null) {
           _arrayRoomTiles[nIndex].GetComponent<UIKeyNavigationToClick>().startsSelected = true;
        }
    }


    private void SetBoardInfos() {
        string targetStructUName = null;

        // Room tiles take precedence, so a selected facility tile is ignored whenever any room
        // tile is selected; with nothing selected the name stays null.
        if (System.Array.Exists(_arrayRoomTiles, x => x.IsSelected)) {
            var selectedTile = System.Array.Find(_arrayRoomTiles, x => x.IsSelected);

            if (selectedTile != null) {
                // A selected tile with no space yields a null name, the same as no selection.
                targetStructUName = selectedTile.RefSpace?.UName;
            }
            else {
                targetStructUName = "";
            }
        }
        else if (System.Array.Exists(_arrayfacilTiles, x => x.IsSelected)) {
            var selectedTile = System.Array.Find(_arrayfacilTiles, x => x.IsSelected);

            if (selectedTile != null) {
                targetStructUName = selectedTile.RefSpace?.UName;
            }
            else {
                targetStructUName = "";
            }
        }

        AllFacilityInfoForInnBoard facilInfo = InnTileManager.Instance.GetFacilityInfoStruct(targetStructUName, _refCamp);

        // This order is the index order RefreshPredictedWeeklyInfo reads back: beds, income, fame,
        // then the three experience values.
        int[] _weekValues = { facilInfo.TotalBedNum, facilInfo.TotalIncomeInDay, facilInfo.TotalFameInDay, facilInfo.TotalAbilExpOperOnDay, facilInfo.TotalAbilExpServOnDay, facilInfo.TotalAbilExpFoodOnDay };

        Dictionary<string, int> dicHpnCaseDataLowInfos = DecodingHpnCaseDataLowInfos(facilInfo.AllHpnCaseDataInfos);

        RefreshPredictedWeeklyInfo(_weekValues, dicHpnCaseDataLowInfos);

        SetRoomTilesOnBoard();

        SetFacilTilesOnBoard();
    }

    private Dictionary<string, int> DecodingHpnCaseDataLowInfos(string lowData) {
        Dictionary<string, int> lowInfoDic = new Dictionary<string, int>();
        // Entries are split by one separator, and each entry by another into a case uid and an
        // integer probability; a repeated uid keeps only its first probability.
        string[] lowInfos = lowData.Split(DIConstants.SeparatorChar);

        foreach (string infos in lowInfos) {
            string[] infoCodes = infos.Split(DIConstants.SeparatorForHpnAtFacil);
            if (!lowInfoDic.ContainsKey(infoCodes[0])) {
                lowInfoDic.Add(infoCodes[0], int.Parse(infoCodes[1]));
            }
        }

        return lowInfoDic;
    }

    // DateType 값 WeekInfo값 Var변수로 바꿀 경우 사용.
    private void RefreshPredictedWeeklyInfo(int[] varInfos, Dictionary<string, int> hpnCaseDataLowInfos) {
        int curBedNum = varInfos[0];
        int curIncomeInDay = varInfos[1];
        int curFameInDay = varInfos[2];
        int curOperExpInDay = varInfos[3];
        int curServExpInDay = varInfos[4];
        int curFoodExpInDay = varInfos[5];

        // Each total animates toward its new value over 0.2 seconds in a coroutine on this
        // component, and a later parse of these label texts reads whatever value the animation has
        // reached.
        StartCoroutine(TextEffect.StartChangeValue(_capacityNumber, 0.2f, curBedNum));
        StartCoroutine(TextEffect.StartChangeValue(_totalGoldCharge, 0.2f, curIncomeInDay, true));
        StartCoroutine(TextEffect.StartChangeValue(_totalFameBonus, 0.2f, curFameInDay, true));
        StartCoroutine(TextEffect.StartChangeValue(_totalOperExp, 0.2f, curOperExpInDay, true));
        StartCoroutine(TextEffect.StartChangeValue(_totalServExp, 0.2f, curServExpInDay, true));
        StartCoroutine(TextEffect.StartChangeValue(_totalFoodExp, 0.2f, curFoodExpInDay, true));

        // 개별 의심도는 미개방이라 표시하지 않음
        _totalDoubtBonus.text = "-";


        // 여기서 해피닝 카드를 셋팅해줍니다.
        List<HappeningCaseData> _arrHpnCases = new List<HappeningCaseData>();
        // The keys and values of one dictionary enumerate in matching order, so case i pairs with
        // probability i below.
        foreach (var caseUID in hpnCaseDataLowInfos.Keys.ToList()) {
            _arrHpnCases.Add(TableDataManager.Instance.FindHappeningCaseData(caseUID));
        }

        List<int> _occurProbabilities = hpnCaseDataLowInfos.Values.ToList();

        for (int i = 0; i < arrayHpnCards.Length; ++i) {

            arrayHpnCards[i].gameObject.SetActive(false);
            
            // Cards beyond the case count stay hidden; cases beyond the card count get no card and
            // are counted in the extra label instead.
            if (i < _arrHpnCases.Count)
            {
                arrayHpnCards[i].gameObject.SetActive(true);
                arrayHpnCards[i].Init(_arrHpnCases[i], _occurProbabilities[i], _refCamp);
            }
            else {
                
                arrayHpnCards[i].gameObject.SetActive(false);
            }

            
            
        }

        // The grid is repositioned after the cards' active states change so that its layout
        // matches them.
        gridHpnCards.Reposition();

        if (arrayHpnCards.Length < _arrHpnCases.Count) {
            // Example: 7 cases on 5 cards shows '+2'; otherwise the label is emptied.
            _labelExtraHpnNum.text = $"+{_arrHpnCases.Count - arrayHpnCards.Length}";
        }
        else {
            _labelExtraHpnNum.text = $"";
        }

        // Each change is the new total minus the baseline, so 12 beds against a baseline of 10
        // shows +2 through AddPlusSign, and a change of zero hides its label below.
        _varCapacityNumber.text = TextEffect.AddPlusSign(curBedNum - _fixedCapacity);
        _varGoldCharge.text = TextEffect.AddPlusSign(curIncomeInDay - _fixedIncome);
        _varFameBonus.text = TextEffect.AddPlusSign(curFameInDay - _fixedFame);
        _varOperExp.text = TextEffect.AddPlusSign(curOperExpInDay - _fixedOperExp);
        _varServExp.text = TextEffect.AddPlusSign(curServExpInDay - _fixedServExp);
        _varFoodExp.text = TextEffect.AddPlusSign(curFoodExpInDay - _fixedFoodExp);

        _varCapacityNumber.gameObject.SetActive(!(curBedNum == _fixedCapacity));
        _varGoldCharge.gameObject.SetActive(!(curIncomeInDay == _fixedIncome));
        _varFameBonus.gameObject.SetActive(!(curFameInDay == _fixedFame));
        _varOperExp.gameObject.SetActive(!(curOperExpInDay == _fixedOperExp));
        _varServExp.gameObject.SetActive(!(curServExpInDay == _fixedServExp));
        _varFoodExp.gameObject.SetActive(!(curFoodExpInDay == _fixedFoodExp));
    }

    void SetRoomTilesOnBoard()
    {
        for (int i = 0; i < _arrayRoomTiles.Length; i++) {
            TileSpace tileSpace = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayRoomTiles[i].PosIndex, _refCamp);

            // Room tiles whose space needs hiding while closed are hidden instead of initialised,
            // while facility tiles below are always initialised.
            if (tileSpace.NeedsToSetHideClosed) {
                _arrayRoomTiles[i].HideForClosedTile();
            }
            else {
                _arrayRoomTiles[i].Init(tileSpace);
            }
        }
    }

    void SetFacilTilesOnBoard()
    {
        for (int i = 0; i < _arrayfacilTiles.Length; i++)
        {
            TileSpace tileSpace = InnTileManager.Instance.FindTileSpaceForUIInnBoard(_arrayfacilTiles[i].PosIndex, _refCamp);

            _arrayfacilTiles[i].Init(tileSpace);
        }
    }

    /// <summary>
    /// 여관 화면 진입 최초 1회와 이후 본 메서드에서의 
    /// 초기 Expand 호감도 슬라이더와 Label값을 조정 해 줍니다.
    /// 그 구분자는 isExpand, isPurchased
    /// </summary>
    /// <param name="isExpand"></param>
    private void UpdateInitWeekInfoValeus(bool isExpand, bool isPurchased) {
        // The non-short-circuit & still needs both flags true; the baseline is then the totals
        // currently shown in the labels, and otherwise it is the tile manager's totals with no
        // selection.
        if (isExpand & isPurchased) {
            _fixedCapacity = int.Parse(_capacityNumber.text);
            _fixedIncome = int.Parse(_totalGoldCharge.text);
            _fixedFame = int.Parse(_totalFameBonus.text);
            _fixedOperExp = int.Parse(_totalOperExp.text);
            _fixedServExp = int.Parse(_totalServExp.text);
            _fixedFoodExp = int.Parse(_totalFoodExp.text);
        }
        else {
            AllFacilityInfoForInnBoard facilInfo = InnTileManager.Instance.GetFacilityInfoStruct(null, _refCamp);
            _fixedCapacity = facilInfo.TotalBedNum;
            _fixedIncome = facilInfo.TotalIncomeInDay;
            _fixedFame = facilInfo.TotalFameInDay;
            _fixedOperExp = facilInfo.TotalAbilExpOperOnDay;
            _fixedServExp = facilInfo.TotalAbilExpServOnDay;
            _fixedFoodExp = facilInfo.TotalAbilExpFoodOnDay;
        }
    }

}
