/*
 * Shows one pooled quest card on the stage: title, camp flag, coloured goal text with turn
 * warnings, and a visual state set through UIStateControl. Init stores the quest and fills the
 * card. UpdateCardUI is called again when the quest changes; it refreshes the text and switches
 * state only when the quest's state differs from the last one shown. A successful DONE draws
 * strike lines over the goal text. An ERROR state shrinks the card to nothing, after which
 * ClearQuestItem resets it, fires the despawn callback once and returns it to the pool. Result
 * cards skip the turn text and animations and show the title as a hover tooltip.
 */
using System;
using TMPro;
using UnityEngine;

public class UIQuestCard : MonoBehaviour
{
    public UIButton questCardButton;

    //Quest
    private QuestState _uiQuestCardState;
    private Quest _refQuestItem;
    /// <summary>
    /// The last goal text shown, compared on each update so the refresh feedback plays only when
    /// the text changes.
    /// </summary>
    private string _prevProgressInfo = "";

    [SerializeField] private UIStateControl _uiStateCtrl;
    [SerializeField] private GameObject _animCardRoot;
    [SerializeField] private UILabel _txtTitle;
    [SerializeField] private TMP_Text _txtGoal;
    [SerializeField] private UISprite _imgCampFlag;
    [SerializeField] private UISprite _imgCardIllust;
    [SerializeField] private GameObject[] _imgStrikeThroughs;
    [SerializeField] private MoreMountains.Feedbacks.MMFeedbacks _refreshFeedback;
    [SerializeField] private GameObject _effectLastTurn;

    [SerializeField] private bool _isResult;

    /// <summary>
    /// Run once when the card is cleared, then dropped.
    /// </summary>
    private Action _callbackDispawn;
    private bool _isAppeared = false;

    public Quest RefQuestItem => _refQuestItem;
    public bool IsAppeared => _isAppeared;

    public void SetCallback(Action callback)
    {
        _callbackDispawn = callback;
    }

    public void Init(Quest questItem, bool isForQuickLoadInProgress = false)
    {
        this.gameObject.SetActive(true);
        _refQuestItem = questItem;

        InitCardInfo();
    }

    /// <summary>
    /// 기본적인 정보 세팅
    /// </summary>
    private void InitCardInfo()
    {
        name = $"({_refQuestItem.RemainedTurn}T)UIQuestCard_{_refQuestItem.UName}";

        if(_isResult && _imgCardIllust != null)
            _imgCardIllust.spriteName = _refQuestItem.ThumbIconImg ?? "";

        UpdateCardUI();
        
        this.gameObject.SetActive(true);
        questCardButton.isEnabled = true;
    }

    public void ClickQuestCard()
    {
        // Clicks are ignored while a skill or happening is running, and on finished cards.
        if (SkillManager.Instance.IsOnSkillProgress || HappeningCaseManager.Instance.IsOnHpnProgress)
            return;

        if (_uiQuestCardState == QuestState.DONE)
            return;

        QuestInfoPopup.Instance.ShowQuestInfo(_refQuestItem);
    }

    public void OnHover(bool state)
    {
    // The tooltip shows only on result cards, slightly above the card; any other hover event hides
    // it.
    if(state && _isResult)
        {
            Vector3 newPosition = new Vector3(transform.position.x, transform.position.y + 0.09f, transform.position.z);            
            CommonToolTip.Instance.Show(_refQuestItem.L10N_Title, newPosition);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }

    }

    public void UpdateCardUI()
    {
        UpdateLabels();
        UpdateUIState();
    }

