/*
 * Drives one stage character through each phase: walking a computed tile path, entering the inn or
 * leaving, and tracking the support effects and marked quests attached to it. Init registers one
 * move, inn-entry and go-away task and hooks ExecuteAction to the phase manager, which dispatches
 * per phase; Destroy unhooks it. CalculatePath fills _path, then Move or MoveFromSpawnToStart walk
 * it one tile per MoveTask completion callback, and the arrival tile's type decides facing and
 * follow-up. Support effects advance from RESERVED to PRE_ACTIVE at Move, become ACTIVED on a tile
 * whose move skill matches, and are removed in the Result phase once in RESULT state. _isEndAction
 * reports whether the current phase's action has finished, and the tile map and period come from
 * the free-mode or regular stage manager depending on StageView.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionController
{
    /// <summary>
    /// At most one task per concrete type; GetTask matches the exact type, so a subclass is not
    /// found by asking for its base type.
    /// </summary>
    List<ActionTask> _tasks = new List<ActionTask>();
    /// <summary>
    /// Tiles to walk, in order; the last entry is the arrival tile. CalculatePath clears and
    /// refills this list, while CalculatePathWhenSpawn replaces the list object.
    /// </summary>
    List<Tile> _path = new List<Tile>();
    /// <summary>
    /// Index into _path of the tile the current step is heading to; -1 means no walk is in
    /// progress.
    /// </summary>
    int _pathIndex = -1;

    CharacterInStage _character;

    /// <summary>
    /// Starts true so an idle character counts as finished; set false while a move, inn-entry or
    /// go-away task runs and back to true in their completion callbacks.
    /// </summary>
    bool _isEndAction = true;
    public bool IsEndAction { get { return _isEndAction; } }

    ActionTask _currentTask;
    public ActionTask CurTask { get { return _currentTask; } }

    /// <summary>
    /// Set once per walk and used for every step; Move scales it by path length, so a 3-tile path
    /// moves at 3× standard speed.
    /// </summary>
    float _movSpeed;
    /// <summary>
    /// The Move phase walks the path only when this was set through SetPreMoveNecessity; it is
    /// cleared when the walk ends or the path is empty.
    /// </summary>
    bool _isNeedPreMove;
    public bool IsNeedPreMove { get { return _isNeedPreMove; } }

    List<SupportEffect> _supFXsOnMe = new List<SupportEffect>();
    public List<SupportEffect> SupFXsOnUnit { get { return _supFXsOnMe; } }
    List<Quest> _markedQuestsOnMe = new List<Quest>();
    public List<Quest> MarkedQuestsOnUnit { get { return _markedQuestsOnMe; } }
    public delegate void SupFxChange();
    /// <summary>
    /// Both events share the parameterless delegate; OnPathChange fires after CalculatePath,
    /// OnSupEffectChange after effects are added, removed or activated.
    /// </summary>
    public event SupFxChange OnPathChange;
    public event SupFxChange OnSupEffectChange;

    bool _isUsingPortal;
    public bool IsUsingPortal { get { return _isUsingPortal; } }

    /// <summary>
    /// Resolved on every read, so callers query the map of whichever mode the stage is currently
    /// in.
    /// </summary>
    TileMap RefTileMap
    {
        get
        {
            if(StageView.Instance.IsFreeMode )
                return FM_StageManager.Instance.fmTileMap;
            else
                return StageManager.Instance.tileMap;
        }
    }

    PeriodOfDay CurPeriod
    {
        get
        {
            if(StageView.Instance.IsFreeMode )
                return FM_StageManager.Instance.CurPeriod;
            else
                return StageManager.Instance.CurPeriodOfDay;
        }
    }

    #region Task
    // Task
    void RegisterActionTask<T>(CharacterInStage character) where T : ActionTask, new()
    {
        // A second registration of the same exact type is logged and ignored, keeping one task
        // instance per type.
        foreach( var task in _tasks )
        {
            if( task.GetType() == typeof(T))
            {
                Debug.LogFormat( "{0} is already registered task", typeof(T) );
                return;
            }
        }

        // The new() constraint is what allows this construction; the task's target is the
        // character it will move.
        var newTask = new T();
        newTask.target = character;

        _tasks.Add( newTask );
    }

    /// <summary>
    /// Returns null (the default of a reference type) when no task of exactly T was registered,
    /// e.g. before Init.
    /// </summary>
    T GetTask<T>() where T : ActionTask
    {
        foreach( var task in _tasks )
        {
            if (task.GetType() == typeof(T))
            {
                return (T)task;
            }
        }
        return default(T);
    }
    #endregion

    #region Action
    /// <summary>
    /// On a null character it logs and returns before registering tasks or subscribing, so the
    /// controller never receives phase events.
    /// </summary>
    public void Init(CharacterInStage character)
    {
        if(character== null)
        {
            Debug.LogError("Action Controller Failed initialize - Character is null");
            return;
        }

        _character = character;
        RegisterActionTask<MoveTask>(_character);
        RegisterActionTask<EnterInnTask>(_character);
        RegisterActionTask<GoAwayTask>(_character);

        PhaseManager.Instance.OnExecuteAction += ExecuteAction;
    }

    /// <summary>
    /// Pairs with Init; without unsubscribing, the phase manager would keep calling ExecuteAction
    /// on a controller whose character is null.
    /// </summary>
    public void Destroy()
    {
        _character = null;
        PhaseManager.Instance.OnExecuteAction -= ExecuteAction;
    }

    /// <summary>
    /// PreNotice walks off a spawn tile, Move walks the planned path if requested, EnterInn acts on
    /// the tile reached, WrapupData and Result advance and prune support effects; Battle and
    /// StayingInn do nothing here.
    /// </summary>
    void ExecuteAction( PhaseType type )
    {
        switch( type )
        {
            case PhaseType.PreNotice:
                MoveFromSpawnToStart();
                break;
            case PhaseType.Move:
                _isEndAction = false;
                if(_isNeedPreMove)
                    Move(CurPeriod);
                break;
            case PhaseType.EnterInn:
                DoActionAtEnterInn();
                break;
            case PhaseType.Battle:
                break;
            case PhaseType.WrapupData:
                WrapUpSupFXs();
                break;
            case PhaseType.StayingInn:
                break;
            case PhaseType.Result:
                DisposeOfExpiredSupFXs();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The current task is paused during the stage start effect and throughout the Battle phase;
    /// with no current task nothing runs.
    /// </summary>
    public void Update(float dt)
    {
        if (StageView.Instance.IsOnStartEffect )
            return;

        if( PhaseManager.Instance.CurrentType == PhaseType.Battle )
            return;

        _currentTask?.Update(dt);
    }

    /// <summary>
    /// Reserved effects are promoted first so they can activate on any tile touched during this
    /// walk.
    /// </summary>
    public void Move( PeriodOfDay thisPeriod )
    {
        ChangeSupFxFromReservedToPre();

        // With nothing to walk the action ends at once, but a pre-active effect matching the
        // current tile's move skill still activates.
        if(_path.Count <= 0 )
        {
            _isEndAction = true;
            _isNeedPreMove = false;

            // 스폰지역을 벗어나지 않은 예외상황일 경우 확인
            var CurOnTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);
            ChangeSupFxFromPreToActive( CurOnTile );

            return;
        }

        // The path is non-empty here, so the index becomes 0 and the speed is standard times tile
        // count; e.g. 4 tiles give 4× standard speed.
        _pathIndex = _path.Count > 0 ? 0 : -1;
        _movSpeed = _path.Count == 0 ? DIConstants.StandardMovSpeed : DIConstants.StandardMovSpeed * _path.Count;

        ExecuteMoveOnPath(thisPeriod);
    }

    /// <summary>
    /// Only characters standing on a Spawn tile move at PreNotice, using whatever _path already
    /// holds at twice standard speed; an empty path makes ExecuteMoveOnPath return at once.
    /// </summary>
    void MoveFromSpawnToStart()
    {
        if( RefTileMap.GetTile(_character.Camp, _character.TilePosition).type == TileType.Spawn )
        {
            _isEndAction = false;

            _pathIndex = _path.Count > 0 ? 0 : -1;
            _movSpeed = DIConstants.StandardMovSpeed * 2f;
            ExecuteMoveOnPath(CurPeriod);
        }
    }

    /// <summary>
    /// Moves one tile per call: MoveTask heads to _path[_pathIndex], and its completion callback
    /// advances the index and calls this method again, so the walk is a chain of callbacks rather
    /// than a loop.
    /// </summary>
    void ExecuteMoveOnPath(PeriodOfDay thisPeriod)
    {
        if (_path.Count <= 0 || _pathIndex < 0)
            return;

        _currentTask = GetTask<MoveTask>();

        var CurOnTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);
        // The character leaves its current tile's record here and is recorded again only on the
        // final tile, never on intermediate ones.
        CurOnTile.DeleteCharacterWhenStartMoving(_character);

        ChangeSupFxFromPreToActive(CurOnTile);

        SoundManager.Instance.PlayMovingSound();

        // A unit carrying a cancel-spawn effect shows a talk balloon naming that effect at the
        // start of every step.
        if (_supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
        {
            var uName = _supFXsOnMe.Find(x => x.SupType == SupportType.U_CANCEL_SPAWN)?.UName ?? "";
            _character.AnimationController.ShowTalkBallonAboutAllSupFXs(uName);
        }

        _currentTask.Start(_path[_pathIndex], _movSpeed, () =>
        {
            // The position has been updated by the finished step, so this is the tile just
            // entered; matching effects activate and the tile's move skill runs its enter effects.
            var tile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);
            ChangeSupFxFromPreToActive(tile);

            if (tile.MoveSkillOnTile != null)
                tile.MoveSkillOnTile.ExecuteSkillEffectsWhenEnterTile(tile, _character);

            _pathIndex++;
            // Last tile reached: clear the task and path, record the character on the tile, and
            // reset the animation speed that EnterInn may have raised to 3.5.
            if (_pathIndex >= _path.Count)
            {
                _currentTask = null;
                _path.Clear();
                tile.RecordCharacterWhenStopMoving(_character);

                _character.AnimationController.SkeletonAnimation.timeScale = 1.0f;

                // Enter tiles face centre and idle, GoPast faces front and may trigger a go-away
                // quest check, Spawn with cancel-spawn faces back, any other tile faces front
                // unless a wheel or warp effect overrides.
                if (tile.type == TileType.Enter)
                {
                    _character.AnimationController.LookToCenter();
                    _character.AnimationController.ChangeState(AnimationStateType.Idle, false);

                    if (_character.ReadyToBattle)
                    {
                        _character.Hud.HideHUDIndicator();
                        _character.Hud.ShowExpression(CharExpressionType.FREAK_OUT);
                    }
                }
                else if(tile.type == TileType.GoPast)
                {
                    _character.AnimationController.LookToFrontWhenIdle();
                    // The null-conditional with ?? false treats a null quest list as no match.
                    if( _markedQuestsOnMe?.Exists(x => x.ConditionType == QConditionType.VISIT_OR_NOT) ?? false)
                            QuestManager.Instance.Check_GoAway(_character, "GoAway");
                }
                else if(tile.type == TileType.Spawn && _supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
                {
                    _character.AnimationController.LookToBackWhenIdle();
                }
                else
                {
                    _character.AnimationController.LookToFrontWhenIdle();
                    // Effects are matched by GenID substring; the wheel check comes first, so it
                    // wins when both wheel and warp effects are present.
                    if (_supFXsOnMe.Exists(x => x.GenID.Contains("mSkill_Inn_Wheel")))
                    {
                        _character.AnimationController.LookToCenter();
                        _character.AnimationController.ChangeState(AnimationStateType.Idle, false);
                    }
                    else if (_supFXsOnMe.Exists(x => x.GenID.Contains("mSkill_Dept_Warp")))
                    {
                        _character.AnimationController.LookToCenter();
                        _character.AnimationController.ChangeState(AnimationStateType.Walk, false);

                        EnterInnByPortal(thisPeriod);
                        return;
                    }
                }

                _isNeedPreMove = false;
                _isEndAction = true;
                return;
            }

            // 계속 이동하기.
            ExecuteMoveOnPath(thisPeriod);
        });
    }

    void ChangeSupFxFromReservedToPre()
    {
        foreach (var supFX in _supFXsOnMe)
        {
            if (supFX.State == SupFxState.RESERVED)
                supFX.ReflectSupEffectState(SupFxState.PRE_ACTIVE);
        }
    }

    /// <summary>
    /// Activates every pre-active effect whose referenced skill name equals the tile's move skill
    /// name, firing OnSupEffectChange once per activation; a tile without a move skill activates
    /// nothing, and the result reports whether any effect activated.
    /// </summary>
    bool ChangeSupFxFromPreToActive(Tile CurOnTile)
    {
        bool isExecuted = false;
        if (CurOnTile.MoveSkillOnTile != null)
        {
            for (int iCnt = 0; iCnt < _supFXsOnMe.Count; iCnt++)
            {
                if (_supFXsOnMe[iCnt].State == SupFxState.PRE_ACTIVE
                    && _supFXsOnMe[iCnt].RefSkillUName == CurOnTile.MoveSkillOnTile.UName)
                {
                    _supFXsOnMe[iCnt].ReflectSupEffectState(SupFxState.ACTIVED);
                    OnSupEffectChange?.Invoke();

                    _character.ShowSupportEffect(_supFXsOnMe[iCnt].RefSkillUName);

                    isExecuted = true;
                }
            }
        }

        return isExecuted;
    }

    void WrapUpSupFXs()
    {
        foreach (var supFX in _supFXsOnMe)
            supFX.WrapupData();
    }

    /// <summary>
    /// Effects in RESULT state are shown to the character once more, then removed together; the
    /// event fires only when at least one was found.
    /// </summary>
    void DisposeOfExpiredSupFXs()
    {
        var sups = _supFXsOnMe.FindAll(x => x.State == SupFxState.RESULT);
        if (sups?.Count > 0)
        {
            foreach (var supItem in sups)
                _character.ShowingBeforeRemovingSupEffect(supItem);

            _supFXsOnMe.RemoveAll(sups.Contains);
            OnSupEffectChange?.Invoke();
        }
    }
    #endregion

    #region Action At Spot
    /// <summary>
    /// The phase is finished by default; staying characters and tiles other than Spawn, GoAway and
    /// Enter stay finished, while the three handled types start a task and mark it unfinished until
    /// the task's callback.
    /// </summary>
    void DoActionAtEnterInn()
    {
        _isEndAction = true;

        if (_character.State == CharStateInStage.Staying)
            return;

        var CurOnTile = RefTileMap.GetTile(_character.Camp, _character.TilePosition);

        // A null tile makes the switch value null, which falls to default and returns.
        switch (CurOnTile?.type)
        {
            // Both branches call GoAway; the cancel-spawn effect only changes the log message.
            case TileType.Spawn:
                if(_supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
                {
                    Debug.Log("Retrun To Home From SpawnTile");
                    GoAway();
                }
                else
                {
                    Debug.Log("Not Valid For Returning...");
                    GoAway();
                }
                break;
            case TileType.GoAway:
                GoAway();
                break;
            case TileType.Enter:
                EnterInn(CurPeriod);
                break;
            default:
                return;
        }

        _isEndAction = false;
    }

    /// <summary>
    /// During battle both the task speed and the skeleton time scale are raised to 3.5; the time
    /// scale returns to 1 when a later walk ends.
    /// </summary>
    void EnterInn(PeriodOfDay thisPeriod)
    {
        _currentTask = GetTask<EnterInnTask>();

        bool isBattleTime = CharacterManager.Instance.BeInBattle;
        float speed = 1.0f; 
        if( isBattleTime)
        {
            speed = 3.5f;
            _character.AnimationController.SkeletonAnimation.timeScale = speed;
        }

        _character.Hud.HideHUDIndicator();
        _currentTask.Start( null, speed, () =>
        {
            _character.Hud.DeActivate();
            _currentTask = null;

            // The character enters the inn for the period captured when EnterInn was called, or is
            // turned away by capacity if flagged rejected.
            if (!_character.IsRejected)
                _character.EnterInn( thisPeriod );
            else
                _character.RejectInnByCapacity();

            _isEndAction = true;
            _pathIndex = -1;
        });
    }

    /// <summary>
    /// Outside free mode, snaps the character onto the inn's position and sets the skeleton's alpha
    /// to 0.
    /// </summary>
    public void ReCheckInn()
    {
        if (StageView.Instance.IsFreeMode)
            return;

        _character.transform.position = InnManagerOnStage.Instance.transform.position;

        _character.AnimationController.SkeletonAnimation.skeleton.A = 0f;
    }

    /// <summary>
    /// Like EnterInn but always at speed 1 with the HUD left as it is, and it also clears the
    /// pre-move flag.
    /// </summary>
    void EnterInnByPortal(PeriodOfDay thisPeriod)
    {
        _currentTask = GetTask<EnterInnTask>();

        float speed = 1.0f;
        _currentTask.Start(null, speed, () =>
        {
            _currentTask = null;
            _isEndAction = true;
            _isNeedPreMove = false;

            if (!_character.IsRejected)
                _character.EnterInn( thisPeriod );
            else
                _character.RejectInnByCapacity();

            _pathIndex = -1;
        });
    }

    /// <summary>
    /// GoAwayTask heads to ArrivalTile, which is the character's own tile when the path is empty.
    /// </summary>
    void GoAway()
    {
        _isEndAction = false;
        _currentTask = GetTask<GoAwayTask>();

        float speed = 1.0f;
        _currentTask.Start(ArrivalTile, speed, () =>
        {
            _currentTask = null;
            _isEndAction = true;

            _character.GoAway();
        });
    }
    #endregion

    #region Path
    /// <summary>
    /// Null when there is no path or the path ends where the character already stands, so the
    /// indicator only shows a real destination.
    /// </summary>
    public Tile ArrivalTileForIndicator
    {
        get
        {
            if (_path.Count > 0)
            {
                var arriveTile = _path.Last();
                return (arriveTile.tilePos.Equals(_character.TilePosition))? null : arriveTile;
            }
            return null;
        }
    }

    /// <summary>
    /// Falls back to the tile under the character when the path is empty.
    /// </summary>
    public Tile ArrivalTile
    {
        get
        {
            return (_path.Count > 0)? _path.Last() : RefTileMap.GetTile(_character.Camp, _character.TilePosition);
        }
    }

    public void SetPreMoveNecessity(bool isTrue)
    {
        _isNeedPreMove = isTrue;
    }

    /// <summary>
    /// A cancel-spawn effect selects FindPathFromSpawnToReturn instead of FindPath. The arrival
    /// tile then sets the flags: Enter means ready to enter, GoPast or Spawn with cancel-spawn
    /// means go past, anything else clears both; OnPathChange fires afterwards.
    /// </summary>
    public void CalculatePath()
    {
        _path.Clear();

        if (_supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
            _path.AddRange(RefTileMap.FindPathFromSpawnToReturn(_character));
        else
            _path.AddRange(RefTileMap.FindPath(_character));

        // ArrivalTile is read after the path is filled; with an empty path it is the current tile.
        ArrivalTile.RecordCharacterToFindPath(_character, 0);

        if (ArrivalTile.type == TileType.Enter)
        {
            _character.BeReadyToEnter(true);
            _character.BeGoPast(false);
        }
        else if (ArrivalTile.type == TileType.GoPast)
        {
            _character.BeReadyToEnter(false);
            _character.BeGoPast(true);
        }
        else
        {
            if(ArrivalTile.type == TileType.Spawn)
            {
                if (_supFXsOnMe.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN))
                {
                    _character.BeReadyToEnter(false);
                    _character.BeGoPast(true);
                }
                else
                {
                    _character.BeReadyToEnter(false);
                    _character.BeGoPast(false);
                }
            }
            else
            {
                _character.BeReadyToEnter(false);
                _character.BeGoPast(false);
            }
        }

        OnPathChange?.Invoke();
    }

    /// <summary>
    /// Assigns the returned list object itself, so later Clear or AddRange calls act on that
    /// object.
    /// </summary>
    public void CalculatePathWhenSpawn()
    {
        _path = RefTileMap.FindPathForSpawn(_character);
    }
    #endregion

    #region Supporter Effect
    /// <summary>
    /// Duplicates are rejected only when both GenID and effect name match; the same GenID under a
    /// different name is added.
    /// </summary>
    public void AttachSupEffect(SupportEffectData seBaseData, string genID, int duration, string param, string strSupComments)
    {
        if (_supFXsOnMe.Exists(x => x.GenID == genID && x.UName == seBaseData.uName))
            return;

        SupportEffect supEffect = new SupportEffect();
        supEffect.InitForUnit(seBaseData, genID, duration, param, strSupComments);
        _supFXsOnMe.Add(supEffect);

        OnSupEffectChange?.Invoke();
    }

    /// <summary>
    /// Has no duplicate check, and a name missing from the table data adds nothing and fires no
    /// event.
    /// </summary>
    public void AttachSupEffect(SaveInfo_SupEffect supFxInfoOnMe)
    {
        var supFxData = TableDataManager.Instance.FindSupportEffectData(supFxInfoOnMe.uName);
        if (supFxData != null)
        {
            SupportEffect supEffect = new SupportEffect();
            supEffect.InitForUnit(supFxData, supFxInfoOnMe);
            _supFXsOnMe.Add(supEffect);

            OnSupEffectChange?.Invoke();
        }
    }

    /// <summary>
    /// Removes only the first effect with that GenID; an unknown GenID changes nothing and fires no
    /// event.
    /// </summary>
    public void RemoveSupEffect(string genID)
    {
        SupportEffect changedSupFx = _supFXsOnMe.Find(x => x.GenID == genID);
        if (changedSupFx == null)
            return;

        _supFXsOnMe.Remove(changedSupFx);
        OnSupEffectChange?.Invoke();
    }

    /// <summary>
    /// The event fires whenever the list is non-empty, even if none of its effects were attached.
    /// </summary>
    public void RemoveSupEffects(List<SupportEffect> targetSupEffects)
    {
        if (targetSupEffects.Count == 0)
            return;

        foreach (var supEffect in targetSupEffects)
        {
            if (_supFXsOnMe.Exists(x => x == supEffect))
                _supFXsOnMe.Remove(supEffect);
        }

        OnSupEffectChange?.Invoke();
    }
    #endregion

    #region Quest
    /// <summary>
    /// Quests are matched by reference; adding also registers this character with the quest's check
    /// action, and removing unregisters it.
    /// </summary>
    public void AddMarkedQuest( Quest quest )
    {
        if(!_markedQuestsOnMe.Exists(x => x == quest))
        {
            _markedQuestsOnMe.Add(quest);
            quest.AddCheckActionOnUnit(_character);

            Debug.Log(string.Format("[InitForContinue] {0} / {1} {2} (AddMarkQuest - POST A 2)",
                _character.UName, quest.UName, _markedQuestsOnMe.Count));
        }
    }

    public void RemoveMakredQuest( Quest quest )
    {
        if (_markedQuestsOnMe.Exists(x => x == quest))
        {
            _markedQuestsOnMe.Remove(quest);
            quest.RemoveCheckActionOnUnit(_character);
        }
    }

    /// <summary>
    /// Joins names with SeparatorChar between entries, e.g. A, B, C give "A", separator, "B",
    /// separator, "C"; an empty list gives "".
    /// </summary>
    public string MarkedQuestsUNames
    {
        get
        {
            string uNames = "";
            for (int i = 0; i < _markedQuestsOnMe.Count; i++)
            {
                if (i > 0)
                    uNames += DIConstants.SeparatorChar;
                uNames += _markedQuestsOnMe[i].UName;
            }

            return uNames;
        }
    }
    #endregion

    /// <summary>
    /// Param picks happening codes: an or-separated list registers one at random, a SeparatorChar
    /// list registers each, a lone number registers it, and an empty value or "CODE" only logs.
    /// </summary>
    public void OccurSpecHappeningOnEnter()
    {
        if (!_supFXsOnMe.Exists(x => x.SupType == SupportType.U_ENTER_HPN))
            return;

        foreach (var item in _supFXsOnMe)
        {
            if (item.SupType == SupportType.U_ENTER_HPN)
            {
                if (string.IsNullOrEmpty(item.Param))
                {
                    Debug.Log("Not Valid Data To Find EnterHpn");
                }
                else if (item.Param == "CODE")
                {
                    Debug.Log("Need Method To Find EnterHpn");
                }
                else if (item.Param.Contains(DIConstants.SeperatorForOr))
                {
                    // 일정률 효과는 보류, 현재는 확률 없이 하나를 임의로 집계
                    var strs = item.Param.Split(DIConstants.SeperatorForOr);

                    // The integer Range excludes its maximum, so 3 options give an index of 0, 1
                    // or 2; a failed parse leaves the code at 0, and 0 is still registered.
                    int randomIndex = UnityEngine.Random.Range(0, strs.Length);
                    int.TryParse(strs[randomIndex], out int happeningCode);

                    HappeningCaseManager.Instance.RegisterEnterHpnToDrawnTable(happeningCode);
                }
                else if (item.Param.Contains(DIConstants.SeparatorChar))
                {
                    // 파라미터에 들어온 서로 다른 코드들의 효과를 각각 적용.
                    var strs = item.Param.Split(DIConstants.SeparatorChar);
                    foreach( var str in strs )
                    {
                        // An entry that fails to parse registers code 0.
                        int.TryParse(str, out int happeningCode);
                        HappeningCaseManager.Instance.RegisterEnterHpnToDrawnTable(happeningCode);
                    }
                }
                else
                {
                    // Here a failed parse logs and skips this effect instead of registering 0.
                    if (!int.TryParse(item.Param, out int happeningCode))
                    {
                        Debug.Log("Not Valid Data To Find EnterHpn");
                        continue;
                    }
                    HappeningCaseManager.Instance.RegisterEnterHpnToDrawnTable(happeningCode);
                }
            }
        }
    }
}
