/*
 * Moves ready characters into the inn. OnEnter takes the battle-ready characters and remembers the
 * camp of the first one ready to enter. It shows an enter popup for each staying mountain or
 * seaside character, sets the portal animation once, and then lets CharacterManager and
 * InnTileManager pick visitors for vacancies and reserved rooms. OnExecute may schedule a heatwave
 * happening for the next turn. CheckEndPhase is polled and returns false until every character's
 * action has ended, the portal animation call succeeds, and any inn event dialogue started at that
 * point has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Phase_EnterInn : Phase
{
    /// <summary>
    /// Holds the camp of the first character in _characters with ReadyToEnter, or NONE when there
    /// is none. OnExecute and the stage 10 event choice read it.
    /// </summary>
    private CampType _curEnterCamp = CampType.NONE;

    private List<CharacterInStage> _characters;

    private bool _isNobodyEnterInnOnThisTurn = false;
    /// <summary>
    /// Set once an inn event has been looked up, so repeated CheckEndPhase polls do not start the
    /// lookup again.
    /// </summary>
    private bool _hasInnEventOnExecute = false;

    /// <summary>
    /// Set for each ready mountain or seaside character. The popup's close callback clears it, and
    /// CheckEndPhase closes the popup if it is still set.
    /// </summary>
    private bool _isOnPlayingEnterInn = false;
    private bool _isOnPlayingInnEventOnExcute = false;
    /// <summary>
    /// Records that the unstable-portal branch ran for the first entering character; only the stage
    /// 10 event choice reads it.
    /// </summary>
    private bool _occurPotalError = false;
    
    public override PhaseType Type => PhaseType.EnterInn;

    protected override void OnEnter()
    {
        _hasInnEventOnExecute = false;
        _isOnPlayingInnEventOnExcute = false;
        _isOnPlayingEnterInn = false;
        _occurPotalError = false;

        _characters = CharacterManager.Instance.GetBattleReadyCharacters;
        _isNobodyEnterInnOnThisTurn = _characters.Count > 0 ? false : true;

        if (_characters.Exists(x => x.ReadyToEnter))
        {
            _curEnterCamp = _characters.Find(x => x.ReadyToEnter).Camp;
        }

        else
        {
            _curEnterCamp = CampType.NONE;
        }

        // Only the first ready mountain or seaside character sets the portal animation. The
        // argument depends on camp and portal state: mountain passes 2 with an unstable portal and
        // 3 without, and seaside passes the reverse.
        bool isFirstProjection = false;

        foreach (CharacterInStage c in _characters)
        {
            // Characters whose camp is neither MOUNTAIN nor SEASIDE pass through the switch with
            // no effect.
            if (c == null || c.ReadyToEnter == false)
                continue;

            switch (c.Camp)
            {
                case CampType.MOUNTAIN:
                    _isOnPlayingEnterInn = true;
                    if(c.IsNoStay == false)
                    {
                        EnterInnInfoPopup.Instance.ShowEnterInnPopup(
                            CampType.MOUNTAIN,
                            true,
                        () => _isOnPlayingEnterInn = false);
                    }
                    if (isFirstProjection == false)
                    {
                        if(HasUnstabledPortal)
                        {
                            _occurPotalError = true;
                            InnManagerOnStage.Instance.SetPortalAnimation(2);
                        }
                        else
                        {
                            InnManagerOnStage.Instance.SetPortalAnimation(3);
                        }
                        isFirstProjection = true;
                    }
                    break;

                case CampType.SEASIDE:
                    _isOnPlayingEnterInn = true;
                    if (c.IsNoStay == false)
                    {
                        EnterInnInfoPopup.Instance.ShowEnterInnPopup(
                            CampType.SEASIDE,
                            true,
                        () => _isOnPlayingEnterInn = false);
                    }
                    if (isFirstProjection == false)
                    {
                        if (HasUnstabledPortal)
                        {
                            _occurPotalError = true;
                            InnManagerOnStage.Instance.SetPortalAnimation(3);
                        }
                        else
                        {
                            InnManagerOnStage.Instance.SetPortalAnimation(2);
                        }
                        isFirstProjection = true;
                    }
                    break;
            }
        }

        // Built from all of CharacterManager's characters rather than from _characters, and leaves
        // out IsNoStay characters.
        var readyToEnterCharacters =
            CharacterManager.Instance.Characters.FindAll(
                x => x.ReadyToEnter && 
                x.IsNoStay == false);

        CharacterManager.Instance.PickVisitorsForVacancy(readyToEnterCharacters);

        // Re-queried after the vacancy pick and filtered on IsRejected, so reserved-room picking
        // sees the rejection state as it stands after that call.
        readyToEnterCharacters =
            CharacterManager.Instance.Characters.FindAll(
                x => x.ReadyToEnter && 
                x.IsNoStay == false &&
                x.IsRejected == false);

        InnTileManager.Instance.PickVisitorForReservedRoomForStory(readyToEnterCharacters);

        StageView.Instance.StageRoomInfo.HideObjBattle();
    }

    protected override void OnQuit()
    {
    }

    protected override void OnExecute()
    {
        // A heatwave case is considered only outside night, in heatwave weather, and when a
        // character entered from either camp.
        if (CurPeriod != PeriodOfDay.NIGHT)
        {
            if (WeatherManager.Instance.WeatherTypeOnThisTurn == WeatherType.HEATWAVE)
            {
                if (_curEnterCamp == CampType.MOUNTAIN || _curEnterCamp == CampType.SEASIDE)
                {
                    // Range(0, 100) on ints yields 0 to 99, so values below 33 give a 33 in 100
                    // chance.
                    int random_heatwave = UnityEngine.Random.Range(0, 100);
                    if (random_heatwave < 33)
                    {
                        string caseID = _curEnterCamp == CampType.MOUNTAIN
                                    ? "hpn_weather_heatwaveM"
                                    : "hpn_weather_heatwaveS";
                        // The case ID follows the entering camp. The case is added for the turn
                        // after CurTurnCount, which reads the free-mode or the normal stage
                        // counter.
                        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(caseID, CurTurnCount + 1);
                    }
                }
            }
        }
    }

    public override bool CheckEndPhase()
    {
        // Null entries are skipped, and any character still acting keeps the phase open.
        foreach (CharacterInStage c in _characters)
        {
            if (c == null)
                continue;

            if (c.ActionController.IsEndAction == false)
                return false;
        }
        
        // Runs on every poll after actions end, including polls that later return false while the
        // portal or the dialogue is still playing.
        if (StageView.Instance.IsFreeMode)
        {
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        }
        else
        {
            StageManager.Instance.UpdateSignObjStateAtEntrance();
        }

        // Called on each poll, and the phase cannot end until this call returns true.
        if (InnManagerOnStage.Instance.SetPortalAnimation(1) == false)
        {
            return false;
        }

        if (_isOnPlayingEnterInn)
        {
            EnterInnInfoPopup.Instance.Close(null);
        }

        SoundManager.Instance.StopMovingSound();
        // Once the list is cleared, later polls skip the character loop and go straight to the
        // portal and event checks.
        _characters.Clear();
        
        if(_hasInnEventOnExecute == false)
            _isOnPlayingInnEventOnExcute = PlayInnEventsOnExecuteAfterUnitEnterInn();

        if(_isOnPlayingInnEventOnExcute)
        {
            _hasInnEventOnExecute = true;
            
            // Waits for DialoguePortraitPopup.isEnd. Once it is true the flag drops, and later
            // polls return true directly.
            if (DialoguePortraitPopup.Instance.isEnd)
            {
                _isOnPlayingInnEventOnExcute = false;
            }
            else
                return false;
        }
        
        return true;
    }

    /// <summary>
    /// True when any support effect on the inn has type I_UNSTABLEPORTAL.
    /// </summary>
    private bool HasUnstabledPortal => 
        InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_UNSTABLEPORTAL);

    /// <summary>
    /// Returns true only when an inn event was applied, and free mode never applies one. Stages 10
    /// and 11 may return a stage-specific event's result directly. When none of their cases match,
    /// and for stage 9 or any other stage, the general check for this timing decides.
    /// </summary>
    private bool PlayInnEventsOnExecuteAfterUnitEnterInn()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return false;
        }

        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 9:
            {
                // T03 퀘스트 진행 중 s01_stage_5에서 선택지 1-2는
                // 당일 바로 발생은 당장 진행 가능한 유일한 선택지.
                // 하지만 파편은 분기 이후 S01_stage_3 사건이 당일 발생하므로
                // 혼선이 예상된다.
                // 즉 해당 case는 유저가 파편에 대한 이야기를 하지 못하도록 막을 수 있다.
                // 해당 이슈 해결을 위해 일단 즉시 발생으로 순서를 교체하며 해결해본다.

                if (QuestManager.Instance.IsClearedQuest("goal_t03S01_3") &&
                    StageManager.Instance.IsOccuredEvent("w09_stage_05") == false &&
                    HappeningCaseManager.Instance.FindInProgressHpnItem("hpn_goMeet_specT03_choice1") != null)
                {
                    // Only changes the happening's remaining turns; the method still continues to
                    // the general event check.
                    HappeningCaseManager.Instance.FindInProgressHpnItem("hpn_goMeet_specT03_choice1").ChangeRemainTurnToZero();
                }
            }
            break;
            case 10:
            {
                // With a portal error, the event follows the victim camp when one is set, and
                // otherwise the camp that entered. A NONE entering camp applies nothing here.
                if (_occurPotalError)
                {
                    var criminal = InnManagerOnStage.Instance.VictimCampThisTurnByPortalAccident;

                    if (criminal == CampType.NONE)
                    {
                        if (_curEnterCamp == CampType.MOUNTAIN)
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Ba");
                        }
                        else if (_curEnterCamp == CampType.SEASIDE)
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Bb");
                        }
                    }
                    else
                    {
                        if (criminal == CampType.MOUNTAIN)
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Aa");
                        }
                        else if (criminal == CampType.SEASIDE)
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Ab");
                        }
                    }
                }                
            }
            break;
            case 11:
            {
                if (StageManager.Instance.IsOccuredEvent("w11_stage_03") &&
                    QuestManager.Instance.IsClearedQuest("goal_t03S03_2") == false)
                {
                    var visitors = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();

                    // The exact skin name is tested before the name prefix, so that visitor gets
                    // the first event even when other matching visitors are present.
                    if (visitors.Exists(x => x.UName == "turtleN01_T03_Skin2"))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnStage("w11_stage_05s");
                    }

                    if (visitors.Exists(x => x.UName.Contains("turtleN01_T03_")))
                    {
                        return InnEventManager.Instance.ApplyInnEventsOnStage("w11_stage_05h");
                    }
                }
            }
            break;
        }
        
        if (InnEventManager.Instance.CheckEvent_OnExecuteAfterUnitEnterInn_EnterInn())
            return true;
        
        return false;
    }
}
