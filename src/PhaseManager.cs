/*
 * Runs the turn loop as a state machine over the Phase objects kept in _phases. Awake registers
 * one instance per phase class. Update polls the current phase and calls ChangeToNextPhase once it
 * reports its entry event, its execution and its end as done. ChangeToNextPhase then quits the
 * phase, picks the successor with GetNextPhaseType, sets it and enters it. Leaving Result also
 * handles end of turn, end of week or stage, game over and autosave, and can defer the next phase
 * to a popup callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 페이즈를 관리하는 클래스.(턴상의 처리들)
public class PhaseManager : MonoBehaviour
{
    private static PhaseManager _instance;
    private Phase _currentPhase;

    private bool _alreadyBattle;
    private bool _isQuickLoading;

    public System.Action<PhaseType> OnPhaseChanged;
    public System.Action<PhaseType> OnExecuteAction;

    private bool _isFreeMode;

    /// <summary>
    /// Creates a host GameObject on first access if none exists. AddComponent runs Awake at once,
    /// so the phases are registered before the instance is returned.
    /// </summary>
    public static PhaseManager Instance {
        get {
            if (_instance == null) {
                GameObject go = new GameObject("~PhaseManager");
                _instance = go.AddComponent<PhaseManager>();
            }
            return _instance;
        }
    }

    public Phase CurrentPhase { get { return _currentPhase; } }

    public PhaseType CurrentType { get { return _currentPhase != null ? _currentPhase.Type : PhaseType.None; } }

    public bool IsRequireUserReady { get { return _currentPhase.IsRequireUserReady; } }

    public bool AlreadyBattle { get { return _alreadyBattle; } }


    void Awake() {
        RegisterPhase<Phase_SetupTurn>();
        RegisterPhase<Phase_PreNotice>();
        RegisterPhase<Phase_Move>();
        RegisterPhase<Phase_Battle>();
        RegisterPhase<Phase_EnterInn>();
        RegisterPhase<Phase_StayingInn>();
        RegisterPhase<Phase_WrapupData>();
        RegisterPhase<Phase_Result>();
    }

    // 게임 시작
    public void StartGame(bool isFreeMode) 
    {
        _isFreeMode = isFreeMode;
        if (_isFreeMode) AutoSaveStage(FM_StageManager.Instance.DayCountOnWeek, isFreeMode);
        else AutoSaveStage(StageManager.Instance.DayCount, isFreeMode);

        // SetPhase fires OnPhaseChanged before Enter, so listeners see the new type before the
        // phase starts.
        SetPhase(PhaseType.SetupTurn);
        _currentPhase.Enter();
    }

    public void QuickLoadGame(bool isFreeMode) 
    {
        _isFreeMode = isFreeMode;
        SetPhase(PhaseType.SetupTurn);
        _currentPhase.Enter();
        _isQuickLoading = true;
    }

    private T RegisterPhase<T>() where T : Phase, new() {
        // Matches by exact runtime type, so registering the same class twice returns the first
        // instance instead of adding a duplicate.
        T phase = Phase<T>();
        if (phase != null)
            return phase;

        phase = new T();
        _phases.Add(phase);

        return phase;
    }

    private T Phase<T>() where T : Phase {
        foreach (var iter in _phases) {
            if (typeof(T) == iter.GetType())
                return (T)iter;
        }

        return null;
    }

    void Update() {
        if (_currentPhase == null)
            return;

        // The && chain short-circuits, so HasExecuted and CheckEndPhase are queried only once
        // CheckEventOnEnter returns true. While a phase fails any of the three, Update leaves the
        // game in that phase.
        if (_currentPhase.CheckEventOnEnter() && _currentPhase.HasExecuted && _currentPhase.CheckEndPhase()) {
            // 페이즈를 종료합니다. (같은 페이즈 재실행 가능)
            this.ChangeToNextPhase();
        }
    }

    // 페이즈 찾기
    private Phase FindPhase(PhaseType type) 
    {
        foreach (var phase in _phases) {
            if (phase.Type == type) 
                return phase;
        }

        return null;
    }

    // 페이즈 설정
    private void SetPhase(PhaseType type) 
    {
        Phase phase = this.FindPhase(type);
        // When the type is missing, the current phase stays as it was and no change event is sent.
        if (phase == null) {
            Debug.LogErrorFormat("Can't find Phase Type - {0}", type);
            return;
        }

        _currentPhase = phase;

        OnPhaseChanged?.Invoke(type);
    }

    public void ChangeToNextPhase() 
    {
        // Quit runs before any branch, including the branches that return without entering a new
        // phase.
        _currentPhase.Quit();

        

        // 마지막 턴일 때 
        if (_currentPhase.Type == PhaseType.Result) {
            // 날짜 증가
            if (IsLastTurnOnWeek) {

                #region 자유모드일 경우
                if (_isFreeMode) {
                    MouseControl.Clear();
                    if (!FM_StageManager.Instance.CheckClearThisWeek()) 
                    {
                        Debug.Log("자유모드 게임오버 팝업");
                        GameOverPopup.Instance.ShowWhenFailToAchiveGoalOnFreeMode();
                        return;
                    }

                    // Gold and token are read before the week wrap-up, so the popup receives the
                    // values from before WrapUpGoldAndTokenOnWeekForFM runs.
                    int goldTemp = InnManagerOnStage.Instance.FM_curGold;
                    int tokenTemp = InnManagerOnStage.Instance.FM_curToken;
                    InnManagerOnStage.Instance.WrapUpGoldAndTokenOnWeekForFM();
                    FM_StageManager.Instance.WrapUpRewardsOnThisWeek();
                    GameResultPopup_FM.Instance.Show_FM(goldTemp, tokenTemp, FM_StageManager.Instance.CurFmThemeInfo.IsLastWeek(true), () => 
                    {
                        // When OnEndWeek returns false, play goes on: the stage restarts, and in
                        // its callback the phase after Result (SetupTurn) is entered and the new
                        // week is autosaved. Otherwise the free-mode result view is loaded.
                        if (!FM_StageManager.Instance.OnEndWeek())
                        {
                            StageView.Instance.RestartStage_FM(() =>
                            {
                                PhaseType nextPhaseType = GetNextPhaseType();
                                SetPhase(nextPhaseType);
                                _currentPhase.Enter();
                                AutoSaveStage(FM_StageManager.Instance.DayCountOnWeek, _isFreeMode);
                            });
                        }
                        else
                        {
                            ViewLoader.Instance.LoadView(ViewType.FM_ResultView);
                        }
                    });
                }
                #endregion

                #region 스토리 모드일 경우
                else {
                    // 승리했을 때
                    if (QuestManager.Instance.CheckStageClearAtLastTurn()) {
                        GameResultPopup.Instance.Show();
                    }
                    // 실패했을 때
                    else {
                        var failedQuests = QuestManager.Instance.DrawedQuestItems.FindAll(x => x.IsEssential && x.IsFailed);
                        // The game-over popup appears only when at least one essential quest has
                        // failed; with none, this branch shows nothing.
                        if (failedQuests.Count > 0) {
                            GameOverPopup.Instance.ShowWhenQuestsFailOnResultPhase(failedQuests);
                        }
                    }
                }
                #endregion

                // All last-turn paths end without entering a new phase here. In free mode the next
                // phase is entered later, in the popup callback, when the week continues.
                return;
            }


            if (QuestManager.Instance.CheckStageFailedDuringStage()) {
                var failedQuests = QuestManager.Instance.DrawedQuestItems.FindAll(x => x.IsEssential && x.IsFailed);
                if (failedQuests.Count > 0) {
                    GameOverPopup.Instance.ShowWhenQuestsFailOnResultPhase(failedQuests);
                }
                return;
            }


            //결과창에서 다음턴으로 가기 전에 진행도 상황 체크하고 갱신
            if (_isFreeMode) {
                FM_StageManager.Instance.OnEndTurn();
                // Saves only when OnEndTurn has brought the period back to the enum's default
                // value, rather than after every turn.
                if (FM_StageManager.Instance.CurPeriod == default(PeriodOfDay))
                    AutoSaveStage(FM_StageManager.Instance.DayCountOnWeek, _isFreeMode);
            }
            else {
                StageManager.Instance.OnEndTurn();
                if (StageManager.Instance.CurPeriodOfDay == default(PeriodOfDay))
                    AutoSaveStage(StageManager.Instance.DayCount, _isFreeMode);
            }

            //이 시점에서부터 새 턴
            PhaseType type = GetNextPhaseType();
            SetPhase(type);
            _currentPhase.Enter();
        }
        else {

            if (_currentPhase.Type == PhaseType.Move)
                _isQuickLoading = false;

            PhaseType targetType = GetNextPhaseType();
            SetPhase(targetType);
            _currentPhase.Enter();
        }
    }


    private PhaseType GetNextPhaseType()
    {
        // Relies on the PhaseType declaration order: the next phase is the current value plus one,
        // with Result wrapping to SetupTurn. Example: leaving Move yields Battle, which becomes
        // EnterInn when CharacterManager reports no battle.
        PhaseType type = (_currentPhase.Type == PhaseType.Result ? PhaseType.SetupTurn : _currentPhase.Type + 1);
        if (type == PhaseType.Battle) {
            type = CharacterManager.Instance.BeInBattle ? PhaseType.Battle : PhaseType.EnterInn;
            // This is the only place in the class that assigns _alreadyBattle, and it only sets it
            // to true.
            if (type == PhaseType.Battle)
                _alreadyBattle = true;
        }

        return type;
    }

    #region 페이즈가 이동이나 전투 등등에 들어갈때마다 저장되었지만 코드 더 추가해서 턴 초에만 저장되도록.

    // 시작전과 결과에서만 저장되도록.
    void AutoSaveStage(int dayCount, bool isFreeMode) {
        // The branch follows StageView.Instance.IsFreeMode. In free mode the stage data is saved
        // by DayCountOnWeek, and the full free-mode save runs only when dayCount is 1. Story mode
        // saves the stage data and the game every time.
        if (StageView.Instance.IsFreeMode) {
            Debug.Log($"### {dayCount}일차 저장 - {_currentPhase}");
            FM_StageManager.Instance.UpdateEquipSkillInfos();
            StageSaveManager.Instance.SaveStageData(FM_StageManager.Instance.DayCountOnWeek, true);
            if (dayCount == 1)
                CommonMethods.SaveGameForFreeMode();
        }
        else {
            RecordDataManager.Instance.SaveStageData(dayCount); 
            CommonMethods.SaveGameForStage();
        }
    }

    #endregion

    private bool IsLastTurnOnWeek { get { return _isFreeMode ? FM_StageManager.Instance.IsLastTurnOnWeek : StageManager.Instance.IsLastTurn; } }
    private PeriodOfDay CurPeriod { get { return _isFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay; } }


    /// <summary>
    /// Field initializers run before Awake, so the list exists when RegisterPhase is called there.
    /// </summary>
    private List<Phase> _phases = new List<Phase>();
}
