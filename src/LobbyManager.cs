using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    private static LobbyManager _instance;
    public static LobbyManager Instance
    {
        get
        {
            // The instance is looked up lazily and stays null if no LobbyManager is in the scene.
            if (_instance == null)
            {
                _instance = FindObjectOfType<LobbyManager>();
            }
            return _instance;
        }
    }

    private WeekInitData _curWeekInitData;   // 이번 주차에 주어지는 WeekInitData. 로비에서도 계속 사용되므로, 초기화 관리는 LobbyManager에서 한다.
    public WeekInitData CurWeekInitData { get { return _curWeekInitData; } }

    private InnStatusInLobby _innStatus;   // 로비에서는, 숙소 정보를 이쪽에서 관리하는 게 편하다.
    public InnStatusInLobby InnStatus { get { return _innStatus; } }

    private List<InnEventData> _readyInnEvents = new List<InnEventData>(); // 이번 주차에서 맨 처음 로비 입장할 때 실행될 이벤트들 저장

    public void InitForNewWeek(bool isNewGame)
    {
        // The autosave runs before the isNewGame flag is cleared and before this week's data is
        // loaded. A new game skips it.
        if(!isNewGame)
        {
            CommonMethods.AutoSaveGameOnLobby();
        }

        RecordDataManager.Instance.RecordData.isNewGame = false;

        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        string[] innEventUNames = _curWeekInitData.eventsOnPreInter.Split(DIConstants.SeparatorChar);
        DecodeStringToInnEventDatas(innEventUNames);

        InnTileManager.Instance.InitForNewWeekInLobby();    // 새로운 주가 시작되면, 숙소의 각 타일에 대한 정보 초기화 진행

        RecordDataManager.Instance.RegisterCharacterSkillForNewWeek();

        _innStatus = new InnStatusInLobby();

        // Refunds write into _innStatus, so it must be created before this call.
        GetTokenForRefundDormitorys();

        /* 전체 목표 체크 - 새로운 주차 시작했을 때. */
        RecordDataManager.Instance.CurThemeInfo.Refresh_CheckGoal_EnterLobby();
    }


    /// <summary>
    /// Unlike a new week, this path queues no start-of-week events and makes no dormitory refunds.
    /// </summary>
    public void InitForLoadWeek()
    {
        _curWeekInitData = TableDataManager.Instance.FindWeekInitData(RecordDataManager.Instance.CurWeekCode);

        InnTileManager.Instance.InitOnLoadSavedataInLobby(false);

        RecordDataManager.Instance.RegisterCharacterSkillForNewWeek();

        _innStatus = new InnStatusInLobby();

        /* 전체 목표 체크 - 이어하기 했을 때. */
        RecordDataManager.Instance.CurThemeInfo.Refresh_CheckGoal_EnterLobby();
    }


    private void DecodeStringToInnEventDatas(string[] innEventUNames)
    {
        for(int i = 0; i < innEventUNames.Length; ++i)
        {
            InnEventData innEventData = TableDataManager.Instance.FindInnEventData(innEventUNames[i]);

            // Names with no matching event data are skipped.
            if(innEventData != null)
            {
                _readyInnEvents.Add(innEventData);
            }
        }
    }


    public void PlayInnEventsOnEnterIntermission()
    {
        for(int i = 0; i < _readyInnEvents.Count; ++i)
        {
            InnEventManager.Instance.ApplyInnEventsOnPreInter(_readyInnEvents[i]);
        }
    }


    public void ShowNewUnlockedInnTilesOnThisWeek()
    {
        // 이번 주차에 새롭게 잠금 해제된 숙소 타일이 존재한다면, 팝업 창을 띄워서, 알려준다. 
        if(InnTileManager.Instance.HasNewUnlockedInnTile)
            NewFacilNoticePopup.Instance.Show(null);
    }


    public void EnterStageView()
    {
        RecordDataManager.Instance.SetFlagAboutNewInitForLobby(false);

        // RecordTileSpaceInfosForStage() 메서드 호출은, Stage로 넘어가기 전에 한 번만 호출해 줘야 한다.
        InnTileManager.Instance.RecordTileSpaceInfosForStage(); // 일부 타일에서 추가적으로 생성된 타일 공간들 위치 정보 저장

        // 토큰/돈 정보 저장 및 월급날 여사장 관련 토큰 거래 처리.
        RecordDataManager.Instance.UpdateRecordDataOnLobby(_innStatus);

        // Saving after UpdateRecordDataOnLobby stores the token changes made in the lobby.
        CommonMethods.AutoSaveGameOnLobby();
        ViewLoader.Instance.LoadView(ViewType.StageView);   // 스테이지로 장면 전환
    }


    public void EnterStageViewOnDelay()
    {
        StartCoroutine(WaitAndEnterStageView());
    }


    private IEnumerator WaitAndEnterStageView()
    {
        // The first wait always runs, so entry takes at least 0.2 seconds. After that it polls
        // every 0.1 seconds and never enters the stage while the dialogue has not ended.
        yield return new WaitForSeconds(0.2f);

        while(!DialoguePortraitPopup.Instance.isEnd)
        {
            yield return new WaitForSeconds(0.1f);
        }

        EnterStageView();
    }


    public void SpendTokenForBuyTile(object targetTile)
    {
        int costCampToken;
        int costGoldToken;
        CampType campType;

        // Only an exact RoomTile or FacilTile type matches. Any other object, subclasses included,
        // returns without charging anything.
        if(targetTile.GetType() == typeof(RoomTile))
        {
            costCampToken = ((RoomTile)targetTile).CostCampToken;
            costGoldToken = ((RoomTile)targetTile).CostGoldToken;

            campType = ((RoomTile)targetTile).PossibleCamp;
        }
        else if(targetTile.GetType() == typeof(FacilTile))
        {
            costCampToken = ((FacilTile)targetTile).CostCampToken;
            costGoldToken = ((FacilTile)targetTile).CostGoldToken;

            campType = ((FacilTile)targetTile).PossibleCamp;
        }
        else
        {
            return;
        }

        switch(campType)
        {
            case CampType.MOUNTAIN:
                _innStatus.SpendDirectlyToken(CampType.MOUNTAIN, costCampToken);
                _innStatus.SpendDirectlySpecialToken(costGoldToken);
                break;
            case CampType.SEASIDE:
                _innStatus.SpendDirectlyToken(CampType.SEASIDE, costCampToken);
                _innStatus.SpendDirectlySpecialToken(costGoldToken);
                break;
            // Camp types other than MOUNTAIN and SEASIDE only cost gold tokens; their camp token
            // cost is ignored.
            default:
                _innStatus.SpendDirectlySpecialToken(costGoldToken);
                break;
        }

        // 숙소 구매시 토큰 텍스트 즉시 갱신
        InnLobbyView.Instance.manageInn.UpdateTokenNumbers();
    }


    public void GetTokenForRefundTile(int campTokenPrice, int goldTokenPrice, CampType targetCamp)
    {
        // 시설/객실 판매를 통해, 토큰 현황을 관리한다.
        // 판매 시에는, 마찬가지로 캠프 토큰과 금화(고양이)의 수가 판매 그 즉시 증가해야 한다.

        if(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE)
        {
            // Refunds go through the spend methods with negated prices, so a sale of 3 camp tokens
            // calls SpendDirectlyToken with -3 and raises the count by 3.
            _innStatus.SpendDirectlyToken(targetCamp, -1 * campTokenPrice);
            _innStatus.SpendDirectlySpecialToken(-1 * goldTokenPrice);
        }
        else
        {
            _innStatus.SpendDirectlySpecialToken(-1 * goldTokenPrice);
        }

        InnLobbyView.Instance.manageInn.UpdateTokenNumbers();
    }


    // 숙소 타일 삭제로 인한 캠프 토큰 반환
    private void GetTokenForRefundDormitorys()
    {
        if(!CommonMethods.IsSplitIntoRoomInDormitory) return;

        int tokenForSeaside = InnTileManager.Instance.GetRefundTokenNumForDormitory(CampType.SEASIDE);
        int tokenForMountain = InnTileManager.Instance.GetRefundTokenNumForDormitory(CampType.MOUNTAIN);

        // If either camp has a refund, both calls run, and a zero refund adds nothing.
        if(tokenForMountain == 0 && tokenForSeaside == 0) return;

        GetTokenForRefundTile(tokenForSeaside, 0, CampType.SEASIDE);
        GetTokenForRefundTile(tokenForMountain, 0, CampType.MOUNTAIN);
    }
}
