/*
 * Shows the turn's notice popups before play continues: in free mode a wispie shop popup when its
 * turn comes, and a notice popup when quests or happenings need one. The phase requires the user
 * only when a popup was opened, and the last popup's close callback calls ExecuteAction.
 * CheckEndPhase then waits for every character to finish its action, stops movement sound and
 * re-lays out the card grids.
 */
using System;

public class Phase_PreNotice : Phase
{
    #region Getter, Setter

    private bool _isRequiresUserReady = false;

    public override PhaseType Type => PhaseType.PreNotice;
    public override bool IsRequireUserReady => _isRequiresUserReady;

    #endregion

    #region Functions

    protected override void OnEnter()       //  Turn 종료 시 출력 메시지 필요 판단
    {
        // The cursor leaves its loading state only when a popup is waiting on the user.
        _isRequiresUserReady = CheckAndPopupNotice();
        if (_isRequiresUserReady)
        {
            MouseControl.SetCursor(MouseCursorType.FinishLoading);
        }
    }

    protected override void OnExecute() { }

    protected override void OnQuit() { }

    public override bool CheckEndPhase()
    {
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

        // 카드 그리드 재정렬
        StageView.Instance.UIHpnCardList.RepositionCardGrid(PhaseType.None);
        StageView.Instance.UIQuestCardList.RepositionCardGrid();

        return true;
    }

    private bool CheckAndPopupNotice()
    {
        bool hasNoticeOnExtra = false;
        bool hasNoticeOnCase = false;

        // 위습이들 마켓 생성 및 팝업
        if (StageView.Instance.IsFreeMode)
        {
            if (FM_StageManager.Instance.IsTurnToOpenWispieShop)
            {
                hasNoticeOnExtra = true;
                FM_StageManager.Instance.SetWispieShopItem();
            }
        }

        // Quest와 HappeningCase 관련 알림 팝업
        bool chkNotice_Quest = QuestManager.Instance.NeedsNoticeOnThisTurn;
        bool chkNotice_HpnCase = HappeningCaseManager.Instance.NeedsNoticeOnThisTurn;
        if (chkNotice_Quest || chkNotice_HpnCase)
        {
            hasNoticeOnCase = true;
        }

        Action callbackExecute = delegate { ExecuteAction(); };

        // When both apply, the wispie popup comes first, its close callback opens the notice
        // popup, and that popup in turn calls ExecuteAction.
        if (hasNoticeOnExtra && hasNoticeOnCase)        // Extra 팝업 후 Case 팝업
        {
            WispiesHelpPopup.Instance.Show(delegate
            {
                HappeningNoticePopup.Instance.ShowTurnNoticePopup(callbackExecute);
            });
            return true;
        }

        if (hasNoticeOnCase)
        {
            HappeningNoticePopup.Instance.ShowTurnNoticePopup(callbackExecute);
        }
        else if (hasNoticeOnExtra)
        {
            WispiesHelpPopup.Instance.Show(callbackExecute);
        }
        else
        {
            // With no popup this returns false, so OnEnter leaves the user-ready flag off.
            return false;
        }
        return true;
    }

    #endregion
}
