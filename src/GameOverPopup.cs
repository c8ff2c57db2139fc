/*
 * Shows the stage game-over popup. Each public Show entry point picks a localized title and
 * description, sets the title position and description height for whether quest cards appear, then
 * hands off to SetPopup. SetPopup stops the music, hides the stage UI, marks the popup as open and
 * starts DrawText, which types the description one letter at a time. Once typing ends, DrawText
 * reveals the quest grid if requested and starts PlayAnimation. In normal mode PlayAnimation opens
 * the quick-load list and subscribes OnCancel to the UI "Cancel" action; in free mode it shows the
 * next button. Close undoes the stage UI and input changes and, in free mode, loads the result
 * view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class GameOverPopup : FunctionPopupBase
{
    public UILabel titleText;
    public UILabel descText;

    [Tooltip("Position Y of Title Text depends on if the quests is or not.")]
    [SerializeField] private Vector2 _yPositionOfTitle; // 퀘스트 리스트를 보여주느냐에 따른 Title Text의 Position Y

    [Tooltip("Height of Description Text depends on if the quests is or not.")]
    [SerializeField] private Vector2 _rangeofDescHeight; // 0번은 퀘스트 리스트(in range)를 보여주지 않을 때, 1번은 보여줄 때

    [SerializeField] private UIQuickLoad _uiQuickLoad;
    [SerializeField] private GameObject _quickLoadPanel;
    [SerializeField] private GameObject _buttonsMenu;

    [SerializeField] private UIQuestCard[] uIQuestCard;
    [SerializeField] private UIGrid _gridQuestCards;

    [SerializeField] private UILabel[] labelSuccess;

    [SerializeField] private GameObject _btnNext_FM;

    private bool _animatingText = false;
    private bool _isShowQuests = false;
    /// <summary>
    /// Set in SetPopup and cleared in Close, but only ShowWhenQuestFails checks it, so the other
    /// Show methods can still run while the popup is open.
    /// </summary>
    private bool _isPoppingUp = false; // 중복 팝업 방지 기믹용

    private static GameOverPopup _instance;
    /// <summary>
    /// The first access creates the window from the prefab and fetches the quick-load list once;
    /// later accesses return the same object.
    /// </summary>
    public static GameOverPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Create temporary instance for initial loading
                _instance = CreateWindow<GameOverPopup>("Prefabs/UI/Popups/GameOverPopup", null);
                _instance._uiQuickLoad.GetSPList();
            }

            return _instance;
        }
    }
    public void Init()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the quest flag without calling SetElementsByShowQuestList, so the title position and
    /// description height stay as the last layout call left them.
    /// </summary>
    public void Show(string title, string description)
    {
        _isShowQuests = false;
        SetPopup(title, description);
    }

    public void ShowWhenMaxDoubt()
    {
        string titleInUI = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
        string descInUI = Localization.Get("STRSYS_UI_GAMEOVER_DESC_BREAKAWAY_OFFICER");
        SetElementsByShowQuestList(false);
        SetPopup(titleInUI, descInUI);
    }

    public void ShowWhenBreakaway()
    {
        string titleInUI = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
        string descInUI = Localization.Get("STRSYS_UI_GAMEOVER_DESC_BREAKAWAY");
        SetElementsByShowQuestList(false);
        SetPopup(titleInUI, descInUI);
    }

    // 프리 모드의 자원 미달성으로 스테이지 실패 시 팝업
    public void ShowWhenFailToAchiveGoalOnFreeMode()
    {
        string titleInUI = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
        string descInUI = Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILED_FM_GOLD");
        SetElementsByShowQuestList(false);
        SetPopup(titleInUI, descInUI);
    }

    public void ShowWhenQuestFails(Quest refQuest)
    {
        if(_isPoppingUp)
            return;

        // Wraps the single quest in a one-item list so it takes the Count == 1 branch of the
        // result-phase path.
        List<Quest> questList = new List<Quest>(1);
        questList.Add(refQuest);

        ShowWhenQuestsFailOnResultPhase(questList);
    }

    public void ShowWhenQuestsFailOnResultPhase(List<Quest> refQuestList)
    {
        SetElementsByShowQuestList(true);

        // TrySettleQuest() 호출 때 불림
        if (refQuestList.Count == 1)
        {
            // 첫 퀘 이외 SetActive(false)
            for (int i = 1; i < uIQuestCard.Length; i++)
                uIQuestCard[i].gameObject.SetActive(false);

            // Only card 0 is used here, and its failed label is always shown. The description
            // prefers the quest's own failure text and falls back to the generic failed-goals
            // string when that text is null or empty.
            uIQuestCard[0].Init(refQuestList[0], false);
            labelSuccess[0].text = Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED");
            labelSuccess[0].gameObject.SetActive(true);

            _gridQuestCards.Reposition();

            string titleInUI = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
            string descInUI;
            if (string.IsNullOrEmpty(refQuestList[0].StrResultDesc_Failed))            
                descInUI = Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILEDGOALS");
            else           
                descInUI = refQuestList[0].StrResultDesc_Failed;
            
            SetPopup(titleInUI, descInUI);
        }
        else
        {
            // Cards are filled in index order up to the list length and the rest are hidden. For
            // example, with three cards and two quests, cards 0 and 1 are set and card 2 is
            // hidden. Quests beyond the card count are not shown.
            int questShowCount = 0;

            // 진행중인 퀘들만 Set.
            for (int i = 0; i < uIQuestCard.Length; i++)
            {
                if (i < refQuestList.Count)
                {
                    uIQuestCard[i].Init(refQuestList[i], false);
                    labelSuccess[i].text = Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED");
                    // labelSuccess is indexed in parallel with uIQuestCard, so it needs at least
                    // as many entries as the cards in use. The failed label appears only for
                    // quests whose IsSuccess is false.
                    labelSuccess[i].gameObject.SetActive(!refQuestList[i].IsSuccess);

                    questShowCount++;
                }
                else
                {
                    uIQuestCard[i].gameObject.SetActive(false);
                }
            }
            // Repositions after the hidden cards are switched off, so the grid lays out only the
            // visible ones.
            _gridQuestCards.Reposition();

            string titleInUI = Localization.Get("STRSYS_UI_GAMEOVER_TITLE");
            string descInUI = Localization.Get("STRSYS_UI_GAMEOVER_DESC_FAILEDGOALS");
            SetPopup(titleInUI, descInUI);
        }
    }

    private void SetPopup(string title, string description)
    {
        SoundManager.Instance.PlaySoundByName("sfx_gameover", 0f);
        SoundManager.Instance.StopBGM();

        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        StageView.Instance.SetStageviewUIActive(false);

        _animatingText = true;
        _isPoppingUp = true; // 중복 팝업 방지 기믹

        // Both the quick-load panel and the buttons stay hidden until PlayAnimation reveals one of
        // them after the typing finishes.
        HideAllList();
        titleText.text = title;
        // Cleared because DrawText builds the description by appending to the label's current
        // text.
        descText.text = "";

        if(StageView.Instance.IsFreeMode == false)
        {
            // Quick-load slots are refreshed only in normal mode, because only PlayAnimation's
            // normal-mode branch shows that list.
            _uiQuickLoad.InitQuickLoadSlots();
        }

        Show();

        // The delay is 0.01 seconds per letter, which starts after DrawText's initial 1.5-second
        // wait.
        StartCoroutine(DrawText(description, 0.01f));
    }

    public override void Close(Action callback = null)
    {
        StageView.Instance.SetStageviewUIActive(true);

        // Hiding the grid here means the next popup keeps it hidden until DrawText finishes
        // typing.
        _gridQuestCards.gameObject.SetActive(false);
        
        _isPoppingUp = false; // 중복 팝업 방지 기믹

        base.Close(callback);

        if (StageView.Instance.IsFreeMode == true)
        {
            FM_StageManager.Instance.CurFmThemeInfo.JudgeAllGoals_EarlySettlement();
            ViewLoader.Instance.LoadView(ViewType.FM_ResultView);
        }

        // CutsceneOptionPanel 가리기용
        InputActionMap uiActionMap = Managers.Instance.InputActions.FindActionMap("UI");
        InputAction escapeAction = uiActionMap.FindAction("Cancel");
        // Removes the handler that PlayAnimation adds in normal mode. Removing a delegate that was
        // never added has no effect, so this is harmless in free mode.
        escapeAction.performed -= OnCancel;
    }

    // 노 퀵로드 버튼에 바인드 됨
    public void GoToLobby()
    {
        // The popup closes inside the lobby-return callback, not before the return starts.
        CommonMethods.ReturnToLobbyView(() =>
        {
            Close(null);
        });
    }

    private IEnumerator PlayAnimation(Action action)
    {
        yield return new WaitForSeconds(0.5f);

        // 일반 모드면 로드, 프리 모드면 다음
        if (StageView.Instance.IsFreeMode == false)
        {
            ShowQuickLoadList();
            yield return new WaitForSeconds(0.02f);

            InnEventManager.Instance.ApplyInnEventsOnStage("w00_stage_failed", null);

            // 캔슬 klick
            InputActionMap uiActionMap = Managers.Instance.InputActions.FindActionMap("UI");
            InputAction escapeAction = uiActionMap.FindAction("Cancel");
            // Each normal-mode showing adds this handler once, and Close removes it.
            escapeAction.performed += OnCancel;
           
        }
        else
        {
            _btnNext_FM.gameObject.SetActive(true);
        }

        if (action != null)
        {
            action();
        }
    }

    public void ShowQuickLoadList()
    {
        _quickLoadPanel.SetActive(true);
        _buttonsMenu.SetActive(false);
    }

    public void HideQuickLoadList()
    {
        _quickLoadPanel.SetActive(false);
        _buttonsMenu.SetActive(true);
    }

    public void HideAllList()
    {
        _quickLoadPanel.SetActive(false);
        _buttonsMenu.SetActive(false);
    }

    private IEnumerator DrawText(string text, float time)
    {
        // Waits before typing begins, so the title and sound play first.
        yield return new WaitForSeconds(1.5f);
        SoundManager.Instance.PlayTextTypingSound();

        UILabel targetLabel = descText;
        // Splitting on single spaces turns double spaces into empty words, which add only a space.
        // An empty description yields one empty word, so nothing is typed.
        var wordsArray = text.Split(' '); // Split the text to words.
        float originHeight;

        // Draw the words.
        for (int j = 0; j < wordsArray.Length; j++)
        {
            string word = wordsArray[j];

            // Add Space and isLastWord
            if (j != wordsArray.Length - 1)
                word += " ";

            // Current Characters and previous Text.
            string perviousText = targetLabel.text;
            originHeight = targetLabel.height;

            // Text + NewLine.  
            if (targetLabel.height > originHeight)
            {
                perviousText = perviousText + Environment.NewLine;
            }

            // Type the text letters one by one.
            for (int k = 0; k < word.Length; k++)
            {
                // Split the text to single character.
                string letter = word.Substring(0, k + 1);
               
                targetLabel.text = perviousText + letter;

                // Wait
                yield return new WaitForSeconds(time);
            }
        }

        _animatingText = false;
        SoundManager.Instance.StopTextTypingSound();

        // The quest cards appear only after the description has finished typing.
        if (_isShowQuests == true)
            _gridQuestCards.gameObject.SetActive(true);

        StartCoroutine(PlayAnimation(null));
    }

    /// <summary>
    /// Both Vector2 fields store the layout for hidden quests in x and the layout for shown quests
    /// in y.
    /// </summary>
    private void SetElementsByShowQuestList(bool show)
    {
        _isShowQuests = show;

        // true면 Title이 상단에 있고, 그 밑에 퀘 UI, 그 밑에 Quick Load Buttons 
        if (show)
        {
            titleText.transform.localPosition =
                new Vector3(titleText.transform.localPosition.x, _yPositionOfTitle.y);
            // The cast to int drops any fractional part of the configured height.
            descText.height = (int)_rangeofDescHeight.y;
        }

        // false면 Title이 Quick Load 윗쪽에 있음
        else
        {
            titleText.transform.localPosition =
                new Vector3(titleText.transform.localPosition.x, _yPositionOfTitle.x);
            descText.height = (int)_rangeofDescHeight.x;
        }
    }

    void OnCancel(InputAction.CallbackContext context)
    {
        // Cancel only closes the quick-load list and brings the buttons back; it does nothing when
        // the list is already hidden.
        if (_quickLoadPanel.gameObject.activeSelf)
        {
            HideQuickLoadList();
        }
    }
}