    private void UpdateLabels()
    {
        if (_refQuestItem == null)
        {
            return;
        }

        var questStateNote = (_refQuestItem.State == QuestState.DONE) ? "Z" : "";
        this.name = "("+ questStateNote + ")UIQuestCard_" + _refQuestItem.UName;

        var progressInfo = _refQuestItem.L10N_DescSuccess ?? "";

        if(!_isResult && _refQuestItem.IsLimitedTurnQuest)
        {
            // Turn text is added only for non-result, limited-turn quests. A RemainedTurn below 1
            // on an unfinished quest shows the red last-turn line and the last-turn effect.
            // Otherwise RemainedTurn + 1 is shown, so 2 reads as 3 turns.
            if (_refQuestItem.RemainedTurn < 1 && _refQuestItem.State != QuestState.DONE)
            {
                _effectLastTurn.SetActive(true);
                progressInfo += "\n" + "<color=#" + ColorUtility.ToHtmlStringRGB(UIColor.Red) + ">- " + Localization.Get("STRSYS_UI_QUESTCARD_LASTTURN") + "</color>";
            }
            else if (_refQuestItem.State != QuestState.DONE)
            {
                _effectLastTurn.SetActive(false);
                progressInfo += "\n- " + string.Format(Localization.Get("STRSYS_UI_QUESTCARD_REMAINTURN"), _refQuestItem.RemainedTurn + 1);
            }
            else
            {
                _effectLastTurn.SetActive(false);
            }
        }

        _txtTitle.text = _refQuestItem.L10N_Title;
        _imgCampFlag.spriteName = _refQuestItem.Camp == CampType.SEASIDE ? "campflag_s_1" : _refQuestItem.Camp == CampType.MOUNTAIN ? "campflag_s_2" : "campflag_s_3";
        _txtGoal.text = GetGoalTextColor(progressInfo, _refQuestItem.State);

        var buttonImg = questCardButton.GetComponent<UISprite>();
        if(buttonImg != null)
        {
            // The button background grows to the goal text's preferred height plus 12, so longer
            // text stays inside it.
            buttonImg.height = (int)(_txtGoal.preferredHeight) + 12;
        }

        if(_prevProgressInfo != progressInfo)
        {// 변화가 있는 경우에만 feedback play
            _prevProgressInfo = progressInfo;
            // Turning the feedback object off and on again restarts it.
            _refreshFeedback.gameObject.SetActive(false);
            _refreshFeedback.gameObject.SetActive(true);
        }

        // Card heights change with the text, so the grid is repositioned on every update.
        StageView.Instance.UIQuestCardList.RepositionCardGrid();
    }

    private void UpdateUIState()
    {
        if (_refQuestItem == null)
            return;

        // If the state matches the last one shown, there is nothing to switch or animate.
        if (_uiQuestCardState == _refQuestItem.State)
        {
            return;
        }

        var state = "";
        switch (_refQuestItem.State)
        {
            case QuestState.IN_PROGRESS:
                state = "Using";
                break;
            case QuestState.DONE:
                state = _refQuestItem.IsSuccess ? "Done" : "Failed";
                StageView.Instance.UIQuestCardList.RepositionCardGrid();
                break;
            default:
                state = "Normal";
                break;
        }

        // The shown state is stored before StartMoving, so a repeated update does not replay the
        // animations.
        _uiQuestCardState = _refQuestItem.State;
        _uiStateCtrl.SetState(state);

        StartMoving(_refQuestItem.State);
    }

    public void StartMoving(QuestState questItemState)
    {
        if (_isResult)
            return;

        if (questItemState == QuestState.DONE && _refQuestItem.IsSuccess)
        {
            int strikeThroughCount = (int)(_txtGoal.preferredHeight) / 30;
            for (int i = 0; i < _imgStrikeThroughs.Length; i++)
            {
                if (i < strikeThroughCount - 1)
                {
                    _imgStrikeThroughs[i].SetActive(true);
                }
            }
        }

        if (questItemState == QuestState.ERROR)
        {
            // StopMoving runs only after the shrink tween finishes, so the card is cleared once it
            // has vanished.
            TweenScale.Begin(this.gameObject, 0.15f, new Vector3(0, 0, 0)).
                SetOnFinished(() =>
                {
                    StopMoving();
                });
            SoundManager.Instance.PlaySoundByName("sfx_card_executed");
        }
    }

    // 트윈 완료 후 호출되는 함수
    private void StopMoving()
    {
        ClearQuestItem();
    }

    /// <summary>
    /// Resets every per-quest field before despawning. Setting the state to NOT_DRAW makes the next
    /// Init's UpdateUIState treat the new quest's state as a change.
    /// </summary>
    public void ClearQuestItem()
    {
        _refQuestItem = null;
        name = "UIQuestCard";
        questCardButton.isEnabled = false;
        _isAppeared = false;
        _prevProgressInfo = "";
        _uiQuestCardState = QuestState.NOT_DRAW;
        _effectLastTurn.SetActive(false);
        for (int i = 0; i < _imgStrikeThroughs.Length; i++)
        {
            _imgStrikeThroughs[i].SetActive(false);
        }

        this.gameObject.SetActive(false);
        // The callback is cleared after its single call, so a reused card cannot run it again.
        _callbackDispawn?.Invoke();
        _callbackDispawn = null;
        UILoader.Despawn(transform);
    }

    public void PlayCardDraw(bool isActive)
    {
        _animCardRoot.SetActive(isActive);
        if (isActive)
        {
            _isAppeared = true;
        }

    }

    private string GetGoalTextColor(string goalText, QuestState state)
    {
        // Finished quests get Brown300; every other state gets LightBrown.
        var textColor = (state == QuestState.IN_PROGRESS) ? UIColor.LightBrown : (state == QuestState.DONE) ? UIColor.Brown300 : UIColor.LightBrown; 

        return "<color=#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + goalText + "</color>";
    }
}
