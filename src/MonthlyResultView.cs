/*
 * Runs the end-of-month result screen. Awake hides every reveal element. OnLoad then reads the
 * month's income, its goal range, the theme's character sprites, the reward icons and the quest
 * counts from RecordDataManager. OnEnter starts PlayResult, which reveals stickers, rank, income
 * count-up and characters in a fixed order. Only when that finishes does it subscribe the Submit
 * and ViewDetail input handlers, which OnQuit removes. The _isAnimating and _isActionClose flags
 * gate every input path. Closing either plays the end-of-game route or advances the record to the
 * next theme and loads that theme's view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class MonthlyResultView : ViewBase
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever instance awoke most recently.
    /// </summary>
    private static MonthlyResultView _instance;

    /// <summary>
    /// Only indices 0 and 1 are used: the theme's memento trophy and the token reward.
    /// </summary>
    [SerializeField] private List<UIHappeningEffectIcon> _monthlyRewardsIcon = new();
    [SerializeField] private UILabel _text_themeTitle;
    [SerializeField] private UILabel _text_EarnGold;
    [SerializeField] private UILabel _text_SaraGold;
    [SerializeField] private UILabel _text_mainQuestsCount;
    [SerializeField] private UILabel _text_subQuestsCount;
    [SerializeField] private GameObject _objQuestNums;
    [SerializeField] private UIMGoalStickerList _objStickers;
    /// <summary>
    /// Indexed by rank: 0 for RANK_S, 1 for RANK_A, 2 for any other rank.
    /// </summary>
    [SerializeField] private GameObject[] _objRanks;
    [SerializeField] private GameObject _objGauge;
    [SerializeField] private GameObject _objButton;
    [SerializeField] private GameObject _bgObject;
    /// <summary>
    /// Index 0 shows the before sprite, 1 the after sprite and 2 its shadow; PlayResult hides 0 and
    /// shows 1 and 2.
    /// </summary>
    [SerializeField] private List<SpriteRenderer> _charactersSeq = new();
    /// <summary>
    /// Index 0 turns on once the counted gold passes the minimum goal, index 1 once it passes the
    /// maximum.
    /// </summary>
    [SerializeField] private List<GameObject> _earnGoldThumbFxs = new();
    /// <summary>
    /// These three sprite lists are indexed by theme number minus one and must hold matching
    /// counts.
    /// </summary>
    [SerializeField] private List<Sprite> _charactersSeqBefore = new();
    [SerializeField] private List<Sprite> _charactersSeqAfter = new();
    [SerializeField] private List<Sprite> _charactersSeqAfterShadow = new();

    [SerializeField] private UIMonthIncomeSlider _monthIncomeSlider;

    [SerializeField] private UIButton _btn_close;

    private int _thisMonthGoldEarn;
    private int _thisMonthGoldMIN;
    private int _thisMonthGoldMAX;
    /// <summary>
    /// Holds the part of the displayed gold above the maximum goal, or 0.
    /// </summary>
    private int _thisMonthGoldSara;
    /// <summary>
    /// Set true in InitMonthlyResultView and cleared only at the end of PlayResult; while true,
    /// submit and detail input are ignored.
    /// </summary>
    private bool _isAnimating = false;
    /// <summary>
    /// Set by the first close so that ClickButtonClose acts at most once per load.
    /// </summary>
    private bool _isActionClose = false;

    public static MonthlyResultView Instance => _instance;

    public override ViewType ViewType => ViewType.MonthlyResultView;

    /// <summary>
    /// Puts the reveal elements in their hidden state so PlayResult can switch them on one by one;
    /// the background stays visible.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        _objQuestNums.SetActive(false);

        _objStickers.gameObject.SetActive(false);

        foreach (GameObject obj in _objRanks)
        {
            obj.SetActive(false);
        }

        _objGauge.SetActive(false);
        _objButton.SetActive(false);
        _bgObject.SetActive(true);

        foreach (var item in _monthlyRewardsIcon)
        {
            item.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Fills in all data before OnEnter starts the reveal coroutine.
    /// </summary>
    public override void OnLoad(int paramKeyInt = -1)
    {
        InitMonthlyResultView();
    }

    public override void OnEnter()
    {
        StartCoroutine(PlayResult());
    }

    /// <summary>
    /// Resets both flags, so a reused view blocks input again until the new animation ends.
    /// </summary>
    private void InitMonthlyResultView()
    {
        DialoguePortraitPopup.Instance.Init();
        MGoalInfoPopup.Instance.InitPopup();
        _isActionClose = false;
        _isAnimating = true;

        InitValues();
        UpdateLabel();
    }

    private void InitValues()
    {
        _objStickers.InitMGoalStickerList();
        _objStickers.HideAllStickers();

        _thisMonthGoldEarn = RecordDataManager.Instance.RecordData.ThisMonthIncomeForMonthlyResult;
        _thisMonthGoldMIN = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
        _thisMonthGoldMAX = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;

        // Starts the labels and slider at zero; PlayResult counts up from here.
        UpdateGoldLabel(0);

        _monthIncomeSlider.SetSliderInfo(0, _thisMonthGoldMIN, _thisMonthGoldMAX);

        // The record's theme number is 1-based. Theme 3 selects index 2. Numbers past the end of
        // the before-list clamp to its last entry.
        int curThemeNum = RecordDataManager.Instance.RecordData.curThemeNum -1;

        if (curThemeNum >= _charactersSeqBefore.Count)
        {
            curThemeNum = _charactersSeqBefore.Count - 1;
        }

        _charactersSeq[0].sprite = _charactersSeqBefore[curThemeNum];
        _charactersSeq[1].sprite = _charactersSeqAfter[curThemeNum];
        _charactersSeq[2].sprite = _charactersSeqAfterShadow[curThemeNum];

        var themeInfo = CommonMethods.GetThemeInfoData(RecordDataManager.Instance.RecordData.curThemeNum);

        var themeRank = RecordDataManager.Instance.RecordData.curThemeInfo.ThemeRank;

        // The trophy memento is chosen by the theme's current rank, cast to int.
        var momento = TableDataManager.Instance.FindMementoData(themeInfo.GetTrophyUID((int)themeRank));

        // Passes the memento thumbnail, a count text of "0" and the localized memento name.
        _monthlyRewardsIcon[0].SetHappeningEffectIcon(new string[] {
               momento.imgThumbnail,"",
                 0.ToString()
                ,Localization.Get(momento.strName,true)
            }
       );
        Debug.Log(Localization.Get(momento.strName, true) ?? "");
        _monthlyRewardsIcon[1].SetHappeningEffectIcon(new string[] {
               themeInfo.rewardToken==1? "h_token_all" : $"h_token_all_{ themeInfo.rewardToken }","",
                 0.ToString()
                 , Localization.Get("tooltip_token-Spc",true)
          }
       );
    }
    private void UpdateLabel()
    {
        ThemeInfo themeInfo = RecordDataManager.Instance.RecordData.curThemeInfo;

        _text_themeTitle.text = themeInfo.L10N_ThemeTitle;
        // The tuple holds current and total main quests, then current and total sub quests, as
        // SByte.
        var questCounts = themeInfo.GetOccuredQuestsOnThisMonth();
        SByte curMainQuest = questCounts.Item1;
        SByte totalMainQuest = questCounts.Item2;
        SByte curSubQuest = questCounts.Item3;
        SByte totalSubQuest = questCounts.Item4;
        _text_mainQuestsCount.text = $"{curMainQuest}/{totalMainQuest}";
        _text_subQuestsCount.text = $"{curSubQuest}/{totalSubQuest}";
    }

    /// <summary>
    /// Refreshes the gold label, the surplus label and the slider for one count-up value.
    /// </summary>
    private void UpdateGoldLabel(int curGoldEarn)
    {
        _text_EarnGold.text = TextEffect.AddPlusSign(curGoldEarn);
        // With max 1000 and curGoldEarn 1250, the surplus is 250; at or below max it is 0 and the
        // label shows "-".
        _thisMonthGoldSara = curGoldEarn> _thisMonthGoldMAX ? curGoldEarn - _thisMonthGoldMAX : 0;
        _text_SaraGold.text = _thisMonthGoldSara==0?"-":TextEffect.AddPlusSign(_thisMonthGoldSara);

        // The slider gets the fraction of the maximum goal, so 1250 of 1000 passes 1.25.
        _monthIncomeSlider.SetValue((float)curGoldEarn / (float)_thisMonthGoldMAX);
    }

    /// <summary>
    /// Reveal sequence timed with WaitForSeconds; the numbered steps must stay in this order
    /// because input is enabled only after the last one.
    /// </summary>
    private IEnumerator PlayResult()
    {
        // 1. 퀘스트 개수 애니메이션
        yield return new WaitForSeconds(0.3f);

        // 2. 목표 달성/실패 애니메이션
        _objStickers.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);
        // Stickers appear one per iteration; the first three wait 0.2s each and later ones 0.1s.
        for (int i = 0; i < _objStickers.MGoalStickers.Count; i++)
        {
            // Success plays the scale sound with the sticker index, failure plays the failed
            // sound, and any other state is silent.
            UIMgState result = _objStickers.SetStickerActiveByIndex(i, true, true);

            if (result == UIMgState.SUCCESSED)
            {
                
                SoundManager.Instance.PlaySoundWithIndexByName("sfx_stickers_scale", i);
            }
            else if (result == UIMgState.FAILED)
            {
                SoundManager.Instance.PlaySoundByName("sfx_stickers_failed", 0.0f);
            }

            if (i < 3)
            {
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // 3. 랭크 평가 애니메이션
        yield return new WaitForSeconds(0.2f);

        switch (RecordDataManager.Instance.RecordData.curThemeInfo.ThemeRank)
        {
            case ThemeRank.RANK_S:
                _objRanks[0].SetActive(true);
                break;
            case ThemeRank.RANK_A:
                _objRanks[1].SetActive(true);
                break;
            default:
                _objRanks[2].SetActive(true);
                break;
        }

        // 4. 목표 달성 수익 애니메이션
        yield return new WaitForSeconds(0.2f);
        _objGauge.SetActive(true);

        _monthlyRewardsIcon[0].gameObject.SetActive(true);
        _monthlyRewardsIcon[1].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.4f);
        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one * 1.2f);

        int addGold = 0;
        // Step per tick is max(1, earn/800)*8 with integer division. Earning 4000 adds 40 per
        // 0.01s tick (about 100 ticks); earning 500 adds 8.
        int con_add = Math.Max(1, (_thisMonthGoldEarn / 800)) * 8;

        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop", SoundType.SFX);
        while (addGold <= _thisMonthGoldEarn)
        {
            UpdateGoldLabel(addGold);

            // Both effects trigger only when strictly above the goal, and each is enabled once.
            if (addGold > _thisMonthGoldMIN && !_earnGoldThumbFxs[0].activeSelf)
            {
                _earnGoldThumbFxs[0].SetActive(true);
            }

            if (addGold > _thisMonthGoldMAX && !_earnGoldThumbFxs[1].activeSelf)
            {
                _earnGoldThumbFxs[1].SetActive(true);
            }

            addGold += con_add;

            yield return new WaitForSeconds(0.01f);
        }
        // The loop sound started before the count-up is stopped here, after the final tick.
        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");

        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one);

        UpdateGoldLabel(_thisMonthGoldEarn);

        // 5. 캐릭터 에니메이션
        _charactersSeq[0].gameObject.SetActive(false);
        _charactersSeq[1].gameObject.SetActive(true);
        _charactersSeq[2].gameObject.SetActive(true);

        //6. 버튼 보여주기
        _objButton.SetActive(true);

        // UI 연출 개선
        // 전체 연출 완료까지 약간의 간격이 있었음 
        yield return new WaitForSeconds(0.7f);
        // Clearing the flag and subscribing the handlers both happen only after the full sequence;
        // OnQuit removes the handlers.
        _isAnimating = false;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;
    }

    /// <summary>
    /// Reads LimitThemeInfos as limit theme number, ending inn event id and epilogue flag. A limit
    /// of 0 disables the ending route.
    /// </summary>
    public void ClickButtonClose()
    {
        if (_isActionClose)
        {
            return;
        }

        _isActionClose = true;

        int curThemeNum = RecordDataManager.Instance.CurThemeNum;

        var endOfGame = DIConstants.LimitThemeInfos;

        int limitThemeNum = endOfGame.Item1;
        string inneventIdOnEndingSequence = endOfGame.Item2;
        bool playEpliogue = endOfGame.Item3;

        // On the limit theme, the inn event is applied if given, then the epilogue loads, or the
        // title on EA builds; otherwise no view is loaded here.
        if (limitThemeNum != 0 && curThemeNum == limitThemeNum)
        {
            if (!string.IsNullOrEmpty(inneventIdOnEndingSequence))
            {
                InnEventManager.Instance.ApplyInnEventsOnIntermission(inneventIdOnEndingSequence);

            }
            if (playEpliogue)
            {
                ViewLoader.Instance.LoadView(ViewType.EpilogueView);
            }
            else if (DIConstants.CurBuildType == GameBuildType.EA)
            {
                ViewLoader.Instance.LoadView(ViewType.TitleView);
            }

        }
        else
        {
            // curThemeNum was read before advancing, so theme 2 loads FirstView + 2.
            InitNextTheme();

            ViewLoader.Instance.LoadView(ViewType.FirstView + curThemeNum);
        }
    }
    /// <summary>
    /// Opens the goal detail popup only when no popup is open, the dialogue has ended and the view
    /// is neither animating nor closing.
    /// </summary>
    public void ShowMonthlyGoalDetailed()
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }
        if (!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (!_isAnimating && !_isActionClose)
        {
            // Both handlers are detached while the popup is open and reattached in its close
            // callback, so Submit cannot close this view behind the popup.
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;
            Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;
            MGoalInfoPopup.Instance.Show(() =>
            {
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed += OnSubmit;
                Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed += OnShowMGoalDetail;
            }
            );
        }
    }

    private void InitNextTheme()
    {
        RecordDataManager.Instance.SetNextThemeInfoAtMonthlyReview();
    }
    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").performed -= OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("ViewDetail").performed -= OnShowMGoalDetail;
    }

    /// <summary>
    /// Uses the same gates as the detail popup, then plays the confirm sound and closes.
    /// </summary>
    private void OnSubmit(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
        {
            return;
        }
        if(!DialoguePortraitPopup.Instance.isEnd)
        {
            return;
        }
        if (!_isAnimating && !_isActionClose)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm", 0.0f);
            ClickButtonClose();
        }
    }

    private void OnShowMGoalDetail(InputAction.CallbackContext context)
    {
        ShowMonthlyGoalDetailed();

    }


}
