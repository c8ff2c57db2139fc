/*
 * Runs the battle screen from setup to payout. Open resets counters, builds battle characters for
 * both camps and for skill NPCs, has BattleManager compute the battle data, builds the unit token
 * slots and subscribes to PhaseManager.OnExecuteAction. When that event fires for the Battle
 * phase, skills are confirmed and BattleManager.StartBattle returns a token sequence. Coroutines
 * then replay that sequence with shakes while the HP and power labels count down. Update runs a
 * fixed countdown that ends the show and leads to ShowBattleScore. Hide destroys the characters,
 * pays the winner's rewards to the inn, unsubscribes and invokes the close callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System.Linq;
using System;

/// <summary>
/// One instance is made on demand from the BattleWindow prefab by Instance and then reused. Open
/// must be followed by Hide before the next Open, because Hide is where the OnExecuteAction handler
/// is removed again.
/// </summary>
public class BattleWindow : MonoBehaviour
{
    // 스테이지 : 전투 창 script

    /// <summary> 전투 진행 남은 시간 </summary>
    private float _battleDuration;

    /// <summary> 전투 먼지 연출 : 스파인 </summary>
    public SkeletonAnimation battleDust;

    /// <summary> 전투 UI 1 : 체력 합계 - 산악 </summary>
    public UILabel _labHpVarFore;
    /// <summary> 전투 UI 1 : 체력 합계 - 해안 </summary>
    public UILabel _labHpVarSea;
    /// <summary> 전투 UI 1 : 전투력 합계 - 산악 </summary>
    public UILabel _labPowerVarFore;
    /// <summary> 전투 UI 1 : 전투력 합계 - 해안 </summary>
    public UILabel _labPowerVarSea;

    /// <summary> 전투 UI 2 : 의심 변화량 표시 오브젝트 </summary>
    public GameObject objDoubtVar = null;
    /// <summary> 전투 UI 3 : 산악 캠프 유닛 목록 오브젝트 </summary>
    public GameObject objAdvUnitCount = null;
    /// <summary> 전투 UI 4 : 해안 캠프 유닛 목록 오브젝트 </summary>
    public GameObject objPilUnitCount = null;
    /// <summary> 전투 UI 5 : 유닛 목록 오브젝트 - 산악 </summary>
    public GameObject gridAdvUnits = null;
    /// <summary> 전투 UI 6 : 유닛 목록 오브젝트 - 해안 </summary>
    public GameObject gridPilUnits = null;
    /// <summary> 전투 UI 7 : 예상 결과 창 - 해안 </summary>
    public BattleWindowExpectedResult expectedResult_Seaside;
    /// <summary> 전투 UI 8 : 예상 결과 창 - 산악 </summary>
    public BattleWindowExpectedResult expectedResult_Mountain;
    /// <summary> 전투 UI 9 : 캠프 선택 버튼 - 산악 </summary>
    public UIButton btnSelectingAdv;
    /// <summary> 전투 UI 10 : 경고 - 산악 캠프</summary>
    public UILabel textDoubtAlertForest;
    /// <summary> 전투 UI 11 : 캠프 선택 버튼 - 해안 </summary>
    public UIButton btnSelectingPil;
    /// <summary> 전투 UI 12 : 경고 - 해안 캠프 </summary>
    public UILabel textDoubtAlertSeaside;

    /// <summary> 타일맵 정보 스크립트 </summary>
    public TileMap battleTileMap;

    /// <summary> "전투 종료" 버튼 </summary>
    public UIButton endBattleButton;

    /// <summary> 배경 이미지 : 스파인 */
    public SkeletonAnimation backgroundSkeletone = null;

    /// <summary> 전투 결과 정보 </summary>
    public BattleScore tempBattleScore;

    /// <summary> 배경 UI 효과 </summary>
    public UIEffect battleBG;

    /// <summary>
    /// Set only by the Instance getter. Holds the window that CreateWindow built.
    /// </summary>
    private static BattleWindow _instance;

    /// <summary> 전투 UI 전용 유닛 객체 참조 */
    public BattleCharacterThumb refCharThumb;
    /// <summary> 전투 유닛 탯말 참조 목록 : 산악 </summary>
    private List<BattleCharacterThumb> _uiTokensInForest = new List<BattleCharacterThumb>();
    /// <summary> 전투 유닛 탯말 참조 목록 : 해안 </summary>
    private List<BattleCharacterThumb> _uiTokensInSeaside = new List<BattleCharacterThumb>();
    /// <summary> 전투 유닛 토큰 표시 기준 개수 </summary>
    private readonly int NUM_OF_TOKEN_OBJS = 10;

    /// <summary> 남아있는 캐릭터 수 </summary>
    private int _numOfSurvivor = 0;

    /// <summary>
    /// Reset to zero in EndShowingBattle and raised by OnBattleWinCharacter. Only camp characters
    /// are subscribed to OnBattleWin, so skill NPCs never add to it.
    /// </summary>
    private int _numOfGotUp;

    /// <summary> NPC 유닛 등장 연출 시간 </summary>
    private float _appearDuration;

    /// <summary>
    /// Pre-battle head count for the mountain camp, set by CountUnitsBeforeBattle. ShowBattleScore
    /// subtracts _advDeathCount from it to get the survivors shown in the score.
    /// </summary>
    private int _advCountBeforeBattle;
    /// <summary>
    /// Seaside head count before the battle, paired with _pilDeathCount in ShowBattleScore.
    /// </summary>
    private int _pilCountBeforeBattle;
    /// <summary>
    /// Raised by OnDiedCharacter for each mountain unit that dies, and zeroed in Init. For example,
    /// 6 before the battle and 2 deaths shows as 4 of 6.
    /// </summary>
    private int _advDeathCount;
    /// <summary>
    /// Seaside death counter. It is also passed to InnManagerOnStage.CountUnitDeath as the first
    /// argument.
    /// </summary>
    private int _pilDeathCount;

    // 배경 이미지 원본 위치
    private Vector3 _originWindowPos;

    /// <summary> 전투 연계 정보 </summary>
    private int _doubtVarFore, _doubtVarSea;

    #region 특수 배치 : ODD, EVEN 모두 지원
    /// <summary>
    /// The same delay is given to each character's BattleEnd and to the wait in ShowBattleScore, so
    /// the score panel opens as the characters finish their end-of-battle reaction.
    /// </summary>
    private float _battleScoreDelay = 0.4f;

    /// <summary> 홀수 인원 NPC 배치시 위치 조정용 값 */
    private int[,] _posForOddNumNPC = new int[,] {
        { 105, 120 }, { 40, 50 }, { 105, -20 }, { 40, -120 }, { 105, -200 }
    };
    /// <summary> 짝수 인원 NPC 배치시 위치 조정용 값 */
    private int[,] _posForEvenNumNPC = new int[,] {
        { 105, 120 }, { 105, 20 }, { 105, -80 }, { 105, -200 }
    };
    /// <summary>
    /// Returns the array itself, not a copy, so writes through this property change the positions
    /// this window uses for skill NPCs.
    /// </summary>
    public int[,] PosForOddNumNPC { get { return _posForOddNumNPC; } }
    /// <summary>
    /// Also returns the array itself. The shown placement code reads only the odd-count table.
    /// </summary>
    public int[,] PosForEvenNumNPC { get { return _posForEvenNumNPC; } }
    #endregion

    /// <summary> 캠프 선택 모드 여부 */
    public bool isSelectCampMode = false;

    // 전투 토큰 오브젝트 생성 정보
    private List<DrawedTokensInfo> _drawedTokenSequence;
    /// <summary>
    /// Captured in Awake and restored by Init, so movement from an earlier battle does not carry
    /// over into the next one.
    /// </summary>
    private Vector3 _originAdvHpPosition;
    private Vector3 _originPilHpPosition;
    /// <summary>
    /// Original local position of battleBG. ShakeUI moves it during the battle, and Init puts it
    /// back here.
    /// </summary>
    private Vector3 originWindowPosition;
    /// <summary>
    /// True between Open and Hide. BattleWindowOnLoad and Hide both deactivate the object.
    /// </summary>
    public bool IsOpen { get { return gameObject.activeSelf; } }

    /// <summary> 전투 종료 시점에 실행시켜줄 작업 대리자 */
    private System.Action _callbackClose;

    /// <summary> 전투 대비 대화 연출이 끝났을 때 실행시켜줄 작업 대리자 */
    private System.Action _callbackReady;
    public static BattleWindow Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed window as null, so a destroyed
            // window is rebuilt from the prefab on the next access.
            if (_instance == null)
            {
                // CreateWindow returns an inactive object, so the window stays hidden until Open
                // activates it.
                _instance = CreateWindow().GetComponent<BattleWindow>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Records the resting positions before any battle moves them. objAdvUnitCount, objPilUnitCount
    /// and battleBG must be assigned on the prefab, since they are read here without checks.
    /// </summary>
    void Awake()
    {
        _originAdvHpPosition = objAdvUnitCount.transform.localPosition;
        _originPilHpPosition = objPilUnitCount.transform.localPosition;
        originWindowPosition = battleBG.transform.localPosition;
    }

    public void BattleWindowOnLoad()
    {
        // Hides the window without running the reward and callback steps that Hide performs.
        gameObject.SetActive(false);
    }

    /// <summary> 전투 창 열기 </summary>
    public void Open(System.Action callbackReady = null, System.Action callbackClose = null)
    {
        // Init runs while the object is still inactive, so the characters, tokens and labels are
        // ready before the window is shown.
        Init();
        gameObject.SetActive(true);
        // Switches to the pre-battle music. This file does not change the music again when the
        // battle starts.
        SoundManager.Instance.PlayBGMByName("bgm_battleReady");

        // Callbacks are stored after Init. A second Open replaces any callback that has not yet
        // been invoked.
        _callbackReady = callbackReady;
        _callbackClose = callbackClose;
    }

    /// <summary> 전투창 초기화 작업 </summary>
    private void Init()
    {
        // A zero duration keeps Update from ending the battle until StartShowingBattle sets the
        // countdown.
        _battleDuration = 0f;
        _advDeathCount = 0;
        _pilDeathCount = 0;
        _doubtVarFore = 0;
        _doubtVarSea = 0;
        // Restores the unit-count panels and the background to their Awake positions and scales.
        // This undoes shakes and tweens from the previous battle.
        objAdvUnitCount.transform.localPosition = _originAdvHpPosition;
        objPilUnitCount.transform.localPosition = _originPilHpPosition;
        battleBG.transform.localPosition = originWindowPosition;
        objAdvUnitCount.transform.localScale = objPilUnitCount.transform.localScale = Vector3.one;

        // Preset zoom for the background before TweenBattleCamera(0) sets up its own scale tween.
        backgroundSkeletone.transform.localScale = Vector3.one * 1.15f;

        // The order matters. Values are cleared first, camp characters and then skill NPCs are
        // added, and only then is the battle data computed over everything that was added.
        BattleManager.Instance.InitBattleValues();
        CreateBattleCharactersInAllCamp();
        CreateBattleCharactersBySkill();
        BattleManager.Instance.CalculateBattleData();

        // 전투 결과 표시용 전투 전 인원 수
        CountUnitsBeforeBattle();

        InitUITokens();

        // Hide is the only place that removes this handler. Opening twice without a Hide in
        // between makes OnExecuteAction run once per subscription.
        PhaseManager.Instance.OnExecuteAction += OnExecuteAction;

        battleDust.gameObject.SetActive(false);
        endBattleButton.gameObject.SetActive(false);
        tempBattleScore.gameObject.SetActive(false);

        // Hides both camp-selection buttons and clears isSelectCampMode, so no skill reservation
        // is pending when the window opens.
        ActivateSelectingCampButtons(false);
        objDoubtVar.GetComponent<UIShowToolip>().tooltipDesc = Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_DOUBT_DESC");
        objAdvUnitCount.SetActive(true);
        objPilUnitCount.SetActive(true);
        expectedResult_Seaside.Init();
        expectedResult_Mountain.Init();
        objDoubtVar.SetActive(true);

        // Stage 0 of the background zoom, the pre-battle dialogue view.
        TweenBattleCamera(0);
    }

    /// <summary> 전투 대비 연출 끝 */
    public void SetReady()
    {
        // When a stage event starts a dialogue, the ready callback is deferred until that dialogue
        // closes. Otherwise it runs at once. Clearing the field afterwards makes it run at most
        // once per Open.
        if (PlayInnEventsOnBattleWindowInit())
        {
            DialoguePortraitPopup.Instance.dialogueCloseAction += () =>
            {
                _callbackReady?.Invoke();
                _callbackReady = null;
            };
        }
        else
        {
            _callbackReady?.Invoke();
            _callbackReady = null;
        }
        // Runs right away in both cases, without waiting for the dialogue. It also picks up any
        // character that PlayInnEventsOnBattleWindowInit added through CreateBattleObject.
        ReflectBattleVar();
    }

    /// <summary> 전투 토큰 UI 초기화 */
    private void InitUITokens()
    {
        // Slots are created for both camps before either is filled, and the layout runs only after
        // both refreshes.
        CreateUITokenObj(CampType.MOUNTAIN);
        CreateUITokenObj(CampType.SEASIDE);
        RefreshUITokenObj(CampType.MOUNTAIN);
        RefreshUITokenObj(CampType.SEASIDE);
        RepositionTokenList();
    }

    /// <summary> 전투 토큰 UI 준비 : 생성 */
    private void CreateUITokenObj(CampType camp)
    {
        // Any camp other than MOUNTAIN or SEASIDE is ignored.
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE) return;

        List<BattleCharacterThumb> _refUiTokens = (camp == CampType.MOUNTAIN) ? _uiTokensInForest : _uiTokensInSeaside;
        Transform parentObj = (camp == CampType.MOUNTAIN) ? gridAdvUnits.transform : gridPilUnits.transform;
        // Always builds 14 token slots per camp, more than NUM_OF_TOKEN_OBJS (10), so the list can
        // show every enabled unit once a camp passes that limit. Slots from an earlier Open are
        // destroyed first, so each camp keeps 14.
        foreach (var oldToken in _refUiTokens)
        {
            Destroy(oldToken.gameObject);
        }
        _refUiTokens.Clear();
        for (int ii = 0; ii < 14; ++ii)
        {
            // Each slot is a copy of the refCharThumb template.
            BattleCharacterThumb instantToken = Instantiate(refCharThumb);
            // SetParent keeps the world transform by default, which can leave an odd local scale,
            // so the scale is reset to one on the next line.
            instantToken.transform.SetParent(parentObj);
            instantToken.transform.localScale = Vector3.one;
            instantToken.gameObject.SetActive(true);
            _refUiTokens.Add(instantToken);
        }
    }

    /// <summary> 전투 토큰 UI 준비 : 준비 & 단순 갱신 차별점 없이 그냥 그림 */
    public void RefreshUITokens()
    {
        RefreshUITokenObj(CampType.MOUNTAIN);
        RefreshUITokenObj(CampType.SEASIDE);
        RepositionTokenList();
    }
    /// <summary>
    /// Rebuilds one camp's token strip from BattleManager's state. The number of alive tokens
    /// chooses between one slot per enabled unit and one slot per alive token.
    /// </summary>
    private void RefreshUITokenObj(CampType camp)
    {
        if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE) return;

        // Alive tokens for the camp, as produced by CalculateBattleData. Their count decides which
        // of the two branches below is used.
        List<CharacterForBattle> _refTokenMaster = (camp == CampType.MOUNTAIN) ? BattleManager.Instance.AlivedTokens_forest : BattleManager.Instance.AlivedTokens_seaside;
        List<BattleCharacterThumb> _refUiTokens = (camp == CampType.MOUNTAIN) ? _uiTokensInForest : _uiTokensInSeaside;
        Transform parentObj = (camp == CampType.MOUNTAIN) ? gridAdvUnits.transform : gridPilUnits.transform;
        // Enabled units of this camp. This list is only used when the alive tokens exceed
        // NUM_OF_TOKEN_OBJS.
        List<CharacterForBattle> uiBTCharacterListInCamp = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == camp && x.IsEnabled == true);

        // 유닛 정보 최신화
        foreach (var _item in _refUiTokens)
        {
            // Hides every slot first, so slots left over from a larger earlier state do not stay
            // visible.
            _item.gameObject.SetActive(false);
        }

        // With more than NUM_OF_TOKEN_OBJS tokens, each enabled unit gets one slot, drawn with its
        // MaxHP and the flag set to true. Otherwise each alive token gets its own slot with the
        // flag false and a value of 1. In this branch, SetCharacterThumbnail shows each slot bound
        // to a unit again after the loop above hid it.
        if (_refTokenMaster.Count > NUM_OF_TOKEN_OBJS)
        {
            for (int ii = 0; ii < _refUiTokens.Count; ++ii)
            {
                if (ii < uiBTCharacterListInCamp.Count)
                {
                    _refUiTokens[ii].SetCharacterThumbnail(uiBTCharacterListInCamp[ii], true, uiBTCharacterListInCamp[ii].MaxHP);
                }
                else
                {
                    // 숨기기
                    _refUiTokens[ii].HideCharacterThumbnail();
                }
            }
        }
        else
        {
            for (int ii = 0; ii < _refUiTokens.Count; ++ii)
            {
                if (ii < _refTokenMaster.Count)
                {
                    _refUiTokens[ii].SetCharacterThumbnail(_refTokenMaster[ii], false, 1);
                }
                else
                {
                    // 숨기기
                    _refUiTokens[ii].HideCharacterThumbnail();
                }
            }
            // In this branch, visibility follows RefBattleID. A slot with an empty RefBattleID
            // stays hidden and all others are shown.
            foreach (var _item in _refUiTokens)
            {
                if (_item.RefBattleID != "")
                {
                    _item.gameObject.SetActive(true);
                }
                else
                {
                    _item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary> 전투창 숨김 : 전투 종료 시작점 */
    public void Hide(bool isForQuickLoad = false)
    {
        // Walks from the last index down to zero and skips null entries. If Destroy removes the
        // current entry, no other entry is skipped.
        int allBTCharCount = BattleManager.Instance.AllBTCharacters.Count;
        while (--allBTCharCount >= 0)
        {
            var originCharacterRef = BattleManager.Instance.AllBTCharacters[allBTCharCount];
            if (originCharacterRef == null) continue;

            originCharacterRef.Destroy();
        }

        // With a winner, that camp gets the rumor count, its doubt change, its tokens and its gold
        // tip, in that order. When WinnerCamp is NONE, none of these are added.
        CampType winnerCampForTest = BattleManager.Instance.WinnerCamp;
        if (winnerCampForTest != CampType.NONE)
        {
            InnManagerOnStage.Instance.AddRumorEventCount(winnerCampForTest);
            InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(BattleManager.Instance.GetDoubtVar(winnerCampForTest, true), winnerCampForTest, true);
            InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(BattleManager.Instance.GetTokenCount(winnerCampForTest), winnerCampForTest);
            InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(BattleManager.Instance.GetGoldTipForSup(winnerCampForTest), winnerCampForTest);
        }
        // Unsubscribes before deactivating, so the next Open adds the only subscription.
        PhaseManager.Instance.OnExecuteAction -= OnExecuteAction;
        gameObject.SetActive(false);

        // The close callback runs once and is then cleared. It runs before the phase is told that
        // the battle has ended.
        _callbackClose?.Invoke();
        _callbackClose = null;

        // A quick load skips this step, and so does any phase other than Battle. In those cases
        // the Battle phase is not marked as ended.
        if (PhaseManager.Instance.CurrentType == PhaseType.Battle &&
            isForQuickLoad == false)
        {
            (PhaseManager.Instance.CurrentPhase as Phase_Battle).SetBattleIsEnd();
        }
    }

    /// <summary> 전투 시작점 </summary>
    private void OnExecuteAction(PhaseType type)
    {
        // Only the Battle phase starts the battle show. Other phase actions are ignored.
        if (type != PhaseType.Battle) return;

        // 캠프 예약 확정
        foreach (BattleSkill curSkill in SkillManager.Instance.BattleSkills)
        {
            // Skills left only SELECTED are cancelled, and RESERVED ones are confirmed. Other
            // states are left as they are.
            switch (curSkill.State)
            {
                case SkillState.SELECTED:
                    curSkill.CancelSelected();
                    break;
                case SkillState.RESERVED:
                    curSkill.FirmUpUsing();
                    break;
            }
        }

        // The returned per-step token events are kept for DrawTokenSequence, which walks them
        // after the NPC entrance.
        _drawedTokenSequence = BattleManager.Instance.StartBattle();
        StartCoroutine(StartShowingBattle());
    }

    /// <summary> 전투 시작점 - 연출로 실행됨 </summary>
    private IEnumerator StartShowingBattle()
    {
        // Stage 1 of the background zoom tweens from the current scale up to 1.35.
        TweenBattleCamera(1);
        // Only NPCs whose skill name matches the reserved skill make an entrance. The others stay
        // hidden as they were created.
        if (BattleManager.Instance.ReservedSkill != null)
        {
            List<CharacterForBattle> npclist = new List<CharacterForBattle>();
            var npcBtUnitList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.IsNPC == true);

            foreach (var npcUnit in npcBtUnitList)
            {
                if (npcUnit.RefSkillUNameForNPC != BattleManager.Instance.ReservedSkill.UName) continue;

                npclist.Add(npcUnit);
            }

            _appearDuration = 1f;
            // The one-second budget is split across the NPCs. For 2 NPCs, 1 / 4.2 ≈ 0.238 s each,
            // so both have appeared after about 0.48 s.
            float appearDelayTime = _appearDuration / ((npclist.Count * 2) + 0.2f);
            for (int ii = 0; ii < npclist.Count; ++ii)
            {
                npclist[ii].Appear();
                yield return new WaitForSeconds(appearDelayTime);
            }
        }

        objDoubtVar.SetActive(false);

        battleDust.gameObject.SetActive(true);
        battleDust.state.SetAnimation(0, "battle", true);
        // Starts the countdown that Update watches. EndShowingBattle fires four seconds later,
        // whether or not the token replay has finished.
        _battleDuration = 4f;
        // Each step gets about half of its share of the four seconds. For 10 steps, 4 / 20.2 ≈
        // 0.198 s, so the replay ends near 0.2 + 1.98 = 2.18 s. With an empty sequence the loop
        // does not run at all.
        float delayTime = _battleDuration / ((_drawedTokenSequence.Count * 2) + 0.2f);
        StartCoroutine(DrawTokenSequence(delayTime));
    }

    /// <summary> 전투 시작 순간 | 이벤트 시간에 따른 토큰 표시 */
    IEnumerator DrawTokenSequence(float delayTime)
    {
        // The opening shake is followed by a 0.2 s pause before the first step.
        battleBG.ShakeUI(8, 0.2f, 0);
        yield return new WaitForSeconds(0.2f);

        for (int ii = 0; ii < _drawedTokenSequence.Count; ++ii)
        {
            bool eventOccured = false;
            var _infoListInForest = _drawedTokenSequence[ii].inForestOnThisTime;
            var _infoListInSeaside = _drawedTokenSequence[ii].inSeasideOnThisTime;
            foreach (var drawingInfo in _infoListInForest)
            {
                // 위에서 없는 친구는 skip하니까 Find 안에서 예외처리는 안해도 됨
                var _refItem = _uiTokensInForest.Find(x => x.RefBattleID == drawingInfo.refBattleID && x.IsInDrawing == false);
                // An entry with no matching free slot is skipped.
                if (_refItem != null)
                {
                    _refItem.DrawToken(drawingInfo.fxTypes);
                    // A DEAD effect subtracts that unit's full HP and power from its camp's total
                    // labels.
                    if (drawingInfo.fxTypes.Exists(x => x == BtCharThumbFXType.DEAD) == true)
                    {
                        UpdateUIBattleVarForSeq(drawingInfo.refBattleID);
                    }
                    eventOccured = true;
                }
            }

            foreach (var drawingInfo in _infoListInSeaside)
            {
                // 위에서 없는 친구는 skip하니까 Find 안에서 예외처리는 안해도 됨
                var _refItem = _uiTokensInSeaside.Find(x => x.RefBattleID == drawingInfo.refBattleID && x.IsInDrawing == false);
                if (_refItem != null)
                {
                    _refItem.DrawToken(drawingInfo.fxTypes);
                    if (drawingInfo.fxTypes.Exists(x => x == BtCharThumbFXType.DEAD) == true)
                    {
                        UpdateUIBattleVarForSeq(drawingInfo.refBattleID);
                    }
                    eventOccured = true;
                }
            }
            // At most one shake and one sound play per step, even when both camps had events in
            // it.
            if (eventOccured == true)
            {
                battleBG.ShakeUI(16, 0.25f, 0f);
                SoundManager.Instance.PlaySoundByName("sfx_battle_attack");
            }

            yield return new WaitForSeconds(delayTime);
        }
    }

    /// <summary> 전투 토큰 UI 위치 보정 */
    public void RepositionTokenList()
    {
        // Only the visible slots are laid out, so hidden slots leave no gaps.
        var activeListAtForest = _uiTokensInForest.FindAll(x => x.gameObject.activeSelf == true);
        var activeListAtSeaside = _uiTokensInSeaside.FindAll(x => x.gameObject.activeSelf == true);

        // The mountain grid's cell width is used for both camps.
        float cellWidth = gridAdvUnits.GetComponent<UIGrid>().cellWidth;
        if (activeListAtForest?.Count > 0)
        {
            // Mountain slots go rightward and seaside slots go leftward. With a cell width of 100
            // and three visible slots, the x positions are 0, 100, 200 for the mountain and 0,
            // −100, −200 for the seaside.
            for (int ii = 0; ii < activeListAtForest.Count; ++ii)
            {
                TweenPosition.Begin(activeListAtForest[ii].gameObject, 0.1f, new Vector3(cellWidth * ii, 0));
            }
        }
        if (activeListAtSeaside?.Count > 0)
        {
            for (int ii = 0; ii < activeListAtSeaside.Count; ++ii)
            {
                TweenPosition.Begin(activeListAtSeaside[ii].gameObject, 0.1f, new Vector3(-cellWidth * ii, 0));
            }
        }

        ResizeTokenList(CampType.MOUNTAIN, activeListAtForest.Count);
        ResizeTokenList(CampType.SEASIDE, activeListAtSeaside.Count);
    }
    /// <summary>
    /// Shrinks a crowded strip. With fewer than 9 tokens the scale tweens back to 1. With 9 or more
    /// it snaps to 0.8 × 0.97 = 0.776 and tweens to 0.8, which gives a small pop.
    /// </summary>
    private void ResizeTokenList(CampType campType, int tokenCount)
    {
        var targetObj = (campType == CampType.MOUNTAIN) ? gridAdvUnits : gridPilUnits;

        float resizeValue = 0.8f;
        float cellWidth = targetObj.GetComponent<UIGrid>().cellWidth;
        if (tokenCount < 9)
        {
            TweenScale.Begin(targetObj, 0.15f, new Vector3(1f, 1f, 1f));
        }
        else if (tokenCount <= NUM_OF_TOKEN_OBJS)
        {
            targetObj.transform.localScale = resizeValue * Vector3.one * 0.97f;
            TweenScale.Begin(targetObj, 0.10f, new Vector3(resizeValue, resizeValue, resizeValue));
        }
        else
        {
            targetObj.transform.localScale = resizeValue * Vector3.one * 0.97f;
            TweenScale.Begin(targetObj, 0.10f, new Vector3(resizeValue, resizeValue, resizeValue));
        }
    }
    /// <summary> 전투 종료 연출 */
    void EndShowingBattle()
    {
        // Reset so that OnBattleWinCharacter counts only this battle.
        _numOfGotUp = 0;
        CampType winnerCamp = BattleManager.Instance.WinnerCamp;
        List<CharacterForBattle> enabledAndSurvivorList = new List<CharacterForBattle>();

        // 생존자 목록
        enabledAndSurvivorList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == winnerCamp && x.IsEnabled == true && x.BeDied == false);

        // 생존자 : NPC의 경우 목록에서 제외
        _numOfSurvivor = enabledAndSurvivorList.Count - enabledAndSurvivorList.FindAll(x => x.IsNPC == true)?.Count ?? 0;

        // Every character gets Moribund before the dust fades, not only the survivors.
        foreach (CharacterForBattle refBTChar in BattleManager.Instance.AllBTCharacters)
        {
            refBTChar.Moribund();
        }

        // Everything that follows waits for the dust's disappear animation to finish.
        battleDust.state.SetAnimation(0, "disappear", false).Complete += delegate
        {
            // Enabled characters in the survivor list get BattleEnd(true). Every other enabled
            // character gets BattleEnd(false).
            foreach (CharacterForBattle refUiBTChar in BattleManager.Instance.AllBTCharacters.FindAll(x => x.IsEnabled == true))
            {
                if (enabledAndSurvivorList != null && enabledAndSurvivorList.Exists(x => x == refUiBTChar))
                {
                    refUiBTChar.BattleEnd(true, _battleScoreDelay);
                }
                else
                {
                    refUiBTChar.BattleEnd(false, _battleScoreDelay);
                }
            }

            battleDust.gameObject.SetActive(false);
            // Stage 2 of the background zoom settles from the current scale to 1.25.
            TweenBattleCamera(2);

            StartCoroutine(ShowBattleScore(_battleScoreDelay));
        };
    }

    /// <summary> 전투 캐릭터의 OnDied </summary>
    private void OnDiedCharacter(CharacterForBattle btUnit)
    {
        // Deaths are counted by the camp on Body. A unit in any other camp is destroyed without
        // being counted.
        if (btUnit.Body.Camp == CampType.MOUNTAIN) ++_advDeathCount;
        else if (btUnit.Body.Camp == CampType.SEASIDE) ++_pilDeathCount;

        btUnit.Destroy();
    }

    private void OnBattleWinCharacter()
    {
        _numOfGotUp++;
    }

    /// <summary> 전투창 유니티 엔진에서 가져오기 </summary>
    private static GameObject CreateWindow()
    {
        // Without a UIRoot in the scene, nothing is created and null is returned after a log
        // message.
        UIRoot uiRoot = FindObjectOfType<UIRoot>();
        if (uiRoot == null)
        {
            Debug.Log("Can't find UIRoot");
            return null;
        }

        // The window is created under the UIRoot, then moved to the origin at unit scale and kept
        // inactive until Open.
        var originalWindow = Instantiate(Resources.Load("Prefabs/UI/BattleWindow"), uiRoot.transform, true) as GameObject;
        originalWindow.transform.position = Vector3.zero;
        originalWindow.transform.localScale = Vector3.one;
        originalWindow.SetActive(false);

        return originalWindow;
    }

    private IEnumerator ShowBattleScore(float delayTime)
    {
        // Waits _battleScoreDelay so the score opens together with the characters' end reactions.
        yield return new WaitForSeconds(delayTime);

        // The unit-count panels are hidden, and the score panel takes their place.
        objAdvUnitCount.SetActive(false);
        objPilUnitCount.SetActive(false);

        tempBattleScore.gameObject.SetActive(true);
        // Arguments are survivors and totals per camp, mountain first. For example, 6 before and 2
        // deaths gives (4, 6).
        tempBattleScore.Init((_advCountBeforeBattle - _advDeathCount), _advCountBeforeBattle, (_pilCountBeforeBattle - _pilDeathCount), _pilCountBeforeBattle);

        // The finish sound plays only when there is a winner.
        if (BattleManager.Instance.WinnerCamp != CampType.NONE)
        {
            SoundManager.Instance.PlaySoundByName("sfx_battle_finish");
        }

        bool isGameOver = false;
        // Breakaway is checked before max doubt, so at most one game-over popup opens.
        if (BattleManager.Instance.IsGameOver_BreakAway)
        {
            GameOverPopup.Instance.ShowWhenBreakaway();
            isGameOver = true;
        }
        else if (BattleManager.Instance.IsGameOver_MaxDoubt)
        {
            GameOverPopup.Instance.ShowWhenMaxDoubt();
            isGameOver = true;
        }

        // When an end-of-battle event dialogue plays, the end button appears after the dialogue
        // closes, and only if no game-over popup is open by then. Without a dialogue it appears
        // only when there is no game over.
        if (CheckInnEventBeforeEndBattle() == true)
        {
            DialoguePortraitPopup.Instance.dialogueCloseAction += () =>
            {
                if (GameOverPopup.Instance.IsOpened == false)
                {
                    endBattleButton.gameObject.SetActive(true);
                }
            };
        }
        else
        {
            if (isGameOver == false)
            {
                endBattleButton.gameObject.SetActive(true);
            }
        }

        // Seaside deaths are passed first and mountain deaths second.
        InnManagerOnStage.Instance.CountUnitDeath(_pilDeathCount, _advDeathCount);
    }

    /// <summary> 스킬 예약을 위한 캠프 선택 버튼을 띄우거나 숨김 */
    public void ActivateSelectingCampButtons(bool value, BattleSkill refSkill = null)
    {
        // Both buttons start with the requested visibility. The direct-support rule below may then
        // disable one of them.
        bool forestSelectingValue = value;
        bool seasideSelectingValue = value;
        // Builds the alert text with inline colour tags, where [RRGGBB] starts a colour and [-]
        // ends it. The mountain variant uses dark red and the doubt-increase text, and the seaside
        // variant uses dark blue and the doubt-decrease text.
        string forestLocalizedStr = "[" + ColorUtility.ToHtmlStringRGB(UIColor.Brown) +
                    "]" + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_PREFIX") + " [" +
                    ColorUtility.ToHtmlStringRGB(UIColor.DarkRed) + "]" + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_POST_DOUBT_INC") + "[-]";
        string seasideLocalizedStr = "[" + ColorUtility.ToHtmlStringRGB(UIColor.Brown) +
                    "]" + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_PREFIX") + " [" +
                    ColorUtility.ToHtmlStringRGB(UIColor.DarkBlue) + "]" + Localization.Get("STRSYS_UI_BATTLE_SELECTCAMP_POST_DOUBT_DEC") + "[-]";

        if (value == true && refSkill != null)
        {
            // The alert text depends on the skill and not on the camp. A friendly skill shows the
            // seaside text on both labels, and any other skill shows the mountain text on both.
            if (refSkill.IsFriendly == true)
            {
                textDoubtAlertForest.text = seasideLocalizedStr;
                textDoubtAlertSeaside.text = seasideLocalizedStr;
            }
            else
            {
                textDoubtAlertForest.text = forestLocalizedStr;
                textDoubtAlertSeaside.text = forestLocalizedStr;
            }

            // When a camp is supported directly, a friendly skill disables the other camp's button
            // and a hostile skill disables that camp's own button. For example, with MOUNTAIN
            // supported, a friendly skill leaves only the mountain button usable.
            switch (BattleManager.Instance.FriendlyCampByDirectSupport)
            {
                case CampType.MOUNTAIN:
                    if (refSkill.IsFriendly == true) seasideSelectingValue = false;
                    else forestSelectingValue = false;
                    break;
                case CampType.SEASIDE:
                    if (refSkill.IsFriendly == true) forestSelectingValue = false;
                    else seasideSelectingValue = false;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Clears both alerts when the buttons are hidden or no skill is given.
            textDoubtAlertForest.text = "";
            textDoubtAlertSeaside.text = "";
        }

        // A disabled button is still shown, because visibility follows value and isEnabled follows
        // the rule above.
        btnSelectingAdv.isEnabled = forestSelectingValue;
        btnSelectingPil.isEnabled = seasideSelectingValue;
        btnSelectingAdv.gameObject.SetActive(value);
        btnSelectingPil.gameObject.SetActive(value);

        isSelectCampMode = value;
    }
    public void ClickToSelectAdvCampForReservingSkill()
    {
        // Clicks are ignored while a skill setup is still in progress.
        if (BattleManager.Instance.IsInSkillSetupProgress == true)
        {
            return;
        }
        // Reserves the pending skill on the mountain camp, then redraws the skill cards to show
        // the new state.
        SkillManager.Instance.ReserveBattleInnSkill(CampType.MOUNTAIN);
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }
    public void ClickToSelectPilCampForReservingSkill()
    {
        if (BattleManager.Instance.IsInSkillSetupProgress == true)
        {
            return;
        }
        // Reserves the pending skill on the seaside camp, then redraws the skill cards.
        SkillManager.Instance.ReserveBattleInnSkill(CampType.SEASIDE);
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    void Update()
    {
        // The countdown runs only after StartShowingBattle sets a positive duration.
        if (_battleDuration > 0f)
        {
            _battleDuration -= Time.deltaTime;
            // Clamping to zero stops the countdown, so EndShowingBattle runs once per battle. The
            // unit-count panel scales are also reset here.
            if (_battleDuration <= 0f)
            {
                _battleDuration = 0f;
                objAdvUnitCount.transform.localScale = objPilUnitCount.transform.localScale = Vector3.one;
                EndShowingBattle();
            }
        }
    }

    /// <summary> 두 캠프에 전투중인 유닛들을 죄다 생성합니다 </summary>
    private void CreateBattleCharactersInAllCamp()
    {
        var readyCharacters = CharacterManager.Instance.GetBattleReadyCharacters;
        foreach (var originUnitData in readyCharacters)
        {
            // Each ready character is prepared before its battle copy is built from it.
            originUnitData.BattleReady();
            var createdObj = CharacterCreator.CreateUIBattleCharacter(originUnitData, backgroundSkeletone.transform);

            // Flips the row order. With 4 rows, row 0 maps to 3 and row 3 maps to 0.
            var targetRow = Mathf.Abs(originUnitData.TilePosition.row - StageTileConfig.Instance.numOfTilesPerRow.Length + 1);
            var targetLane = originUnitData.TilePosition.lane;
            var targetTile = battleTileMap.GetTile(originUnitData.Camp, new TileIndex(targetRow, targetLane));

            createdObj.transform.localPosition = targetTile.transform.localPosition;
            // The character's scale is 50 times the tile's x scale, so characters on smaller tiles
            // are drawn smaller.
            createdObj.transform.localScale = Vector3.one * 50f * targetTile.transform.localScale.x;
            // Camp characters report both deaths and wins to this window.
            createdObj.OnDied += OnDiedCharacter;
            createdObj.OnBattleWin += OnBattleWinCharacter;
            BattleManager.Instance.AddCharacter(createdObj);
        }
    }

    /// <summary> 스킬의 영향을 받는 NPC를 배치합니다 */
    private void CreateBattleCharactersBySkill()
    {
        foreach (BattleSkill curSkill in SkillManager.Instance.BattleSkills)
        {
            var npcInfoForCreateUnit = curSkill.FindNPCInfoForCreateBTCharacter();
            // A skill creates NPCs only when it names a unit and asks for at least one.
            if (npcInfoForCreateUnit.UName != null &&
                npcInfoForCreateUnit.amount > 0)
            {
                // Clears the skill's targets before this battle's NPCs are added to it.
                curSkill.InitTargets();
                for (int ii = 0; ii < npcInfoForCreateUnit.amount; ++ii)
                {
                    // The lookup is repeated for each copy. A missing entry skips that copy with a
                    // warning.
                    var data = TableDataManager.Instance.FindCharacterData(npcInfoForCreateUnit.UName);
                    if (data == null)
                    {
                        Debug.LogWarning("Warning - Failed To Find Character Data");
                        continue;
                    }

                    // The loop index is passed as numForID, so each copy of the same unit gets its
                    // own number.
                    var createdObj = CharacterCreator.CreateUIBattleCharacter(data, backgroundSkeletone.transform, numForID: ii);
                    createdObj.SetRefSkillUName(curSkill.UName);

                    // Copy ii takes row ii of the odd-count table.
                    createdObj.transform.localPosition = new Vector3(
                        _posForOddNumNPC[ii, 0],
                        _posForOddNumNPC[ii, 1],
                        0f
                    );

                    createdObj.transform.localScale = Vector3.one * 50f * 1.0f;
                    // Skill NPCs report deaths but not wins, so they never count toward
                    // _numOfGotUp.
                    createdObj.OnDied += OnDiedCharacter;
                    BattleManager.Instance.AddCharacter(createdObj);

                    curSkill.AddTargets(createdObj);

                    // Created hidden. StartShowingBattle later calls Appear only on those tied to
                    // the reserved skill.
                    createdObj.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary> 이벤트에 따라 전투 캐릭터를 하나 만들어줌 */
    private void CreateBattleObject(string UName)
    {
        var data = TableDataManager.Instance.FindCharacterData(UName);
        if (data == null)
        {
            Debug.LogWarning("Warning - Failed To Find Character Data");
            return;
        }

        // Uses the first row of the odd-count table and ID number 0.
        var createdObj = CharacterCreator.CreateUIBattleCharacter(data, backgroundSkeletone.transform, numForID: 0);

        createdObj.transform.localPosition = new Vector3(
            _posForOddNumNPC[0, 0],
            _posForOddNumNPC[0, 1],
            0f
        );

        createdObj.transform.localScale = Vector3.one * 50f * 1.0f;
        createdObj.OnDied += OnDiedCharacter;
        BattleManager.Instance.AddCharacter(createdObj);

        // Recomputes the data, recounts and redraws the tokens so the added unit appears in the
        // totals and tokens. SetReady's ReflectBattleVar then updates the labels.
        BattleManager.Instance.CalculateBattleData();
        CountUnitsBeforeBattle();
        RefreshUITokens();
    }

    /// <summary> Counts each camp's units before the battle, for its result. </summary>
    private void CountUnitsBeforeBattle()
    {
        // A unit in any camp other than these two is not counted on either side.
        _advCountBeforeBattle = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN).Count;
        _pilCountBeforeBattle = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.SEASIDE).Count;
    }

    /// <summary> 팀 정보 리플랙팅 및 전투창 갱신을 진행한다 </summary>
    public void ReflectBattleVar()
    {
        // Labels show per-camp sums of MaxHP and CurCombatPower as integer text.
        // UpdateUIBattleVarForSeq later parses this text back to subtract losses.
        ModifyTextAndAnimation(_labHpVarFore, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN).Sum(x => x.MaxHP).ToString());
        ModifyTextAndAnimation(_labHpVarSea, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.SEASIDE).Sum(x => x.MaxHP).ToString());
        ModifyTextAndAnimation(_labPowerVarFore, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN).Sum(x => x.CurCombatPower).ToString());
        ModifyTextAndAnimation(_labPowerVarSea, BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == CampType.SEASIDE).Sum(x => x.CurCombatPower).ToString());

        if (SkillManager.Instance.BattleSkills.Exists(x => x.State == SkillState.RESERVED) == true)
        {
            // Only the first reserved skill decides. A mountain skill shows only the mountain
            // forecast, and any other camp shows only the seaside forecast.
            if (SkillManager.Instance.BattleSkills.Find(x => x.State == SkillState.RESERVED).RelatedCamp == CampType.MOUNTAIN)
            {
                expectedResult_Seaside.Hide();
                expectedResult_Mountain.SetExpectedResult(CampType.MOUNTAIN, true);
            }
            else
            {
                expectedResult_Seaside.SetExpectedResult(CampType.SEASIDE, true);
                expectedResult_Mountain.Hide();
            }
        }
        else
        {
            // With nothing reserved, both forecasts are shown with the flag false.
            expectedResult_Seaside.SetExpectedResult(CampType.SEASIDE, false);
            expectedResult_Mountain.SetExpectedResult(CampType.MOUNTAIN, false);
        }
    }


    /// <summary> 타워를 트윈으로 크기 보정합니다
    /// 0. 준비 대화, 1. 전투 시작, 2. 전투 종료 */
    private void TweenBattleCamera(int iType)
    {
        // Nothing happens if the background has no TweenScale.
        TweenScale _towerTween = backgroundSkeletone.GetComponent<TweenScale>();
        if (_towerTween == null) return;

        switch (iType)
        {
            // Stage 0 always starts from scale 1, while stages 1 and 2 start from wherever the
            // background is now. An unknown iType replays the previous from/to values.
            case 0:
                _towerTween.from = Vector3.one;
                _towerTween.to = Vector3.one * 1.1f;
                break;
            case 1:
                _towerTween.from = backgroundSkeletone.transform.localScale;
                _towerTween.to = Vector3.one * 1.35f;
                break;
            case 2:
                _towerTween.from = backgroundSkeletone.transform.localScale;
                _towerTween.to = Vector3.one * 1.25f;
                break;
        }

        _towerTween.ResetToBeginning();
        _towerTween.PlayForward();
    }

    private void UpdateUIBattleVarForSeq(string refBattleID)
    {
        // Entries with an empty battle ID are ignored.
        if (refBattleID == "") return;

        var reducedTokenCharacter = BattleManager.Instance.AllBTCharacters.Find(x => x.BattleID == refBattleID);
        if (reducedTokenCharacter == null)
        {
            Debug.Log("Failed to find btCharacter - " + refBattleID);
            return;
        }

        // The dead unit's full MaxHP and power are taken off the displayed totals. For example, an
        // HP label of 120 and a MaxHP of 30 shows 90.
        var reducedHp = reducedTokenCharacter.MaxHP;
        var reducedPower = reducedTokenCharacter.CurCombatPower;

        // Any camp other than MOUNTAIN updates the seaside labels.
        if (reducedTokenCharacter.Camp == CampType.MOUNTAIN)
        {
            ModifyTextAndAnimation(_labHpVarFore, (int.Parse(_labHpVarFore.text) - reducedHp).ToString());
            ModifyTextAndAnimation(_labPowerVarFore, (int.Parse(_labPowerVarFore.text) - reducedPower).ToString());
        }
        else
        {
            ModifyTextAndAnimation(_labHpVarSea, (int.Parse(_labHpVarSea.text) - reducedHp).ToString());
            ModifyTextAndAnimation(_labPowerVarSea, (int.Parse(_labPowerVarSea.text) - reducedPower).ToString());
        }
    }

    private void ModifyTextAndAnimation(UILabel targetLabel, string modText)
    {
        bool changingCheck = false;
        // Text that has not changed is left alone, so the pulse tween plays only on a real change.
        if (modText != targetLabel.text)
        {
            changingCheck = true;
        }
        if (changingCheck == false) return;

        targetLabel.text = modText;
        var tempTween = targetLabel.gameObject.GetComponent<TweenScale>();
        // A label without a TweenScale just gets the new text and no animation.
        if (tempTween == null) return;
        tempTween.ResetToBeginning();
        tempTween.PlayForward();
    }

    private bool PlayInnEventsOnBattleWindowInit()
    {
        // Free mode never plays stage events. The method returns true only when
        // ApplyInnEventsOnStage reports an event for the current week code.
        if (StageView.Instance.IsFreeMode == true)
            return false;

        var curWeekCode = RecordDataManager.Instance.CurWeekCode;
        switch (curWeekCode)
        {
            case "theme01_stage02":
                return InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1c");
            case "theme03_stage01":
                return InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_02");
            case "theme04_stage04":
                // A null list of failed quests counts as no failure. A failed essential quest is
                // checked before quests in progress.
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t04s04_3") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w16_stage_03f");
                break;
            case "theme05_stage01":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s01_2") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w17_stage_02D");
                break;
            case "theme05_stage02":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s02_1") ?? false)
                {
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w18_stage_03A");
                }
                else if (QuestManager.Instance.IsInProgressQuest("goal_t05s02_2") == true)
                {
                    // The extra unit is created before its event plays, so the event's dialogue
                    // starts with it already counted and on the token strip.
                    CreateBattleObject("chestnutU01");
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w18_stage_03B");
                }
                break;
            case "theme05_stage03":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s03_1") ?? false)
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_03");
                else if (QuestManager.Instance.IsInProgressQuest("goal_t05s03_2") == true ||
                        QuestManager.Instance.IsInProgressQuest("goal_t05s03_5") == true)
                {
                    CreateBattleObject("chestnutR02");
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w19_stage_19");
                }
                break;
            case "theme05_stage04":
                if (QuestManager.Instance.GetFailedEssentialQuestAboutOnBattleReady?.Exists(x => x.UName == "goal_t05s04_1") ?? false)
                {
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_03");
                }
                else if (QuestManager.Instance.IsInProgressQuest("goal_t05s04_3") == true)
                {
                    return InnEventManager.Instance.ApplyInnEventsOnStage("w20_stage_09");
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Returns true only when it applied an event. Free mode and week codes not listed here return
    /// false.
    /// </summary>
    public bool CheckInnEventBeforeStarBattle()
    {
        if (StageView.Instance.IsFreeMode == true)
            return false;

        var curWeekCode = RecordDataManager.Instance.CurWeekCode;
        switch (curWeekCode)
        {
            case "theme01_stage02":
                // Skipped once the end-of-battle event for this stage has occurred. Otherwise the
                // event fires unless the reserved skill is the named one, and having no reserved
                // skill counts as a mismatch.
                if (StageManager.Instance.IsOccuredEvent("w02_stage_t1g") == true)
                    break;
                else if ((BattleManager.Instance.ReservedSkill?.UName ?? "") != "bSkill_Inn_Guard")
                {
                    InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1f");
                    return true;
                }
                break;
            case "theme03_stage01":
                if (StageManager.Instance.IsOccuredEvent("w09_stage_03") == true)
                    break;
                else if ((BattleManager.Instance.ReservedSkill?.UName ?? "") != "bSkill_Butter_Engagement")
                {
                    InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_02a");
                    return true;
                }
                break;
            default:
                break;
        }
        return false;
    }
    private bool CheckInnEventBeforeEndBattle()
    {
        if (StageView.Instance.IsFreeMode == true)
            return false;

        // Stays false unless ApplyInnEventsOnStage reports an event. ShowBattleScore uses the
        // result to decide whether the end button waits for the dialogue.
        bool isOccured = false;
        var curWeekCode = RecordDataManager.Instance.CurWeekCode;
        switch (curWeekCode)
        {
            case "theme01_stage02":
                isOccured = InnEventManager.Instance.ApplyInnEventsOnStage("w02_stage_t1g");
                break;
            case "theme03_stage01":
                isOccured = InnEventManager.Instance.ApplyInnEventsOnStage("w09_stage_03");
                break;
            case "theme04_stage02":
                // This event fires only when the named unit is among the dead.
                if (BattleManager.Instance.DeadUNames.Exists(x => x == "chestnutR02") == true)
                {
                    isOccured = InnEventManager.Instance.ApplyInnEventsOnStage("w14_stage_04c");
                }
                break;
            default:
                break;
        }
        return isOccured;
    }
}
