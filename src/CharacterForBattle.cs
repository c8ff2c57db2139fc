/*
 * Wraps one combatant for a battle, either a stage character given as a CharacterInStage or an NPC
 * built from CharacterData, and tracks its camp, damage, doubt log and support effects. One of the
 * two Init overloads must run first. Both end in InitCommon, which activates the object and sets
 * the idle Spine animation. Callers then switch sides, apply polymorph, add support effects, call
 * ReduceHPAndCheckDeath and Moribund, and finally BattleEnd, which leads through BattleWin or Die
 * to Disappear or the OnDied and OnBattleWin callbacks. Destroy releases the HUD, the pointer
 * triggers and the body link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.EventSystems;
using System.Linq;

public class CharacterForBattle : MonoBehaviour
{
    /// <summary>
    /// Stage character this unit stands for; null for NPCs until ApplyPolymorph copies the target's
    /// body.
    /// </summary>
    private CharacterInStage _body;
    private SkeletonAnimation _skeletonAnimation;
    [SerializeField]
    private string _battleID;
    private CampType _camp;
    private CampType _supportingCamp; //if not NONE, campo of the CharacterForBattle is changed by the skill.
    private int _atkPower;
    /// <summary>
    /// Copied from _atkPower by InitCommon and exposed as CurCombatPower.
    /// </summary>
    private int _curAtkPower;
    private int _maxHP;
    private string _refSkillUNameForNPC;
    /// <summary>
    /// Number appended to an NPC battle ID; it also shifts the NPC's sorting order in SetAnimation.
    /// </summary>
    private int _indexForNpcBattleId;

    private List<SupportEffect> _supFxOnMe;
    public List<SupportEffect> SupFxOnMe => _supFxOnMe;
    /// <summary>
    /// Doubt contributions keyed by source ID, summed by DoubtValue. Dictionary.Add throws on a
    /// duplicate key, so ChangeDoubtLog must not add the same key twice without removing it first.
    /// </summary>
    private Dictionary<string, int> _logForChangeOfDoubt;
    /// <summary>
    /// Unit hidden and impersonated by this NPC while polymorph is in effect.
    /// </summary>
    private CharacterForBattle _relatedBtUnit;
    /// <summary>
    /// Damage accumulated over the battle; it is compared with MaxHP rather than subtracted from a
    /// current HP.
    /// </summary>
    private int _totalDamage;
    private bool _tookSide; //if _supportingCamp set from CampType.NONE to others, set to true.
    /// <summary>
    /// Set by Die after its delay, while _beDied is set as soon as damage reaches MaxHP or ToBeDied
    /// runs; Destroy treats either as death.
    /// </summary>
    private bool _isDead;
    public bool IsDead => _isDead;
    private bool _beDied;
    public bool BeDied => _beDied;
    private bool _isNPC;
    private bool _isEnabled;
    public bool IsEnabled => _isEnabled;

    private BattleCharacterHUD hud;

    /// <summary>
    /// Kept so Destroy can remove exactly the listeners CreateEventTrigger added.
    /// </summary>
    private EventTrigger.Entry[] _triggerEntries = null;
    public System.Action<CharacterForBattle> OnDied;
    public System.Action OnBattleWin;

    /// <summary>
    /// character spine outline.
    /// </summary>
    private OutlineFx.OutlineFx _characterOutline;

    public CharacterInStage Body => _body;
    public bool IsNPC => _isNPC;
    public string BattleID => _battleID;
    public int CurCombatPower => _curAtkPower;
    public string RefSkillUNameForNPC => _refSkillUNameForNPC;
    public int MaxHP
    {
        get
        {
            // Effects apply in list order, each to the running total, and percent steps use
            // integer division: with base 100, a 20 percent token-up gives 100 + 100*20/100 = 120,
            // then a flat token-down of 30 gives 90.
            int afterTokenChanged = _maxHP;
            foreach (var sup in _supFxOnMe)
            {
                if (sup.SupType == SupportType.BT_U_TOKEN_UP || sup.SupType == SupportType.BT_U_TOKEN_DOWN)
                {
                    var convert = CommonMethods.ConvertSupParamToInt(sup.Param);
                    //출력 값이 max이면 유효 인수를 %로 처리, min이면 수치 그대로
                    int paramChanged = sup.SupType == SupportType.BT_U_TOKEN_UP ? convert.Item2 : convert.Item2 * (-1);
                    // A percent flag multiplies by the parameter divided by 100.
                    if (convert.Item1) afterTokenChanged += afterTokenChanged * paramChanged / 100; //백분율 단위 처리
                    else afterTokenChanged += paramChanged; //수치 단위 처리
                    afterTokenChanged = Mathf.Max(1, afterTokenChanged); ////만약 - 처리되면 죽을 수 있으니 최소 1로 교정
                }
            }
            return afterTokenChanged;
        }
    }
    public CampType Camp
    {
        get
        {
            // Side-taking set by ChangeSideForSupportBySkill overrides the original camp until
            // CancelChangingSide clears _tookSide.
            return _tookSide ? _supportingCamp : _camp;
        }
    }

    /// <summary>
    /// +8 battle Doubt is total sum of log dictionary. dictionary key = sup.genID. Value is body.doubtChanged.
    /// </summary>
    ///  BT_U_NODOUBT 효과가 적용되어 있다면 value return 0
    public int DoubtValue
    {
        get
        {
            if (SupFxOnMe.Exists(x => x.SupType == SupportType.BT_U_NODOUBT)) return 0;
            // For a stage character the sum starts at DoubtVarAtBattleBegin from the "EnterBattle"
            // entry; an NPC's log starts empty and its changes are forwarded elsewhere, so its own
            // value stays 0.
            return _logForChangeOfDoubt.Sum(x => x.Value);
        }
    }
    /// <summary>
    /// Sets up a unit for a stage character, copying its camp, combat power, max HP and spawn ID,
    /// then adds a HUD child and pointer triggers. _isNPC is set to false before InitCommon
    /// activates the object, so OnEnable schedules the delayed SetAnimation.
    /// </summary>
    public void Init(CharacterInStage body)
    {
        _body = body;
        _camp = body.Camp;
        _atkPower = body.CurCombatPower;
        _maxHP = body.MaxHp;
        _battleID = body.SpawnID;
        _isNPC = false;
        _logForChangeOfDoubt = new Dictionary<string, int>();
        _logForChangeOfDoubt.Add("EnterBattle", DIConstants.DoubtVarAtBattleBegin);

        // The HUD sits at this unit's local origin at 0.03 scale; Destroy despawns it.
        Transform forHUD = UILoader.SpawnByPath("Prefabs/UI/InGame/Character/BattleCharacterHUD");
        forHUD.SetParent(gameObject.transform);
        forHUD.localPosition = Vector3.zero;
        forHUD.localScale = new Vector3(0.03f, 0.03f, 0.03f);
        hud = forHUD.GetComponent<BattleCharacterHUD>();
        hud.Init();

        CreateEventTrigger();
        InitCommon();

        //필드 난입 NPC는 제외하기 위해 gameObject에 add함...
        if (gameObject.GetComponent<OutlineFx.OutlineFx>() == null)
        {
            _characterOutline = gameObject.AddComponent<OutlineFx.OutlineFx>();
        }
        else
        {
            _characterOutline = gameObject.GetComponent<OutlineFx.OutlineFx>();
        }
        // The outline starts transparent; pointer enter shows it.
        HideStrokeByGradeColor();
    }
    /// <summary>
    /// Sets up an NPC with no stage body; the battle ID is uName plus the index, so index 2 gives
    /// "{uName}_2".
    /// </summary>
    public void Init(CharacterData baseData, int numForID = 0)
    {
        _body = null;
        _camp = baseData.camp;
        _atkPower = baseData.atk;
        _maxHP = baseData.hp;
        _battleID = string.Format("{0}_{1}", baseData.uName, numForID);
        _isNPC = true;
        _indexForNpcBattleId = numForID;
        _supportingCamp = CampType.NONE;
        // Stays empty, because ChangeDoubtLog sends NPC doubt changes to the related unit.
        _logForChangeOfDoubt = new Dictionary<string, int>();

        InitCommon();
    }
    /// <summary>
    /// Resets per-battle state. NPCs get their animation at once, while stage characters get it
    /// through OnEnable after the SetActive below.
    /// </summary>
    private void InitCommon()
    {
        _isDead = false;
        _beDied = false;
        _isEnabled = true;
        _curAtkPower = _atkPower;
        _totalDamage = 0;
        _supFxOnMe = new List<SupportEffect>();
        if(_isNPC) SetAnimation();

        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        // Stage characters wait 0.2 seconds before the idle animation is set.
        if (!_isNPC) StartCoroutine(InitAnimation());
    }
    IEnumerator InitAnimation()
    {
        yield return new WaitForSeconds(0.2f);
        SetAnimation();
    }
    private void SetAnimation()
    {
        // Caches the Spine component used later by Moribund, BattleWin, Die and Disappear, so
        // SetAnimation must have run before them.
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        _skeletonAnimation.state.SetAnimation(0, "idle", true); //does not dim
        // SUNNY units are mirrored horizontally.
        if (_camp == CampType.SUNNY) _skeletonAnimation.skeleton.ScaleX = -1;
        else _skeletonAnimation.skeleton.ScaleX = 1;

        // Sorting order starts at 5. A stage character adds lane mod 3, so lane 4 gives 6. An NPC
        // adds its index, plus 9 if its ID contains "innBarrier01", so index 2 gives 16.
        int orderInLayer = 5;
        if(_body != null)
        {
            int idxFromLane = _body.TilePosition.lane % 3;
            orderInLayer += idxFromLane;
        }
        else
        {
            orderInLayer += _indexForNpcBattleId;
            if (_battleID.Contains("innBarrier01"))
            {
                orderInLayer += 9;
            }
        }
        MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
        renderer.sortingLayerName = "UI";
        renderer.sortingOrder = orderInLayer;
        _skeletonAnimation.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        // Idle plays at four times speed; later animation calls set timeScale back to 1.
        _skeletonAnimation.timeScale = 4f;
        // Update(0) applies the new pose at once without advancing time.
        _skeletonAnimation.Update(0);
    }

    /// <summary>
    /// To DestroyTarget or RespawnTarget
    /// </summary>
    public void SetRefSkillUName(string skillUName)
    {
        // Disables the unit until a skill makes it take a side.
        _refSkillUNameForNPC = skillUName;
        _isEnabled = false;
    }

    #region functions about support
    /// <summary>
    /// Enables the unit and makes Camp report supportingCamp; NPCs are flipped to match the new
    /// side.
    /// </summary>
    public void ChangeSideForSupportBySkill(CampType supportingCamp)
    {
        _isEnabled = true;
        _tookSide = true;
        _supportingCamp = supportingCamp;
        FlipNPCWhenTookSide();
    }
    public void CancelChangingSide()
    {
        // Camp falls back to the original camp, although _supportingCamp keeps its value.
        _isEnabled = false;
        _tookSide = false;
        FlipNPCWhenTookSide();
    }
    /// <summary>
    /// NPC only: takes the target's side, position and body, then disables and hides the target so
    /// only this NPC is shown.
    /// </summary>
    public void ApplyPolymorph(CharacterForBattle targetBtUnit)
    {
        if (!_isNPC) return;
        _relatedBtUnit = targetBtUnit;
        ChangeSideForSupportBySkill(_relatedBtUnit.Camp);
        transform.localPosition = _relatedBtUnit.transform.localPosition;
        _body = _relatedBtUnit.Body;
        _relatedBtUnit._isEnabled = false;
        gameObject.SetActive(true);
        _relatedBtUnit.gameObject.SetActive(false);
    }
    /// <summary>
    /// Reverses ApplyPolymorph. On battle end the reference is kept so BattleWin or Die can pass
    /// the outcome to the restored unit before clearing it.
    /// </summary>
    public void CancelApplyPolymorph(bool onBattleEnd = false)
    {
        if (!_isNPC) return;
        CancelChangingSide();
        _relatedBtUnit._isEnabled = true;
        _relatedBtUnit.gameObject.SetActive(true);
        gameObject.SetActive(false);
        if(!onBattleEnd)_relatedBtUnit = null;
    }
    public void ChangeDoubtLog(string key, int variable, bool isAdd)
    {
        // NPC doubt changes go to the unit it impersonates, or are dropped if there is none.
        if (_isNPC)
        {
            if (_relatedBtUnit != null) _relatedBtUnit.ChangeDoubtLog(key, variable, isAdd);
            return;
        }
        if (isAdd) _logForChangeOfDoubt.Add(key, variable);
        else _logForChangeOfDoubt.Remove(key);
    }
    /// <summary>
    /// Adds damage to the running total and reports death once it reaches MaxHP, which is
    /// recomputed on every call. With MaxHP 120, hits of 50 and then 70 return false, then true.
    /// </summary>
    public bool ReduceHPAndCheckDeath(int damage)
    {
        _totalDamage += damage;
        if(MaxHP <= _totalDamage)
        {
            _beDied = true; //Destroy는 BattleModule(delayTime 있음) 또는 BattleManager(terrorizeMember)에서 진행.
            return true;
        }
        return false;
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
    }
    public void Destroy()
    {
        // BattleManager is notified first, before the HUD or the object is released.
        BattleManager.Instance.UpdateBTCharListWhenBTCharDestroy(this); //Hud도 파괴하면 에러 주의.
        // NPCs destroy their whole GameObject, while stage characters tear down only the battle
        // parts and hand the transform back to CharacterResourceLoader.
        if (IsNPC)
        {
            _skeletonAnimation = null;
            Destroy(gameObject);
        }
        else
        {
            // Death effects run only if the unit died in battle; otherwise only the battle links
            // are released.
            if (_isDead || _beDied)
            {
                _body.Die();
                
                InnManagerOnStage.Instance.AddBlackMarketEventCount(this);
                var vfx = EffectLoader.SpawnByPath("Prefabs/Effects/VfxUnitDeath");
                vfx.transform.position = transform.position;
                vfx.transform.localScale = Vector3.one * 0.25f;
            }
            _body = null;
            _skeletonAnimation = null;

            CommonMethods.RemoveTriggerEntries(this, _triggerEntries);
            _triggerEntries = null;

            UILoader.Despawn(hud.transform);
            CharacterResourceLoader.Instance.Despawn(transform); //battleCharacterHUD는 content와 함께 destroy됨.
            // Removes only this component, not the GameObject.
            Destroy(this); //battle start에서 set된 battle character unit을 제거
        }
    }
    public void Moribund()
    {
        if (IsNPC)
        {
            // NPCs with these IDs vanish instead of playing a moribund pose.
            if (_battleID.Contains("innAmnesia") || _battleID.Contains("innDebuffFog"))
            {
                Disappear();
                return;
            }
        }
        _skeletonAnimation.timeScale = 1f;
        _skeletonAnimation.state.SetAnimation(0, "moribund", true);
    }

    /// <summary>
    /// Either branch runs as a coroutine on this unit after delayTime.
    /// </summary>
    public void BattleEnd(bool isAlive, float delayTime)
    {
        if (isAlive)
        {
            StartCoroutine(BattleWin(delayTime));
        }
        else
        {
            StartCoroutine(Die(delayTime));
        }
    }

    public IEnumerator BattleWin(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // A polymorphed target is restored and given the win with no further delay, then the NPC
        // reacts by its ID; NPCs with other IDs keep their current animation.
        if (_isNPC)
        {
            if (_relatedBtUnit != null)
            {
                CancelApplyPolymorph(true);
                _relatedBtUnit.StartCoroutine(_relatedBtUnit.BattleWin(0f));
                _relatedBtUnit = null;
            }
            if (_battleID.Contains("innGuard") || _battleID.Contains("innButter"))
            {
                _skeletonAnimation.timeScale = 1f;
                _skeletonAnimation.state.SetAnimation(0, "victory", true);
            }
            else if (_battleID.Contains("innBarrier"))
            {
                _skeletonAnimation.state.SetAnimation(0, "moribund", true);
            }
            else if (_battleID.Contains("innPolymorph"))
            {
                Disappear(); // after polymorph ends, polymorph disappears.
            }
        }
        else
        {
            // The battle result goes to the body before the victory animation and OnBattleWin.
            TransmitBattleInfoToBody();
            _skeletonAnimation.timeScale = 1f;
            _skeletonAnimation.state.SetAnimation(0, "victory", true);
            OnBattleWin?.Invoke();
        }
    }
    public IEnumerator Die(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Set only after the delay, so IsDead stays false while the death is pending.
        _isDead = true;

        if (IsNPC)
        {
            // The impersonated unit is restored and dies too, at once.
            if (_relatedBtUnit != null)
            {
                CancelApplyPolymorph(true);
                _relatedBtUnit.StartCoroutine(_relatedBtUnit.Die(0f));
                _relatedBtUnit = null;
            }
            Disappear();
            yield break;
        }

        // No death animation is set here; what follows is left to OnDied listeners.
        _skeletonAnimation.timeScale = 1f;
        OnDied?.Invoke(this);
    }
    public void Appear()
    {
        // Only NPCs play an appear animation.
        if (IsNPC == false) return;
        _skeletonAnimation.timeScale = 1f;
        _skeletonAnimation.state.SetAnimation(0, "appear", false);
        Debug.Log("appear 애니 재생");
    }
    /// <summary>
    /// NPC removal waits for the animation, and Destroy runs in its Complete callback; stage
    /// characters are removed at once.
    /// </summary>
    private void Disappear() //aoe나 monster turn
    {
        
        if (IsNPC)
        {
            Spine.TrackEntry animation = _skeletonAnimation.state.SetAnimation(0, "disappear", false);
            // Barrier and polymorph NPCs play "die" instead when marked dead.
            if (_battleID.Contains("innBarrier") || _battleID.Contains("innPolymorph"))
            {
                if (_beDied)
                {
                    animation = _skeletonAnimation.state.SetAnimation(0, "die", false);
                }
                else
                {
                    animation = _skeletonAnimation.state.SetAnimation(0, "disappear", false);
                }
            }
            animation.Complete += delegate (Spine.TrackEntry entry)
            {
                gameObject.SetActive(false);
                Destroy();   
            };
        }
        else 
        {
            gameObject.SetActive(false);
            Destroy();
        }
    }

    /// <summary>
    /// Returns a stage character to idle and reports it as a winner through OnBattleWin.
    /// </summary>
    public void BeGetUp()
    {
        if (IsNPC) return;
        _skeletonAnimation.state.SetAnimation(0, "idle", true);
        OnBattleWin?.Invoke();
    } 

    /// <summary>
    /// Marks death without damage; Destroy and Disappear then treat the unit as killed.
    /// </summary>
    public void ToBeDied()
    {
        _beDied = true;
    }

    /// <summary>
    /// Mirrors NPCs on the SEASIDE side, reading Camp so that side-taking counts.
    /// </summary>
    private void FlipNPCWhenTookSide()
    {
        if (!_isNPC) return;
        if (Camp == CampType.SEASIDE)
        {
            _skeletonAnimation.skeleton.ScaleX = -1;
        }
        else
        {
            _skeletonAnimation.skeleton.ScaleX = 1;
        }
    }
    private void TransmitBattleInfoToBody()
    {
        // Skipped for dead units and NPCs.
        if (_isDead || _isNPC) return;
        // Tells the body whether its effective camp is the one BattleManager marks as friendly by
        // direct support.
        _body.BeAffectedBattleInfoAfterBattleEnd(BattleManager.Instance.FriendlyCampByDirectSupport == Camp);
    }

    #region memory about sup support bt unit
    public void AddSupEffect(SupportEffectData seBaseData, string genID, string param)
    {
        // A second effect with the same genID is ignored.
        if (_supFxOnMe.Exists(x => x.GenID == genID)) return;
        var forList = new SupportEffect();
        forList.InitForBTUnit(seBaseData, genID, param);
        _supFxOnMe.Add(forList);
    }
    public void RemoveSupEffect(string supUName, BattleSkillEffect refBSE)
    {
        // Takes the first effect whose GenID contains the parent skill's UName; when none matches,
        // an error is logged and the list is unchanged.
        var targetSE = _supFxOnMe.Find(x => x.GenID.Contains(refBSE.ParentBattleSkill.UName));
        if (targetSE == null)
        {
            Debug.LogError("Error: Not Exist Sup Effect - " + supUName + " on " + _battleID);
            return;
        }
        _supFxOnMe.Remove(targetSE);
    }
    public bool HasSupEffectInActive(string supUName)
    {
        // Counts only effects in the ACTIVED state.
        if (_supFxOnMe.Exists(x => x.UName == supUName && x.State == SupFxState.ACTIVED)) return true;
        return false;
    }
    #endregion

    /// <summary>
    /// EventTrigger에 pointer enter / exit / click 이벤트 추가
    /// </summary>
    private void CreateEventTrigger()
    {
        // Needs an EventTrigger already on this object; the entries are appended to its existing
        // list.
        EventTrigger eventTrigger = GetComponent<EventTrigger>();

        //Pointer Enter Event
        EventTrigger.Entry entry_PointerEnter = new EventTrigger.Entry();
        entry_PointerEnter.eventID = EventTriggerType.PointerEnter;
        entry_PointerEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(entry_PointerEnter);

        //Pointer Exit Event
        EventTrigger.Entry entry_PointerExit = new EventTrigger.Entry();
        entry_PointerExit.eventID = EventTriggerType.PointerExit;
        entry_PointerExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        eventTrigger.triggers.Add(entry_PointerExit);

        //Pointer click Event
        EventTrigger.Entry entry_Pointerclick = new EventTrigger.Entry();
        entry_Pointerclick.eventID = EventTriggerType.PointerClick;
        entry_Pointerclick.callback.AddListener((data) => { OnPointerClickDelegate((PointerEventData)data); });

        eventTrigger.triggers.Add(entry_Pointerclick);

        _triggerEntries = new EventTrigger.Entry[] { entry_PointerEnter, entry_PointerExit, entry_Pointerclick };
    }
    private void OnPointerEnterDelegate(PointerEventData data)
    {
        // Hover is ignored during a battle, a dialogue or camp selection; the HUD shows the body's
        // current HP and combat power.
        if (BattleManager.Instance.isBattleStart || DialogueManager.isActive || BattleWindow.Instance.isSelectCampMode) return;
        ShowStrokeByGradeColor();
        MouseControl.SetCursor(MouseCursorType.Maginifier);
        if (hud != null) hud.ShowBattleStatusInfo(_body.CurHp, _body.CurCombatPower, _body);
    }

    private void OnPointerExitDelegate(PointerEventData data)
    {
        // Exit is blocked only during a battle, not during a dialogue or camp selection.
        if (BattleManager.Instance.isBattleStart) {
            return;
        }
        HideStrokeByGradeColor();
        MouseControl.SetToDefault();
        if (hud != null) hud.HideBattleStatusInfo();
    }
    /// <summary>
    /// OnPointerClick from EventSystem. show character's lv and sp.
    /// </summary>
    /// <param name="data"></param>
    private void OnPointerClickDelegate(PointerEventData data)
    {
        if (BattleManager.Instance.isBattleStart || DialogueManager.isActive || BattleWindow.Instance.isSelectCampMode) return;
        //정보를 담은 툴팁 하나를 생성한다.
        CharacterInfoToolTip.Instance.Show(_body, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.1f, gameObject.transform.position.z));
    }

    #region using outline
    private void ShowStrokeByGradeColor()
    {
        // Grades outside the three cases keep opaque black.
        var forColor = new Color(0, 0, 0, 1);
        switch (_body.Grade)
        {
            case CharacterGrade.NORMAL:
                forColor = UIColor.CharNormalWhite;
                break;
            case CharacterGrade.RARE:
                forColor = UIColor.CharRareLight;
                break;
            case CharacterGrade.UNIQUE:
                forColor = UIColor.CharUniqueLight;
                break;
            default:
                break;
        }
        _characterOutline.Color = forColor;
    }
    private void HideStrokeByGradeColor()
    {
        // A transparent color hides the outline without removing the component.
        _characterOutline.Color = Color.clear;
    }

    #endregion
}
