using System;

/// <summary>
/// Base of one turn phase. Enter plays the start effect, then runs OnEnter. It then runs
/// ExecuteAction straight away unless the phase waits for user input.
/// </summary>
public abstract class Phase
{
    public bool HasExecuted = false;

    public virtual PhaseType Type { get; }

    /// <summary>
    /// False = Playing Phase automatically road, True = Wait for Input from Manager.
    /// </summary>
    public virtual bool IsRequireUserReady => false;

    /// <summary>
    /// Phase가 시작되고 아무런 조작을 하지 않았을 경우를 대비하여 Phase class의 OnEnter()을 따로 해석하지 않고, 싱글톤인 PhaseManager에서 Stage타입에 맞는 Phase객체를 해석하도록 하여 바뀔 수 있음.
    /// </summary>
    protected abstract void OnEnter();
    protected abstract void OnExecute();
    protected abstract void OnQuit();

    public void Enter()
    {
        // HasExecuted is true only between ExecuteAction and the next Enter or Quit.
        HasExecuted = false;

        PlayStartPhaseEffect(() =>
        {
            OnEnter();
            if (IsRequireUserReady == false) ExecuteAction();
        });
    }
    public void ExecuteAction()
    {
        HasExecuted = true;

        OnExecute();
        // The phase-type notice is raised after OnExecute, so listeners see the state OnExecute
        // has already changed.
        PhaseManager.Instance.OnExecuteAction?.Invoke(Type);
    }
    public void Quit()
    {
        HasExecuted = false;
        OnQuit();
    }
    /// <summary>
    /// return True if ready to next stage, else false.
    /// </summary>
    /// <returns></returns>
    public virtual bool CheckEndPhase() { return true; }

    /// <summary>
    /// 유저와 주인공이 등장하는 연출이 시작되기 전에 재생되는 만화연출
    /// ex 병상일기 이벤트
    /// return True if there is the event, else false.
    /// </summary>
    /// <returns></returns>
    public virtual bool CheckEventOnEnter() { return true; }

    /// <summary>
    /// 매 페이즈의 재연출을 담당하는 장치
    /// -> 전투는 Phase에 명시된 패턴이 있어서 clear
    /// -> 유저가 등장하는 연출은 유저의 시체를 clear
    /// </summary>
    /// <param name="callback"></param>
    public virtual void PlayStartPhaseEffect(Action callback)
    {
        callback?.Invoke();
    }
    protected virtual bool PlayInnEventsOnEnter()
    {
        return false;
    }
    /// <summary>
    /// Normal and free mode keep the period, counters and maps in different managers. These getters
    /// pick one source by StageView.IsFreeMode.
    /// </summary>
    protected PeriodOfDay CurPeriod
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
                return StageManager.Instance.CurPeriodOfDay;
            else
                return FM_StageManager.Instance.CurPeriod;
        }
    }
    protected int CurTurnCount
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
                return StageManager.Instance.TurnCount;
            else
                return FM_StageManager.Instance.TurnCountOnWeek;
        }
    }
    protected int CurDayCount
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
                return StageManager.Instance.DayCount;
            else
                return FM_StageManager.Instance.DayCountOnWeek;
        }
    }
    protected SkillTileMap RefSkillTileMap
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
                return StageManager.Instance.skillTileMap;
            else
                return FM_StageManager.Instance.fmSkillTileMap;
        }
    }
    protected TileMap RefTileMap
    {
        get
        {
            if (StageView.Instance.IsFreeMode == false)
                return StageManager.Instance.tileMap;
            else
                return FM_StageManager.Instance.fmTileMap;
        }
    }
}
