/*
 * Shows the end-of-month result screen for the FM stage. Loading resets the input flags, reads the
 * month's gold sum and hides the result sections. Entering starts a coroutine that reveals the
 * goal stickers, a rank stamp, the week, a counted-up gold total, visitor totals, the battle count
 * and each worker's max AP in timed steps. Only when that sequence ends are the UI Submit and
 * ViewDetail actions subscribed; they close to the title view or open the monthly goal popup. The
 * shared _isAnimating and _isActionClose flags gate both handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class FM_ResultView : ViewBase
{
    /// <summary>
    /// Assigned in Awake, so it always points at the most recently awakened instance.
    /// </summary>
    private static FM_ResultView _instance;

    [SerializeField] private UILabel _text_weekCount;

    [SerializeField] private UIMGoalStickerList _objStickers;
    /// <summary>
    /// Index 0 is the S stamp, 1 the A stamp and 2 the stamp for any other rank; all start hidden
    /// in Awake.
    /// </summary>
    [SerializeField] private GameObject[] _objRanks;


    [SerializeField] private UILabel _text_EarnGold;
    [SerializeField] private GameObject _objEarnGold;


    [SerializeField] private UILabel _text_battleCount;
    /// <summary>
    /// Index 0 shows the Sea visitor total and index 1 the Mou total.
    /// </summary>
    [SerializeField] private UILabel[] _text_visitorsCount;
    [SerializeField] private UILabel[] _text_visitorsCount_unique;
    [SerializeField] private UILabel[] _text_visitorsCount_rare;
    [SerializeField] private UILabel[] _text_visitorsCount_normal;
    [SerializeField] private GameObject _objVisitors;

    [SerializeField] private UILabel[] _text_goldByCamp;
    [SerializeField] private UILabel[] _text_doubtByCamp;
    [SerializeField] private UILabel[] _text_fameByCamp;

    /// <summary>
    /// PlayResult fills indices 0 to 3, so this array needs at least four labels.
    /// </summary>
    [SerializeField] private UILabel[] _text_maxAPs;
    [SerializeField] private UILabel _text_difficulty;
    [SerializeField] private GameObject _objMaxAPs;


    [SerializeField] private UIButton _btn_close;
    [SerializeField] private GameObject _objButtons;

    /// <summary>
    /// Only elements 0 to 2 are toggled, at the end of PlayResult.
    /// </summary>
    [SerializeField] List<SpriteRenderer> _charactersSeq = new List<SpriteRenderer>();
    [SerializeField] List<Sprite> _charactersSeqBefore = new List<Sprite>();
    [SerializeField] List<Sprite> _charactersSeqAfter = new List<Sprite>();
    [SerializeField] List<Sprite> _charactersSeqAfterShadow = new List<Sprite>();

    /// <summary>
    /// The target that the gold count-up in PlayResult climbs to.
    /// </summary>
    int _thisMonthGoldEarn = 0;
    int _thisMonthGoldMIN = 0;
    int _thisMonthGoldMAX = 0;
    int _thisMonthGoldSara = 0;

    /// <summary>
    /// True from InitFMResultView until the last wait of PlayResult, so input handlers ignore
    /// submits while the sequence plays.
    /// </summary>
    bool _isAnimating = false;
    /// <summary>
    /// Set once closing begins, so repeated submits or clicks load the title view only once.
    /// </summary>
    bool _isActionClose = false;

    public static FM_ResultView Instance => _instance;
    public override ViewType ViewType => ViewType.FM_ResultView;

    /// <summary>
    /// Hides the buttons, stickers and rank stamps before the first frame so PlayResult can reveal
    /// them.
    /// </summary>
    void Awake()
    {
        _instance = this;

        _objButtons.SetActive(false);
        _objStickers.gameObject.SetActive(false);

        foreach (GameObject obj in _objRanks)
            obj.SetActive(false);
    }

    public override void OnLoad(int paramKeyInt = -1)
    {
        // Must run before PlayResult, which reads _thisMonthGoldEarn and expects the sections to
        // be hidden.
        InitFMResultView();
    }

    public override void OnEnter()
    {
        StartCoroutine(PlayResult());
    }

    void InitFMResultView()
    {
        _isActionClose = false;
        _isAnimating = true;

        // Clears the continuable FM flag as soon as this view loads.
        CommonMethods.SetContinuableFmFlag(false);

        InitValues();
        UpdateLabel();
    }

    void InitValues()
    {
        // 책사, 장막 얻은 골드 갯수
        _thisMonthGoldEarn = InnManagerOnStage.Instance.FM_curGoldSum;

        // The stickers are initialised and then hidden so the coroutine can show them one at a
        // time.
        _objStickers.InitMGoalStickerList();
        _objStickers.HideAllStickers();
    }

    void UpdateLabel()
    {
        // 1. 주차 표시
        _text_weekCount.text = string.Format(
            Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT")
            , FM_StageManager.Instance.CurWeek);

        // 6-3. 월말 인컴 표시
        _text_EarnGold.text = "0";

        // 8. 한 달 간 전장 마친 횟수 표시
        _text_battleCount.text = "";

        // 9. 한 달 간 내점객 수 표시
        _text_visitorsCount[0].text = "";
        _text_visitorsCount[1].text = "";

        // 10. 난이도 별 표시
        switch (FM_StageManager.Instance.Difficulty)
        {
            case DifficultyType.NORMAL:
                _text_difficulty.text = Localization.Get("STRSYS_UI_DIFFICULTY_NORMAL_NAME");
                break;
            case DifficultyType.HARD:
                _text_difficulty.text = Localization.Get("STRSYS_UI_DIFFICULTY_HARD_NAME");
                break;
            default:
                // Any difficulty other than NORMAL or HARD is shown with the easy name.
                _text_difficulty.text = Localization.Get("STRSYS_UI_DIFFICULTY_EASY_NAME");
                break;
        }

        // 안연출
        _text_weekCount.gameObject.SetActive(false);
        _objEarnGold.SetActive(false);
        _objVisitors.SetActive(false);
        _text_battleCount.gameObject.SetActive(false);
        _objMaxAPs.SetActive(false);
    }

    void UpdateGoldLabel(int curGoldEarn)
    {
        _text_EarnGold.text = TextEffect.AddPlusSign(curGoldEarn);

        // 골드 사라 계산
        _thisMonthGoldSara = (curGoldEarn > _thisMonthGoldMAX ? (curGoldEarn - _thisMonthGoldMAX) : 0);
    }

    IEnumerator PlayResult()
    {
        yield return new WaitForSeconds(0.3f);



        _objStickers.gameObject.SetActive(true);

        // Each sticker is revealed and, depending on the returned state, plays either a success
        // sound with the sticker index or a failure sound.
        for (int i = 0; i < _objStickers.MGoalStickers.Count; i++)
        {
            UIMgState state = _objStickers.SetStickerActiveByIndex(i, true, true);

            if(state == UIMgState.SUCCESSED)
            {
                SoundManager.Instance.PlaySoundWithIndexByName("sfx_stickers_scale", i);
            }
            else if(state == UIMgState.FAILED)
            {
                SoundManager.Instance.PlaySoundByName("sfx_stickers_failed");
            }

            // The first three stickers wait 0.2 s each and later ones wait 0.1 s, so longer lists
            // finish faster.
            if (i < 3)
                yield return new WaitForSeconds(0.2f);
            else
                yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.2f);

        // 책장 도장 S/A 표시
        var rank = FM_StageManager.Instance.CurFmThemeInfo.ThemeRank;

        switch (rank)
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

        yield return new WaitForSeconds(0.2f);

        /// 1. 주차 표시
        _text_weekCount.gameObject.SetActive(true);


        // SFX
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        yield return new WaitForSeconds(0.2f);

        

        // 2. 당월 획득 골드 갯수
        _objEarnGold.SetActive(true);

        // SFX
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one * 1.15f);

        int addGold = 0;
        // The step grows with the total: 4000 gold gives 4000 / 800 = 5, then 5 * 13 = 65 per
        // tick, while anything under 1600 gives the minimum of 13.
        int con_add = Mathf.Max(1, _thisMonthGoldEarn / 800) * 13;

        SoundManager.Instance.PlayLoopSoundByName("sfx_monthlyresult_income_loop");

        // Ticks every 0.02 s. With 4000 and a step of 65, it shows 0, 65 and so on up to 3965 over
        // about 62 ticks. A negative total skips the loop.
        while (addGold <= _thisMonthGoldEarn)
        {
            // update GF label
            UpdateGoldLabel(addGold);

            addGold += con_add;
            yield return new WaitForSeconds(0.02f);
        }

        // Stops the loop sound started before the count-up; both calls use the same name.
        SoundManager.Instance.StopLoopSound("sfx_monthlyresult_income_loop");

        TweenScale.Begin(_text_EarnGold.gameObject, 0.2f, Vector3.one);

        // Sets the exact total, because the loop's last shown value usually falls short of it.
        UpdateGoldLabel(_thisMonthGoldEarn);

        yield return new WaitForSeconds(0.2f);



        /// 3. 월 방문객 수
        _objVisitors.SetActive(true);

        // SFX
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        int total_seaVisitors = FM_StageManager.Instance.TotalVisitorsCount_Sea;
        int total_mouVisitors = FM_StageManager.Instance.TotalVisitorsCount_Mou;

        _text_visitorsCount[0].text = string.Format("{0}", total_seaVisitors);
        _text_visitorsCount[1].text = string.Format("{0}", total_mouVisitors);

        yield return new WaitForSeconds(0.2f);


        // 4. 한 달 간 전장 마친 횟수 표시
        _text_battleCount.gameObject.SetActive(true);

        // SFX
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        var total_CurBattleCount = FM_StageManager.Instance.TotalBattleCount;

        _text_battleCount.text
            = string.Format(
                Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT")
                , total_CurBattleCount
            );


        yield return new WaitForSeconds(0.2f);

        // 7. 다음 달 제자
        _objMaxAPs.SetActive(true);

        // SFX
        SoundManager.Instance.PlaySoundByName("sfx_weeklyresult_quest_success");

        int maxAP = 0;

        // Worker types 1 to 4 map to labels 0 to 3, and FindStaff's result is used directly for
        // each.
        for (int i = 0; i < 4; i++)
        {
            maxAP = WorkerManager.Instance.FindStaff((WorkerType)(i + 1)).MaxAP;
            _text_maxAPs[i].text = string.Format("x{0}", maxAP);
        }

        yield return new WaitForSeconds(0.2f);


        // SFX
        SoundManager.Instance.PlaySoundByName("sfx_monthlyResult_fin");

        // Swaps the character display by hiding element 0 and showing elements 1 and 2 as the
        // buttons appear.
        _charactersSeq[0].gameObject.SetActive(false);
        _charactersSeq[1].gameObject.SetActive(true);
        _charactersSeq[2].gameObject.SetActive(true);

        _objButtons.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        // Input is enabled only here, after the full sequence, so Submit cannot close the view
        // mid-animation.
        _isAnimating = false;

        Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).performed += OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("ViewDetail", false).performed += OnShowMGoalDetail;
    }

    /// <summary>
    /// The guard makes closing idempotent, both for button clicks and for OnSubmit.
    /// </summary>
    public void ClickButtonClose()
    {
        if (_isActionClose)
            return;

        _isActionClose = true;

        ViewLoader.Instance.LoadView(ViewType.TitleView);
    }

    /// <summary>
    /// Does nothing while any popup is open, the portrait dialogue is unfinished, the sequence is
    /// still playing or closing has begun.
    /// </summary>
    public void ShowMonthlyGoalDetailed()
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
            return;

        if (!_isAnimating && !_isActionClose)
        {
            // Removes both handlers while the goal popup is open so Submit does not close this
            // view behind it. The popup's callback adds them back.
            Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).performed -= OnSubmit;
            Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("ViewDetail", false).performed -= OnShowMGoalDetail;

            // ShowMonThlyGoalPopup
            MGoalInfoPopup.Instance.Show(() => {
                Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).performed += OnSubmit;
                Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("ViewDetail", false).performed += OnShowMGoalDetail;

            });
        }  
    }

    #region Quit
    /// <summary>
    /// Removes the handlers added at the end of PlayResult so they do not fire after this view is
    /// left.
    /// </summary>
    public override void OnQuit()
    {
        Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Submit", false).performed -= OnSubmit;
        Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("ViewDetail", false).performed -= OnShowMGoalDetail;
    }
    #endregion

    #region Input Action Map
    /// <summary>
    /// Uses the same popup, dialogue and flag checks as ShowMonthlyGoalDetailed, then plays the
    /// confirm sound and closes.
    /// </summary>
    void OnSubmit(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (DialoguePortraitPopup.Instance.isEnd == false)
            return;

        if (!_isAnimating && !_isActionClose)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_confirm");

            ClickButtonClose(); 
        }
    }

    /// <summary>
    /// Ignores the callback context and defers to ShowMonthlyGoalDetailed.
    /// </summary>
    void OnShowMGoalDetail(InputAction.CallbackContext context)
    {
        ShowMonthlyGoalDetailed();
    }
    #endregion
}
