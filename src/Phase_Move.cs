/*
 * Runs the move phase of a turn. On enter it reorders the shared character list by board position,
 * computes paths for characters that are not staying, records whether a battle already exists,
 * resets per-tile counts, re-enables move skill cards, happening card input and camp emblems, and
 * plays any inn dialogue queued for this turn. On execute it locks that input, starts skill
 * installation and, during a battle, computes win rates. CheckEndPhase is then polled until
 * pre-moves, skill installation, every character's action and the dialogue popup have all
 * finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class Phase_Move : Phase
{
    #region Getter, Setter

    /// <summary>
    /// Raised just before skill installation starts in OnExecute and cleared by the installer's
    /// completion callback; while it is true, CheckEndPhase keeps the phase open.
    /// </summary>
    private bool _isSkillInstalling = false;
    private bool _beBattleOnEnter = false;

    public override PhaseType Type => PhaseType.Move;
    public override bool IsRequireUserReady => true;
    /// <summary>
    /// Captured once in OnEnter, before any character has moved this phase, so it reflects only
    /// battles that existed when the phase began.
    /// </summary>
    public bool BeBattleOnEnter => _beBattleOnEnter;

    #endregion

    #region Functions

    /// <summary>
    /// Sorting comes first because it reorders CharacterManager's shared list in place, so the path
    /// loop below and every later loop over Characters run in the sorted order.
    /// </summary>
    protected override void OnEnter()     //  초기화
    {
        // 행동 순서 정렬
        SortCharactersforMove();

        #region
        // 이동 전 "경로" 계산

        foreach (CharacterInStage chr in CharacterManager.Instance.Characters)
        {
            if (chr == null || chr.IsUseless)
            {
                continue;
            }
            if (chr.State != CharStateInStage.Staying)
            {
                chr.ActionController.CalculatePath();
            }
        }
        #endregion

        // 전투 체크하기
        _beBattleOnEnter = CharacterManager.Instance.CheckOccurringBattle(false);

        // 이동하기 전에 타일에 몇 명이 있는지 확인해서 변수 저장하기.
        RefTileMap.ResetCharactersOnTiles();

        // 이동 단계가 시작하면 전투 중이던 캐릭터에 대한 스킬 다시 표시하기 
        SkillManager.Instance.EnableMoveSkillCards(true);

        // Hpn 카드 인풋 처리 활성화
        StageView.Instance.UIHpnCardList.EnableHpnCards(true);

        // 각 캠프의 이모지 표시
        StageView.Instance.CampStatInfo_Forest.EnableEmblemButton(true);
        StageView.Instance.CampStatInfo_Seaside.EnableEmblemButton(true);

        // 배틀정보 보이기
        StageView.Instance.StageRoomInfo.ShowBattleInfo();

        // 스폰정보 표시하기
        StageView.Instance.NextSpawnInfo.ShowNextSpawnInfos();

        // 여관 이벤트 확인
        PlayInnEventsOnEnter();
    }

    protected override void OnExecute()     //  핵심
	{
        // 이동 실행
        // 커서를 로딩 모션으로 변경
        MouseControl.SetCursor(MouseCursorType.Loading);

        #region BM_P5
        CharacterManager.Instance.SetupPreMoveCharacterList();

        // 스킬 사용 및 사용중지선언
        SkillManager.Instance.EnableMoveSkillCards(false);
        // The flag is raised before the install call so that a completion callback fired
        // synchronously inside InstallSkillsOnExcute still leaves it false; raising it afterwards
        // would leave the phase waiting in that case.
        _isSkillInstalling = true;
        SkillManager.Instance.InstallSkillsOnExcute(PhaseType.Move, () => { _isSkillInstalling = false; });

        // Hpn 카드 인풋 처리 정지 
        StageView.Instance.UIHpnCardList.EnableHpnCards(false);

        // 각 캠프의 이모지 표시 정지
        StageView.Instance.CampStatInfo_Forest.EnableEmblemButton(false);
        StageView.Instance.CampStatInfo_Seaside.EnableEmblemButton(false);

        // 전투중이면 패배 확률 계산
        if (CharacterManager.Instance.BeInBattle)
        {
            BattleManager.Instance.CalculateWinRateWithBattleSkill();
        }
        #endregion
    }

    protected override void OnQuit()        //  마무리
    {
        // 이동 단계 종료 시점에, 퀘스트에 스폰점(문) 상태 확인하라고 알림
        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
        else
        {
            StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
    }

    public override bool CheckEndPhase()
    {
        #region BM_P5
        // Pre-move characters are gathered by SetupPreMoveCharacterList in OnExecute; the phase
        // waits until none of them still needs its pre-move and skill installation has completed.
        foreach (CharacterInStage chr in CharacterManager.Instance.CharactersInPreMove)
        {
            if (chr.ActionController.IsNeedPreMove)
            {
                return false;
            }
        }

        if (_isSkillInstalling) // 스킬이 설치 중이면 .
        {
            return false;
        }

        // Reached on every poll that passes the two checks above, including polls that later
        // return false while actions or dialogue are still running.
        CharacterManager.Instance.PreMovingIsOver(CurPeriod);
        #endregion

        // 모든 유닛이 동작 수행 완료했는지 체크
        // 하나라도 동작을 마치지 않았으면 false 리턴
        foreach (CharacterInStage chr in CharacterManager.Instance.Characters)
        {
            if (!chr.ActionController.IsEndAction)
            {
                return false;
            }
        }

        // 모두 끝났으면 넘어가기 전에,
        // 유닛 이동에 의한 사운드 중단 시키기
        SoundManager.Instance.StopMovingSound();

        // 캐릭터 대사 카드까지 모두 사라진 후 다음 Phase 진행
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Orders by row from highest to lowest and, within one row, by lane from lowest to highest:
    /// (row 2, lane 1), (row 3, lane 0), (row 2, lane 0) become (3,0), (2,0), (2,1). Equal row and
    /// lane compare as 0, and List.Sort is not stable, so such characters have no guaranteed order.
    /// </summary>
    public void SortCharactersforMove()
    {
        CharacterManager.Instance.Characters.Sort(delegate (CharacterInStage A, CharacterInStage B)
        {
            int result = 0;
            if (A.TilePosition.row > B.TilePosition.row)
            {
                result = -1;
            }
            else if (A.TilePosition.row < B.TilePosition.row)
            {
                result = 1;
            }
            else
            {
                if (A.TilePosition.lane > B.TilePosition.lane)
                {
                    result = 1;
                }
                else if (A.TilePosition.lane < B.TilePosition.lane)
                {
                    result = -1;
                }
            }
            return result;
        });
    }

    /// <summary>
    /// Returns whether any inn event was applied. In story mode, a matching special case for the
    /// week code applies its single event and returns at once, so the time-table, quest and
    /// happening events below are not played on that call.
    /// </summary>
    protected override bool PlayInnEventsOnEnter()
    {
        bool isFreeMode = StageView.Instance.IsFreeMode;
        if (!isFreeMode)
        {
            switch (RecordDataManager.Instance.CurWeekCode)
            {
                case "theme05_stage02":

                    break;
                case "theme02_stage03":
                    // Plays w07_stage_b2 only after w07_stage_b1 has occurred, only while b2 has
                    // not, and only if one unit of SARA cost is available.
                    if (StageManager.Instance.IsOccuredEvent("w07_stage_b1") && !StageManager.Instance.IsOccuredEvent("w07_stage_b2"))
                    {
                        if (CommonMethods.HasEnoughCost(CostType.SARA, 1))
                        {
                            InnEventManager.Instance.ApplyInnEventsOnStage("w07_stage_b2");
                            return true;
                        }
                    }
                    break;
                case "theme05_stage01":
                    if (!StageManager.Instance.IsOccuredEvent("w17_stage_02T"))
                    {
                        // If both w17_stage_01A and w17_stage_01B have occurred, the A branch
                        // wins.
                        bool isA = StageManager.Instance.IsOccuredEvent("w17_stage_01A");
                        bool isB = StageManager.Instance.IsOccuredEvent("w17_stage_01B");
                        if (isA)
                        {
                            InnEventManager.Instance.ApplyInnEventsOnStage("w17_stage_02A");
                            return true;
                        }
                        else if (isB)
                        {
                            InnEventManager.Instance.ApplyInnEventsOnStage("w17_stage_02B");
                            return true;
                        }
                    }
                    break;
            }
        }

        // 스토리 스테이지에서 다이얼로그 이벤트
        // 프리모드에서 다이얼로그 이벤트
        List<string> uNamesToPlay = new List<string>();
        // 1) 수동으로 스테이지에 배치된 이벤트
        string tempUNames;
        if (!isFreeMode)
        {
            // The time table is indexed from zero while the turn counters start at one, so turn 1
            // reads entry 0. Free mode uses the week-relative turn counter.
            tempUNames = StageManager.Instance.SpecDiagEventTimeTable[StageManager.Instance.TurnCount - 1];
        }
        else
        {
            tempUNames = FM_StageManager.Instance.SpecDiagEventTimeTable[FM_StageManager.Instance.TurnCountOnWeek - 1];
        }
        if (!string.IsNullOrEmpty(tempUNames))
        {
            // One entry can hold several event names joined by DIConstants.SeparatorChar; each
            // piece is queued in order.
            string[] uNames = tempUNames.Split(DIConstants.SeparatorChar);

            for (int i = 0; i < uNames.Length; i++)
            {
                uNamesToPlay.Add(uNames[i]);
            }
        }

        /// 2-1) Draw된 의뢰 카드를 가져오기 
        List<Quest> tempQuests = QuestManager.Instance.JustDrawedQuests?.FindAll(x => TableDataManager.Instance.FindInnEventData(x.NoticeEventName ?? "") != null);
        List<Quest> innEventQuests = tempQuests;
        foreach (Quest quest in innEventQuests ?? new List<Quest>())
        {
            uNamesToPlay.Add(quest.NoticeEventName);
        }

        // Draw된 Hpn카드를 가져오기 
        List<HappeningCase> tempHpnCases = HappeningCaseManager.Instance.JustDrawedHpnCases?.FindAll(x => TableDataManager.Instance.FindInnEventData(x.NoticeEventName ?? "") != null);
        List<HappeningCase> innEventHpnCases = tempHpnCases;
        foreach (HappeningCase hpnCase in innEventHpnCases ?? new List<HappeningCase>())
        {
            uNamesToPlay.Add(hpnCase.NoticeEventName);
        }

        if (uNamesToPlay.Count > 0)
        {
            // Events apply in queue order: time-table names, then quest notices, then happening
            // notices. Names are not deduplicated.
            foreach (string uname in uNamesToPlay)
            {
                InnEventManager.Instance.ApplyInnEventsOnStage(uname);
            }
            return true;
        }
        else {
            return false;
        }
    }
    #endregion
}
