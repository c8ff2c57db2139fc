/*
 * Represents one visiting unit on the stage as a MonoBehaviour. It loads stats from spawn data and
 * the character table, or from save data. It works out buffed values (attraction score, movement)
 * from the support effects held by its ActionController. It picks the facility the unit wants, and
 * runs the unit's life cycle of entering the inn, leaving, being rejected, dying or checking out:
 * each path invokes its event and then Destroy. BaseInit creates only the NarrativeController, so
 * CreateControllerExceptNarrative must also be called before updates, effect queries or Destroy.
 * Free mode, read from StageView, switches tile map, period and stage-manager access between
 * FM_StageManager and StageManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class CharacterInStage : MonoBehaviour
{
    private AnimationController _animationController;
    private ActionController _actionController;
    private NarrativeController _narrativeController;

    // unit 고유값
    private TileIndex _tilePosition;

    /// <summary>
    /// Set by Die and Destroy. EnterInn and GoAway return early on it, so a unit already being
    /// removed does not run those paths again.
    /// </summary>
    private bool _isUseless;
    private bool _isGoPast;

    ///// NonSerialized
    private int _uid;
    private string _uName;
    private string _strName;
    private string _strTitle;

    /// Serialized
    [SerializeField] private CampType _camp;
    [SerializeField] private string _spawnID;
    private CharacterGrade _grade;
    private BattleInfo _battleInfo;
    private CharStateInStage _state;
    private DeathType _deathType;
    /// <summary>
    /// Kept between narrative-controller limits by AddFavorScore and AddFavorScoreByUniqueAdvHpn.
    /// </summary>
    private sbyte _favorScore;
    private sbyte _clearedUnitHpnStep;
    /// <summary>
    /// Holds three slots indexed by the play type returned from the narrative controller. BaseInit
    /// copies spawn values into this same array instead of replacing it.
    /// </summary>
    private readonly sbyte[] _varUnitHpnType = new sbyte[3];
    private int _spentGoldAtDay;

    // 방문자가 시설타일을 원할 때 Id를 기록해서
    // 어떤 시설을 원하는 지를 알려줌
    private string _facilityIDToWant;
    private FacilitySubType _favorFacilTypeForHpn;

    // 전투유닛만 사용
    private sbyte _chkInRoomPos;
    private PeriodOfDay _chkInPeriod;
    /// <summary>
    /// Holds one entry per period index, set to -1 in BaseInit to mean no facility recorded for
    /// that period.
    /// </summary>
    private sbyte[] _useFacilPosPerPeriod;

    /// CharData에서의 정보들
    [SerializeField] private sbyte _atkPower;

    private sbyte _hp;
    private sbyte _maxHp;
    private sbyte _speed;
    /// <summary>
    /// A percentage multiplier applied to doubt gains in AddDoubtInstant.
    /// </summary>
    private short _doubtIncPow;
    [SerializeField] private sbyte _attrScore;
    [SerializeField] private short _doubtWeight;
    /// <summary>
    /// Kept within -60..60 by AddDoubtInstant and restored from save data in the second Init.
    /// </summary>
    [SerializeField] private sbyte _doubtInstant;
    [SerializeField] private sbyte _doubtSum;

    // 에피소드 사용
    private bool _hasDrawnUniqueHpnOnDay;
    private bool _readyToEnter;
    private bool _isRejected;

    ///// NonSerialized
    private string _skinName = "";
    private string _resourceName;
    private string _thumbName;
    private CharacterHUD _hud;

    /// <summary>
    /// Each lifecycle method invokes its event before calling Destroy, so handlers still see an
    /// intact unit.
    /// </summary>
    public Action OnEnterInn;
    public Action OnDie;
    public Action OnGoAway;
    public Action OnBattleReady;
    public Action OnBreakAway;

    public bool HasDrawnUniqueHpnOnDay => _hasDrawnUniqueHpnOnDay;

    #region public_프로퍼티

    //////// 프로퍼티
    public int UID => _uid;

    public string UName => _uName;
    public string SkinName => _skinName;
    public string CharName => Localization.Get(_strName, true);
    public string CharTitle => Localization.Get(_strTitle, true);
    public string StrName => _strName;
    public string StrTitle => _strTitle;
    public bool IsRejected => _isRejected;

    public TileIndex TilePosition => _tilePosition;

    public AnimationController AnimationController => _animationController;

    public ActionController ActionController => _actionController;

    public bool IsUseless => _isUseless;

    public bool IsGoPast => _isGoPast;
    public sbyte CurHp => _hp;

    public sbyte MaxHp => _maxHp;

    //  능력치
    public sbyte AtkPower => _atkPower;

    public sbyte Speed => _speed;
    public sbyte AttrScore => _attrScore;
    public sbyte CurCombatPower => _atkPower;
    public CampType Camp => _camp;

    public CharacterGrade Grade => _grade;
    public string SpawnID => _spawnID;
    public BattleInfo CurBattleInfo => _battleInfo;
    public DeathType CurDeathType => _deathType;
    public CharStateInStage State => _state;

    public string ResourceName => _resourceName;
    public string ThumbName => _thumbName;
    public string FacilityIDToWant => _facilityIDToWant;
    public FacilitySubType FavorFacilTypeForHpn => _favorFacilTypeForHpn;
    public sbyte FavorScore => _favorScore;
    /// <summary>
    /// Reads the narrative controller, which BaseInit creates, so this is valid only after Init.
    /// </summary>
    public FavorRank CurFavorRank => _narrativeController.CurFavorRank;
    public sbyte ClearedUnitHpnStep => _clearedUnitHpnStep;
    public sbyte[] VarUnitHpnType => _varUnitHpnType;
    public sbyte ChkInRoomPos => _chkInRoomPos;
    public int SpentGoldAtDay => _spentGoldAtDay;
    public CharacterHUD Hud => _hud;

    /// <summary>
    /// Returns false only when the grade is not NORMAL and the table entry's isHidePersonal is
    /// false. A NORMAL unit always hides, and the table is looked up only for other grades.
    /// </summary>
    public bool IsHidePersonal
    {
        get
        {
            if (_grade != CharacterGrade.NORMAL &&
                !TableDataManager.Instance.FindCharacterData(_uName).isHidePersonal)
            {
                return false;
            }

            return true;
        }
    }

    public bool IsNoStay
    {
        get
        {
            var supList = _actionController.SupFXsOnUnit;
            // If the effect list is null, the nullable result has no value and the property
            // returns false.
            var iter = supList?.Exists(i => i.SupType == SupportType.U_NOSTAY);
            return iter.HasValue ? iter.Value : false;
        }
    }

    // ReadyToEnter: 영웅이 퇴장하기 전에 inn, tileviewport 등을 참조하여 입장여부를 확인할 때 사용
    public bool ReadyToEnter => _readyToEnter;

    /// <summary>
    /// Compares the buffed score; GetFacilityIDToWant compares the raw _attrScore against the same
    /// threshold.
    /// </summary>
    public bool WantToEnter => CurAttrScore >= RefTileMap.BasisScoreToEnter;
    public bool ReadyToBattle => ReadyToEnter && CharacterManager.Instance.BeInBattle;
    /// <summary>
    /// Unlike IsNoStay, this does not tolerate a null effect list.
    /// </summary>
    public bool HasImmune => _actionController.SupFXsOnUnit.Exists(i => i.SupType == SupportType.U_IMMUNE);

    private bool HasEnterHPN => _actionController.SupFXsOnUnit.Exists(i => i.SupType == SupportType.U_ENTER_HPN);

    public int CurAttrScore
    {
        get
        {
            // Adds every U_ATTR_UP effect's amount (Item2 of the converted param) to the base. A
            // base of 40 with effects worth 5 and 3 gives 48.
            int res = _attrScore;

            // 버프효과 계산
            var supList = _actionController.SupFXsOnUnit;

            if (supList == null) return res;

            foreach (var item in supList)
            {
                if (item.SupType != SupportType.U_ATTR_UP) continue;

                var plus = CommonMethods.ConvertSupParamToInt(item.Param).Item2;
                res += plus;
            }

            return res;
        }
    }

    public sbyte CurDoubt => _doubtInstant;

    /// <summary>
    /// Passes no tile, so a reserved stun yields 0 and reserved speed changes count as already
    /// applied.
    /// </summary>
    public int CurMovPower => CurMovPowWhileFindPath();

    /// <summary>
    /// Starts from _speed and walks the support effects. Any stun in force returns 0 at once,
    /// bypassing the floor of 1 at the end. Speed up and down effects add or subtract their amount
    /// when in force. With curTile, reserved effects are judged by whether the path has reached the
    /// effect's skill tile.
    /// </summary>
    public int CurMovPowWhileFindPath(Tile curTile = null)
    {
        // 이동력 최대치를 넘어가면 안됨
        int res = _speed;

        // 버프효과 계산
        var supList = _actionController.SupFXsOnUnit;

        if (supList == null) return res;

        foreach (var item in supList)
        {
            if (item.SupType == SupportType.U_STUN)
            {
                // A stun that is no longer reserved stops movement at once.
                if (item.State != SupFxState.RESERVED)
                {
                    return 0;
                }
                else
                {
                    // Without a tile to judge against, a reserved stun is treated as in force.
                    if (curTile == null) return 0;

                    var fxSkillTI = item.RefSkillTileIndex;

                    // For tiles with no skill tile the row is compared with the normal-tile
                    // bounds; continue skips this stun for the current tile.
                    if (curTile.RelatedSkillTile == null)
                    {
                        // Normal 타일인지를 찾기 위해 타일 row 비교
                        var row = curTile.tilePos.row;
                        if (row < RefTileMap.LowestNormalTileRow || row <= RefTileMap.HighestNormalTileRow)
                        {
                            continue;
                        }
                        else return 0;
                    }
                    else
                    {
                        // Reaching or passing the stun's skill-tile index means the stun now
                        // holds.
                        if (curTile.RelatedSkillTile.Index >= fxSkillTI)
                        {
                            return 0;
                        }
                        else continue;
                    }
                }
            } // item.SupType == SupportType.U_STUN

            if (item.SupType == SupportType.U_SPEED_UP || item.SupType == SupportType.U_SPEED_DOWN)
            {
                var applying = false;
                var change = CommonMethods.ConvertSupParamToInt(item.Param).Item2;

                // 기다리다가 변경되는 효과: 하력, 감속
                if (item.State == SupFxState.RESERVED)
                {
                    if (curTile == null)
                    {
                        applying = true;
                    }
                    else
                    {
                        var supFxTI = item.RefSkillTileIndex;

                        if (curTile.RelatedSkillTile == null)
                        {
                            var row = curTile.tilePos.row;

                            if (row < RefTileMap.LowestNormalTileRow)
                            {
                                applying = false;
                            }
                            else if (row > RefTileMap.HighestNormalTileRow)
                            {
                                applying = true;
                            }
                        }
                        else
                        {
                            if (curTile.RelatedSkillTile.Index >= supFxTI)
                            {
                                applying = true;
                            }
                            else applying = false;
                        }
                    } // curTile != null
                }
                // 곧바로 보여지는 효과
                else
                {
                    applying = true;
                }

                if (applying)
                {
                    // The down amount is subtracted. Speed 4 with a reached +2 up gives 6; speed 3
                    // with an active -5 down gives -2, which the floor below raises to 1.
                    res += item.SupType == SupportType.U_SPEED_UP ? change : -1 * change;
                }
            } // item.SupType == SupportType.U_SPEED_UP || item.SupType == SupportType.U_SPEED_DOWN
        }

        // 이동력은 1보다 적어지면 안됨
        res = res < 1 ? 1 : res;

        return res;
    }

    /// <summary>
    /// Size is in world units; PixelSize scales it by 100.
    /// </summary>
    public Vector2 Size => new Vector2(BoundingBox.width, BoundingBox.height);
    public Vector2 PixelSize => new Vector2(BoundingBox.width, BoundingBox.height) * 100f;

    /// <summary>
    /// skeletonAnimation의 높이 및 위치정보를 반환
    /// </summary>
    /// <returns></returns>
    public Rect BoundingBox
    {
        get
        {
            // Measured from the skeleton's current pose on every call, so it changes with
            // animation. Rect.zero is returned while no skeleton exists.
            var anim = _animationController.SkeletonAnimation;
            var skeleton = anim.skeleton;

            if (skeleton == null) return Rect.zero;

            float[] outBuffer = null;

            skeleton.GetBounds(out var outX, out var outY, out var outW, out var outH, ref outBuffer);

            return new Rect(outX, outY, outW, outH);
        }
    }

    #endregion

    /// <summary>
    /// Used for a fresh spawn. BaseInit must run first, because GetFacilityIDToWant reads the
    /// narrative controller that BaseInit creates. The facility choice may roll random numbers
    /// here.
    /// </summary>
    public void Init(CharacterSpawnData spawnData)
    {
        BaseInit(spawnData);
        _attrScore = spawnData.AttrScore;

        _doubtInstant = 0;
        _state = CharStateInStage.Alive;

        _facilityIDToWant = GetFacilityIDToWant;

        var charData = TableDataManager.Instance.FindCharacterData(_uid);

        _strName = charData.StrName;
        _strTitle = charData.StrTitle;
    }

    /// <summary>
    /// Used when restoring from save. It overrides the favor score that BaseInit took from spawn
    /// data and uses the saved facility ID instead of rolling a new one.
    /// </summary>
    public void Init(CharacterSpawnData spawnData, SaveInfo_UnitStat saveData)
    {
        BaseInit(spawnData);
        _doubtInstant = saveData.curDoubtInstant;
        _state = (CharStateInStage)saveData.curState;
        _facilityIDToWant = saveData.facilityIDToWant;

        _strName = saveData.strName;
        _strTitle = saveData.strTitle;
        _attrScore = saveData.attrScore;
        _favorScore = saveData.favorScore;
    }

    private void BaseInit(CharacterSpawnData spawnData)
    {
        _uid = spawnData.UID;
        _uName = spawnData.UName;

        _skinName = spawnData.SkinNameForNormal;
        _camp = spawnData.Camp;
        _grade = spawnData.Grade;
        _atkPower = spawnData.Atk;
        _maxHp = spawnData.Hp;

        // Every spawn starts at full HP.
        _hp = _maxHp;

        _speed = spawnData.Speed;
        _doubtSum = spawnData.DoubtSum;
        _doubtWeight = spawnData.DoubtWeight;

        _battleInfo = BattleInfo.NoBattle;
        _deathType = DeathType.NONE;

        _spentGoldAtDay = 0;

        _favorScore = spawnData.FavorScore;
        _clearedUnitHpnStep = spawnData.ClearedUnitHpnStep;

        // Copies exactly three entries, so the spawn data's array needs at least that many.
        for (int i = 0; i < _varUnitHpnType.Length; i++)
        {
            _varUnitHpnType[i] = spawnData.VarUnitHpnType[i];
        }

        _useFacilPosPerPeriod = new sbyte[] {-1, -1, -1, -1};

        _spawnID = spawnData.SpawnID;

        var targetCharData = TableDataManager.Instance.FindCharacterData(_uid);

        _resourceName = targetCharData.spineName;
        _thumbName = spawnData.ThumbName;

        _doubtIncPow = targetCharData.doubtIncPow;

        // create controllers
        CreateNarrativeController();

        // Read right after the controller is created, because the narrative controller supplies
        // the favored facility type.
        _favorFacilTypeForHpn = _narrativeController.FacilTypeToWantWithHpn;

        _hasDrawnUniqueHpnOnDay = false;

        // Only UNIQUE units get the extra effect, parented to this unit's transform.
        if (_grade == CharacterGrade.UNIQUE)
        {
            var go = Instantiate(Resources.Load("Prefabs/Effects/vfxUniqueUnit"), transform, true) as GameObject;
            go.transform.position = new Vector3(0f, 0f, 0f);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Init does not call this. It must be called before UpdateByTime, Destroy or any property that
    /// reads the action or animation controller.
    /// </summary>
    public void CreateControllerExceptNarrative()
    {
        _animationController = new AnimationController();
        _animationController.Init(this);
        _actionController = new ActionController();
        _actionController.Init(this);
    }

    private void CreateNarrativeController()
    {
        _narrativeController = new NarrativeController();
        _narrativeController.Init(this);
    }

    public void UpdateByTime(float dt)
    {
        UpdateControllers(dt);
    }

    //  controller들의 상태 Update
    private void UpdateControllers(float dt)
    {
        // Animation is updated before actions on each tick.
        _animationController.Update(dt);
        _actionController.Update(dt);
    }

    public void RecordCharHud(CharacterHUD hud)
    {
        _hud = hud;
    }

    //  tilePosition 변경
    public void SetupTilePosition(TileIndex targetTilePos)
    {
        _tilePosition = targetTilePos;
    }

    /// <summary>
    /// Returns the BuildID the unit will head for, or null to send it away. Every read reruns the
    /// checks and may roll new random numbers. In story mode, fixed stage/turn rules come first.
    /// Then a narrative-requested facility wins. Then the raw attraction threshold and a
    /// grade-based chance apply, and finally a random facility tile of the unit's camp is picked.
    /// </summary>
    public string GetFacilityIDToWant
    {
        get
        {
            // 4주차 에필로그2 캐릭터 이동 고정
            if (!StageView.Instance.IsFreeMode)
            {
                if (StageManager.Instance.CurWeekInitData.stageNumber == 2 && StageManager.Instance.TurnCount == 9)
                {
                    if (_uName == "snakeR01")
                    {
                        // Takes the first of the camp's facility tiles, ordered by UID.
                        return InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp)[0].BuildID;
                    }
                }
            }

            // 3주차 던전에서만 유닛이 동작할 수 있으며
            // 전초기지 2성 달성해야 유닛이 동작할 수 있다면
            if (!StageView.Instance.IsFreeMode)
            {
                // For stage numbers up to 2, no facility is chosen until the named event has
                // occurred.
                if (StageManager.Instance.CurWeekInitData.stageNumber <= 2)
                {
                    // 골목(t4)을 보지 않았으면 작동하지 않도록 일단 리턴
                    if (!StageManager.Instance.IsOccuredEvent("w02_stage_t3"))
                    {
                        return null;
                    }
                }

                // 주간 이벤트에 따른 유닛별 동작 조건
                if (_uName == "chestnutR02" || _uName == "chestnutU01")
                {
                    if (StageManager.Instance.CurWeekInitData.stageNumber >= 17 &&
                        StageManager.Instance.CurWeekInitData.stageNumber <= 20)
                    {
                        return null;
                    }
                }
            }

            // 요구하는 서사 시설 타일이 있으면 우선 반환
            if (!string.IsNullOrEmpty(_narrativeController.FacilityIDToWantWithHpn))
            {
                return _narrativeController.FacilityIDToWantWithHpn;
            }

            // 유닛 등장때 가려는 방이 정해진 유닛 => 시설타일 구해서 반환
            // 유닛 등장하여 사용할 시설 정하기

            // 1) 출정 가능한 attr 점수 안되면 못 들어옴.
            if (_attrScore < RefTileMap.BasisScoreToEnter)
            {
                // 바로 GoAway
                return null;
            }

            // 2) 방을 이용할 지 안할 지 결정
            if (UnityEngine.Random.Range(0, 100) > DIConstants.UseFacilProbByGradeAtSpawn[(int)_grade])
            {
                // 바로 GoAwayc
                return null;
            }

            // 2) 이용하고자하는 방을 정함
            // 3) 타일에 BuildID 전달
            var facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
            // The int overload excludes the upper bound, so any index in the list can be picked.
            var rndNum = UnityEngine.Random.Range(0, facilTiles.Count);

            return facilTiles[rndNum].BuildID;
        }
    }

    public void EnterInn(PeriodOfDay thisPeriod)
    {
        // Checked again after OnEnterInn, because quest checks or handlers may remove the unit.
        if (_isUseless) return;

        // Camp 영입 연출
        var camp = InnManagerOnStage.Instance.CheckPortalAccidentOnEnterInn(this) ?
            _camp == CampType.HERO ? CampType.MONSTER : CampType.HERO
            : _camp;

        InnManagerOnStage.Instance.ShowPortalEffectOnEnterInn(camp, this);

        // 방문 전 퀘스트 진행 여부 확인
        QuestManager.Instance.Check_ByBeforeEnterInn(this);
        OnEnterInn?.Invoke();

        if (_isUseless) return;

        // NoStay units run the entry effects but are not registered as visitors.
        if (!IsNoStay)
        {
            InnManagerOnStage.Instance.AcceptVisitorWhenEnterInn(this, thisPeriod);
        }

        if (HasEnterHPN)
        {
            _actionController.OccurSpecHappeningOnEnter();
        }

        // The unit is hidden rather than destroyed; it stays in the Staying state until checkout.
        _readyToEnter = false;
        _state = CharStateInStage.Staying;
        gameObject.SetActive(false);

        if (StageView.Instance.IsFreeMode)
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        else
            StageManager.Instance.UpdateSignObjStateAtEntrance();
    }

    /// <summary>
    /// Unlike GoAway, this runs without the _isUseless guard. It reports both capacity rejection
    /// and non-entry to quests before destroying the unit.
    /// </summary>
    public void RejectInnByCapacity()
    {
        //같은 이유로 최종 퇴짜도 불가
        if (!StageView.Instance.IsFreeMode)
        {
            // 시설 캡이 풀일 경우 입장 거부 조건일 경우
            if (RecordDataManager.Instance.CurStageNum == 11 && _uName == "turtleN01_T03_Skin2")
                QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
            //빛의 성질, 1주차보스 일반 이벤트
            if (RecordDataManager.Instance.CurStageNum == 15)
                if (_actionController.SupFXsOnUnit.Exists(i =>
                        i.GenID.Contains("mse_pioneerFest_wantsToEnter_00") ||
                        i.GenID.Contains("mse_pioneerFest_wantsToEnter_01")))
                    if (QuestManager.Instance.IsInProgressQuest("goal_t04s03_5"))
                        QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t04s03_5");
        }

        // 입장 전 퀘스트 진행 여부 확인
        QuestManager.Instance.Check_RejectInnByCapacity(this, "GoAway");
        QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "GoAway");

        OnGoAway?.Invoke();
        Destroy();
    }

    /// <summary>
    /// A plain departure: the story-mode quest failure rule, the non-entry quest check, then
    /// OnGoAway and Destroy.
    /// </summary>
    public void GoAway()
    {
        if (_isUseless) return;

        // 시설 캡이 풀일 경우 입장 거부 조건일 경우
        if (!StageView.Instance.IsFreeMode)
            if (RecordDataManager.Instance.CurStageNum == 11 && _uName == "turtleN01_T03_Skin2")
                QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");

        // 입장 전 퀘스트 진행 여부 확인
        QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "GoAway");

        OnGoAway?.Invoke();
        Destroy();
    }

    public void BattleReady()
    {
        // Set before OnBattleReady so handlers see the unit as in battle without support.
        _battleInfo = BattleInfo.NoSupport;

        OnBattleReady?.Invoke();
    }

    public void BreakAway()
    {
        OnBreakAway?.Invoke();
        Destroy();
    }

    public void DieOnStage(float delayTime)
    {
        // PlayDieOnStage waits delayTime before the effects and Die.
        StartCoroutine(PlayDieOnStage(delayTime));
    }

    public IEnumerator PlayDieOnStage(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // Die then replaces LIGHTNING with BATTLE if the unit has any battle info other than
        // NoBattle.
        _deathType = DeathType.LIGHTNING;
        var vfxThunderbolt =
            (Component) EffectLoader.SpawnByPath("Prefabs/Effects/VfxThunderboltOnStage");

        vfxThunderbolt.transform.position = transform.position;
        vfxThunderbolt.transform.localScale = Vector3.one;

        var vfxUnitDie =
            (Component) EffectLoader.SpawnByPath("Prefabs/Effects/VfxUnitDeathOnStage");

        vfxUnitDie.transform.position = transform.position + new Vector3(0f, 0.7f, 0f);
        vfxUnitDie.transform.localScale = Vector3.one;

        if (!StageView.Instance.IsFreeMode) InnEventManager.Instance.CheckEventBeforeUnitDie(_uName);

        Die();
    }


    public void Die()
    {
        // Flags are set first so later quest checks and handlers see the unit as dead.
        _isUseless = true;
        _state = CharStateInStage.Dead;

        if (_battleInfo != BattleInfo.NoBattle) _deathType = DeathType.BATTLE;

        //여관 캡이 부족할 경우
        if (!StageView.Instance.IsFreeMode)
            if (RecordDataManager.Instance.CurStageNum == 11 && _uName == "turtleN01_T03_Skin2")
            {
                QuestManager.Instance.MakeQuestFailedForSpecialEvent("goal_t03S03_2");
            }

        // 입장 전 퀘스트 진행 여부 확인
        QuestManager.Instance.Check_NotEnterInnForUnspecifiedUnit(this, "Die");

        OnDie?.Invoke();
        Destroy();
    }

    //  스테이지 전투에서 성공적으로 퇴장한 경우
    public void CheckOut(float delay = 0f)
    {
        Destroy(0f, true);
    }

    /// <summary>
    /// In free mode the DB update flag is forced false. Controllers are torn down before the
    /// GameObject. Destroy(gameObject, delay) resolves to Unity's Object.Destroy, since the first
    /// argument is an object, not a float.
    /// </summary>
    public void Destroy(float delay = 0f, bool isNeedUpdatdDB = true)
    {
        if (!_isUseless) _isUseless = true;

        if (StageView.Instance.IsFreeMode)
            CharacterManager.Instance.RemoveCharacter(this, false);
        else
            CharacterManager.Instance.RemoveCharacter(this, isNeedUpdatdDB);

        _actionController.Destroy();
        _animationController.Destroy();

        Destroy(gameObject, delay);
    }

    public void BeReadyToEnter(bool readyToEnter)
    {
        _readyToEnter = readyToEnter;
    }

    public void BeGoPast(bool beGoPast)
    {
        _isGoPast = beGoPast;
    }

    public void ShowingBeforeRemovingSupEffect(SupportEffect supportEffect)
    {
        var skillName = supportEffect.RefSkillUName;
        // Removing any level of the wheel skill puts the animation back to Idle_front.
        if (skillName == "mSkill_Inn_Wheel" || skillName == "mSkill_Inn_Wheel_lv2" || skillName == "mSkill_Inn_Wheel_lv3")
        {
            this.AnimationController.ChangeState(AnimationStateType.Idle_front);
        }
    }

    //  전투완료 후 호출
    public void BeAffectedBattleInfoAfterBattleEnd(bool isSupported)
    {
        // A supported unit also gains one favor point, subject to AddFavorScore's own grade and
        // mode filters.
        if (isSupported)
        {
            // 3성 이상 유닛이 버프되었을 때, 호감도 +1
            _battleInfo = BattleInfo.FriendlySupport;
            AddFavorScore(1, true);
        }
        else
        {
            _battleInfo = BattleInfo.NoSupport;
        }
    }

    private int AddDoubtInstant(int value)
    {
        // Scales by the percentage: value 10 with _doubtIncPow 150 becomes 15. The return value is
        // the scaled amount, not the clamped total.
        value = Mathf.RoundToInt(value * _doubtIncPow * 0.01f);

        _doubtInstant += (sbyte) value;

        _doubtInstant = (sbyte)Math.Max(Math.Min(_doubtInstant, 60f), -60f);

        return value;
    }

    public void SetRejectedInn(bool isTrue)
    {
        _isRejected = isTrue;
    }

    public void ShowSupportEffect(string skillUName)
    {
        // The effect sits at the character's drawn height, scaled by the transform's y scale, in
        // local space.
        var charHeight = BoundingBox.height * transform.localScale.y;

        // 보조스킬FX 생성
        var vfxSupport = UILoader.SpawnByPath("Prefabs/Effects/VfxUnitSupportFx");
        vfxSupport.SetParent(transform);
        vfxSupport.localPosition = new Vector3(0f, charHeight, 0f);
        vfxSupport.localScale = new Vector3(1f, 1f, 1f);

        // Handout plays its own sound and FoodStall plays none. Wheel plays the wheel sound, and
        // anything else, including a null name, plays the default sound.
        if (skillUName?.Contains("mSkill_Inn_Handout") == true)
            SoundManager.Instance.PlaySoundByName("sfx_addSupFx_handout");
        else if (skillUName?.Contains("mSkill_Inn_FoodStall") != true)
        {
            if (skillUName?.Contains("mSkill_Inn_Wheel") == true)
                SoundManager.Instance.PlaySoundByName("sfx_addSupFx_innwheel");
            else
                SoundManager.Instance.PlaySoundByName("sfx_addSupFx");
        }

        _animationController.ShowTalkBallonAboutAllSupFXs();
    }

    public bool HasMarkedForNoBattle =>
        _actionController.MarkedQuestsOnUnit.Exists(i => i.IsAboutNoBattle);

    //////////////////////////////////////////////
    /// UseFacility
    ////////////////////////////////////////
    public void RecordUsingFacilitiesInfo(sbyte facilityPos, int intPeriod)
    {
        // intPeriod indexes the four-slot array, so it must be 0..3.
        _useFacilPosPerPeriod[intPeriod] = facilityPos;
    }

    public void RecordChekinRoomInfo(sbyte roomPos)
    {
        // Check-in also stamps the current period and grants one favor point.
        _chkInRoomPos = roomPos;
        _chkInPeriod = CurPeriod;
        AddFavorScore(1,true);
    }

    public PeriodOfDay CheckInPeriod => _chkInPeriod;

    public bool UsedFacilTile(int intPeriod)
    {
        // True only when something was recorded for the period and it was not the check-in room.
        return _useFacilPosPerPeriod[intPeriod] != -1 &&
               _useFacilPosPerPeriod[intPeriod] != _chkInRoomPos;
    }

    public bool StayedRoomTile(int intPeriod)
    {
        return _useFacilPosPerPeriod[intPeriod] == _chkInRoomPos;
    }

    public sbyte FindFacilPos(int intPeriod) => _useFacilPosPerPeriod[intPeriod];

    //////////////////////////////////////////////
    /// 서사
    ////////////////////////////////////////

    public bool HasUniqueHpn
    {
        get
        {
            // Free mode never offers unit happenings.
            if (StageView.Instance.IsFreeMode || !_narrativeController.HasPossibleUnitHpn) return false;

            return true;
        }
    }

    public void MarkDrawnUniqueHpn() => _hasDrawnUniqueHpnOnDay = true;

    public bool IsDrawbleUniqueHpnInStaying
    {
        get
        {
            if (_grade != CharacterGrade.UNIQUE) return false;
            if (_hasDrawnUniqueHpnOnDay) return false;

            // At night only a unit that is staying qualifies; in other periods the state is not
            // checked.
            if (CurPeriod == PeriodOfDay.NIGHT && _state != CharStateInStage.Staying) return false;
            return true;
        }
    }

    public void OccurUniqueHpn(int intPeriod)
    {
        // Does nothing unless HasUniqueHpn holds.
        if (!HasUniqueHpn) return;

        _narrativeController.OccurUnitHpn(intPeriod);
    }

    public void AddFavorScore(sbyte value, bool updateDrawbleHpnStep)
    {
        // Ignored in free mode and for grades below NAMED; LOVE rank is the ceiling.
        if (StageView.Instance.IsFreeMode) return;

        if (_grade < CharacterGrade.NAMED) return;

        if (CurFavorRank == FavorRank.LOVE) return; // 더이상 호감도가 올라가지 않는다.

        _favorScore += value;

        // Limits come from the rank held before adding. With limits 10 and 20, a score of 19 plus
        // 3 is clamped to 20.
        var minFav = _narrativeController.LimitedFavorScore((int)CurFavorRank);
        var maxFav = _narrativeController.LimitedFavorScore((int)CurFavorRank + 1);

        if (_favorScore <= minFav) _favorScore = minFav;
        else if (_favorScore >= maxFav) _favorScore = maxFav;

        // 조건에 맞는 에피소드 활성화
        _narrativeController.UpdateFavorConditions(updateDrawbleHpnStep);
    }

    public void AddFavorScoreByUniqueAdvHpn(sbyte value, string refHpnCaseName)
    {
        if (StageView.Instance.IsFreeMode) return;

        if (_grade != CharacterGrade.UNIQUE) return;

        /// 현재 들어온 UHC가 MainUHC에 포함되는 경우
        /// => HPN 재생가능한 step의 왼쪽 최대치(현재는 조건을 충족안했으니 현재 자체가 최대치가 됨)
        ///    이 범위 내에서만 점수 수정가능하도록 함
        var isMainHpn = _narrativeController.IsMainHpnOnThisStep(refHpnCaseName, _clearedUnitHpnStep);
        // With step 2, a main case uses index 2 (limits 2 and 3), and any other case uses index 1.
        var targetIndex = ClearedUnitHpnStep + (isMainHpn ? 1 : 0) - 1;

        /// 현재 들어온 UHC가 MainUHC에 포함되지 않는 경우
        /// => 지금 들어온 UHC 자체보다 왼쪽 최대치(가장 큰 이전 mainUHC의 오른쪽 아래 hpn의 cleardUHC Step)
        ///    이 범위 내에서만 점수 수정가능하도록 함
        var minFav = _narrativeController.LimitedFavorScore(targetIndex);
        var maxFav = _narrativeController.LimitedFavorScore(targetIndex + 1);

        _favorScore += value;

        if (_favorScore <= minFav) _favorScore = minFav;
        else if (_favorScore >= maxFav) _favorScore = maxFav;

        // 조건에 맞는 에피소드 활성화
        _narrativeController.UpdateFavorConditions(false);
    }

    public bool ReachPity
    {
        get
        {
            // Checks only once the period is NIGHT or later. It is true when no facility other
            // than the room was used in any earlier period.
            if (CurPeriod < PeriodOfDay.NIGHT) return false;

            for (int i = 0; i < (int)PeriodOfDay.NIGHT; i++)
            {
                if (UsedFacilTile(i)) return false;
            }

            return true;
        }
    }

    public sbyte GetMaxFavorScore => DIConstants.MaxFavorScore_Story((int)Grade);

    public (bool, bool) FindUnlockStoryProgressInfo(FavorRank targetRank)
    {
        // Narrative steps are one above the rank's numeric value.
        var step = (int) targetRank + 1;

        return (_narrativeController.HasEnoughFavorForUnlockStory(step),
            _narrativeController.HasClearedHpnForUnlockStory(step));
    }

    public bool HasUnlockedStory(int targetStep) =>
        _narrativeController.HasUnlockedStory(targetStep);

    public PsUnlockLV GetCurUnlockedPsStoryLevel
    {
        get
        {
            // Checks from the highest level down, so the top unlocked level is returned.
            if (HasUnlockedStory(3)) return PsUnlockLV.PS3;
            if (HasUnlockedStory(2)) return PsUnlockLV.PS2;
            if (HasUnlockedStory(1)) return PsUnlockLV.PS1;

            return PsUnlockLV.NONE;
        }
    }

    public bool ReadyToCheckOut
    {
        get
        {
            if (!StageView.Instance.IsFreeMode)
            {
                // In story mode these two units cannot check out on day 2 of stage 19, but
                // otherwise follow the staying rule.
                if (_uName == "chestnutU01" || _uName == "chestnutR02")
                {
                    if (StageManager.Instance.CurWeekInitData.stageNumber == 19
                        && StageManager.Instance.DayCount == 2)
                    {
                        return false;
                    }
                    else
                        return _state == CharStateInStage.Staying;
                }
            }

            if (_state == CharStateInStage.Staying) return true;

            return false;
        }
    }

    public void RecordClearedUnitHpn(string hpnItemName)
    {
        var prevUnlocked = _narrativeController.HasUnlockedStory(_clearedUnitHpnStep + 1);

        var res = _narrativeController.RecordClearedUnitHpn(hpnItemName);

        var playType = res.Item1;
        var varParam = res.Item2;

        // 플레이 순서에 따른 UHC 스텝 변경
        if (varParam != -1)
        {
            _clearedUnitHpnStep++;
            _varUnitHpnType[playType] = varParam;
        }
    }

    public void RecordSpentGoldAtDay(int costValue)
    {
        // Accumulates per day from the zero set in BaseInit; nothing in this class resets it.
        _spentGoldAtDay += costValue;
    }

    public TileType CurTileType => RefTileMap.GetTile(_camp, _tilePosition).type;

    // 경량스토리, 자유모드일 때 StageManager 역할에 따른 데이터를 구분
    private TileMap RefTileMap =>
        StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmTileMap : StageManager.Instance.tileMap;

    /// <summary>
    /// Switches the period source the same way RefTileMap switches the tile map.
    /// </summary>
    private PeriodOfDay CurPeriod => StageView.Instance.IsFreeMode
        ? FM_StageManager.Instance.CurPeriod
        : StageManager.Instance.CurPeriodOfDay;
}
