/// <summary>
/// End-of-day phase that checks goals on entry, then folds the day's data into the saved game state
/// in one pass.
/// </summary>
public class Phase_WrapupData : Phase
{
    public override PhaseType Type => PhaseType.WrapupData;

    protected override void OnEnter()
    {
        // 퀘스트 매니저 업무
        // 주간으로 넘어가기 직전에 감시해서 세팅에 맞게 아이템을 채운다
        QuestManager.Instance.Check_WrapupOnEnter();


        // 정산 전 체크 
        // 테마별로 미션메달을 획득한 상태라면 해당 미션 체크
        (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo).CheckGoal_WrapupOnEnter();
        // The goal check runs on entry, before OnExecute resets per-day data, so it still sees
        // this day's values.
        InnEventManager.Instance.CheckToBeRepairedPortalOnThisTurnForQClearTempWeek10();
    }

    protected override void OnQuit()
    {
    }

    protected override void OnExecute()
    {
        // Run order matters: the per-day reset comes last, after the other wrap-up steps have read
        // the day's data.
        WorkerManager.Instance.WrapupWispsData(Type);


        // 업적 정보 업데이트
        SkillManager.Instance.WrapupSkillsData();


        // 히스토리 (가건물 포함) 케이스 데이터 업데이트
        HappeningCaseManager.Instance.WrapupHpnCasesInGameData();


        // 매일의 퀘스트 정보 업데이트
        QuestManager.Instance.WrapupQuestItemsInGameData();


        // 하루가 끝나서 초기화할 대상들 초기화
        HappeningCaseManager.Instance.ResetDataForReactedHpn(CurPeriod == PeriodOfDay.NIGHT);
    }

    public override bool CheckEndPhase()
    {
        // All work happens in OnEnter and OnExecute, so the phase never waits.
        return true;
    }
}
