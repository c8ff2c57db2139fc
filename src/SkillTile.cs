/*
 * Holds the state of one skill slot on the board: the move skill recorded on it and the support
 * effects attached to it, plus the camp, index and row that place it. Skills are reserved through
 * the skill manager, recorded, confirmed when paid for, and reset. Each of these steps redraws the
 * sibling info tile's UI. Support effects move through the states RESERVED, ACTIVED and RESULT as
 * the turn flow calls the confirm, wrap-up and clear methods. The tile also answers move-cost,
 * special-path and selection questions for pathfinding and skill placement. Awake must run before
 * the other methods, since it creates the effect list and fetches the info tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillTile : MonoBehaviour
{
    /// <summary>
    /// Position of this slot within its camp. TileID pads it to two digits, and the quick-load path
    /// matches saved entries against it.
    /// </summary>
    [SerializeField] private int _index;
    /// <summary>
    /// Board row next to this slot. Selection rules compare it with fixed thresholds; for example,
    /// row 8 rejects a skill that needs row 9 or more.
    /// </summary>
    [SerializeField] private int _closeTileRow;
    [SerializeField] private CampType _camp;
    [SerializeField] private UsableTileType _skillTileType;

    /// <summary>
    /// Move skill currently recorded on this slot. Null means the slot is empty, which is what
    /// IsSelectable and the empty-slot searches test for.
    /// </summary>
    private MoveSkill _refSkillOnTile;
    /// <summary>
    /// Effects attached to the tile. Each carries a state and the UName of the skill that produced
    /// it, and most methods below filter on one or both of these.
    /// </summary>
    private List<SupportEffect> _supFXsOnTile;

    /// <summary>
    /// MoveCost starts from this base and adds each move-cost effect's value on top.
    /// </summary>
    private int _moveCost = 1; // SkillTile의 기본 이동 타일 비용은 1, 별다른 효과가 없으면 캐릭터도 1의 이동 비용을 지불한다.


    // ReferenceScript
    private SkillInfoTile _refInfoTile;


    // == Properties ==
    public int Index => _index;
    public int CloseTileRow => _closeTileRow;
    public CampType Camp => _camp;
    public UsableTileType SkillTileType => _skillTileType;
    public MoveSkill RefSkillOnTile => _refSkillOnTile;
    public List<SupportEffect> SupFXsOnTile => _supFXsOnTile;
    public SkillInfoTile RefInfoTile => _refInfoTile;


    // UnityEngine Event Functions
    private void Awake()
    {
        // Fetched from the same GameObject. Every UI refresh below goes through it, so the
        // component must be present.
        _refInfoTile = transform.GetComponent<SkillInfoTile>();
        // Created here rather than at declaration, so the list is null until Awake runs; MoveCost
        // guards against that case.
        _supFXsOnTile = new List<SupportEffect>();
    }


    // == SkillTile Methods ==
    public void InitForClear()
    {
        // Empties the slot in this order: skill reference, info tile reset and redraw, then the
        // effect list.
        _refSkillOnTile = null;

        _refInfoTile.Init();
        _refInfoTile.UpdateUIOnSkillTile();

        _supFXsOnTile.Clear();
    }

    /// <summary>
    /// initData is not read, so this call has the same effect as InitForClear.
    /// </summary>
    public SkillTile Init(WeekInitData initData)
    {
        InitForClear();
        
        return this;    // 테스트 용으로 만든 Init(WeekInitData initData)에 호환성을 유지하기 위해 자기자신을 반환함
    }

    /// <summary>
    /// Restores from a save entry without clearing first, so effects are appended to whatever the
    /// list already holds. The skill is matched by UName among the manager's move skills and left
    /// unchanged if none matches. Saved effects whose UName has no table data are dropped.
    /// </summary>
    public void Init(SaveInfo_SkillTile saveInfo)
    {
        // 저장 정보에 의한 refSkill 및 supFXsOnTile의 초기화
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == saveInfo.mSkillUName))
        {
            _refSkillOnTile = SkillManager.Instance.MoveSkills.Find(x => x.UName == saveInfo.mSkillUName);
        }

        for (int i = 0; i < saveInfo.supFXsOnTile.Count; i++)
        {
            SupportEffectData refSupFX_Original = TableDataManager.Instance.FindSupportEffectData(saveInfo.supFXsOnTile[i].uName);
            if (refSupFX_Original != null)
            {
                SupportEffect supFX_forTile = new SupportEffect();
                supFX_forTile.InitForTile(refSupFX_Original, saveInfo.supFXsOnTile[i]);

                _supFXsOnTile.Add(supFX_forTile);
            }
        }
    }
    

    /// <summary>
    /// Hands this tile to the skill manager, which handles the reservation; nothing on the tile
    /// changes here directly.
    /// </summary>
    public void TryToReserveInnMoveSkillOnRow()
    {
        SkillManager.Instance.ReserveInnMoveSkill(this);
    }

    /// <summary>
    /// Cancels through the manager, then redraws the skill card list so the cards reflect the
    /// cancelled reservation.
    /// </summary>
    public void TryToCancelReservedInnMoveSkillOnRow()
    {
        SkillManager.Instance.CancelReservedMoveInnSkill(this);
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
    }

    /// <summary>
    /// Only stores the reference; effect states and the info UI are left as they are.
    /// </summary>
    public void RecordReservingSkill(MoveSkill refSkill)
    {
        _refSkillOnTile = refSkill;
    }

    /// <summary>
    /// Unlike ResetRefSkill this also drops every attached effect, and unlike InitForClear it does
    /// not call the info tile's Init.
    /// </summary>
    public void RefreshToNormal()
    {
        _refSkillOnTile = null;
        _supFXsOnTile.Clear();
        _refInfoTile.UpdateUIOnSkillTile();
    }

    /// <summary>
    /// Keeps the effect list intact and clears only the skill reference before redrawing.
    /// </summary>
    public void ResetRefSkill()
    {
        _refSkillOnTile = null;
        _refInfoTile.UpdateUIOnSkillTile();
    }

    // SkillTile에 비용 지불 요청으로 스킬이 실제 사용되었을 때 호출
    public void FirmUpUsing(MoveSkill refSkill)
    {
        // The call does nothing unless the skill being paid for is the one recorded here, so
        // paying for another skill cannot activate this tile's effects.
        if (refSkill == null || _refSkillOnTile != refSkill)
        {
            return;
        }

        // skillTile에 예약되어있는 refSkill 관련 supFX들 active
        List<SupportEffect> reservedFXs = _supFXsOnTile.FindAll(x => x.State == SupFxState.RESERVED && x.RefSkillUName == refSkill.UName);
        // Only effects that are RESERVED and tagged with this skill's UName are promoted to
        // ACTIVED. With no match, the UI is still redrawn.
        if (reservedFXs != null && reservedFXs.Count > 0)
        {
            foreach (SupportEffect supFX in reservedFXs)
            {
                supFX.ReflectSupEffectState(SupFxState.ACTIVED);
            }
        }

        _refInfoTile.UpdateUIOnSkillTile();
    }

    /// <summary>
    /// Records a weather skill and activates its reserved effects in one step, with no separate
    /// FirmUpUsing call. A null or non-weather skill is logged and leaves the tile unchanged.
    /// </summary>
    public void RecordWeatherSkill(MoveSkill refSkill)
    {
        if (refSkill == null || refSkill.GeneratorType != SkillGeneratorType.Weather)
        {
            Debug.Log("Error - Can't Record WeatherSkill");
            return;
        }

        // Any skill already recorded is overwritten without a check.
        _refSkillOnTile = refSkill;

        // RESERVED 상태의 supFX들은 오로지 weather skill 밖에 없음으로 자동 ACTIVE
        List<SupportEffect> reservedFXs = _supFXsOnTile.FindAll(x => x.State == SupFxState.RESERVED && x.RefSkillUName == refSkill.UName);
        if (reservedFXs != null && reservedFXs.Count > 0)
        {
            foreach (SupportEffect supFX in reservedFXs)
            {
                supFX.ReflectSupEffectState(SupFxState.ACTIVED);
            }
        }
        
        _refInfoTile.UpdateUIOnSkillTile();
    }

    /// <summary>
    /// Expiry clears only the skill reference. Attached effects stay until ClearExpiredSupEffects
    /// removes those in RESULT state.
    /// </summary>
    public void ResetForExpiration()
    {
        ResetRefSkill();
    }

    /// <summary>
    /// Removes every effect whose producing skill UName equals the recorded skill's, then empties
    /// the slot. Effects from other skills stay. It reads the recorded skill's UName, so a skill
    /// must be recorded.
    /// </summary>
    public void RemoveEnforcedWeaterSkillEffect()
    {
        if ((_supFXsOnTile.FindAll(x => x.RefSkillUName == _refSkillOnTile.UName)?.Count ?? 0) != 0)
        {
            _supFXsOnTile.RemoveAll(x => x.RefSkillUName == _refSkillOnTile.UName);
        }

        _refSkillOnTile = null;
        _refInfoTile.UpdateUIOnSkillTile();
    }

    /// <summary>
    /// Creates a tile-scoped effect and appends it without checking for duplicates. The new effect
    /// is returned so the caller can keep a handle to it.
    /// </summary>
    public SupportEffect AttachSupportEffectToSkillTile(SupportEffectData baseData, string genID, int duration, string param)
    {
        SupportEffect supFX_forTile = new SupportEffect();
        supFX_forTile.InitForTile(baseData, genID, duration, param);

        _supFXsOnTile.Add(supFX_forTile);

        return supFX_forTile;
    }

    /// <summary>
    /// Removes only the first effect with this genID; an unknown genID changes nothing.
    /// </summary>
    public void DetachSupportEffectAtSkillTile(string genID)
    {
        SupportEffect _refSupFX = _supFXsOnTile.Find(x => x.GenID == genID);
        if (_refSupFX != null)
        {
            _supFXsOnTile.Remove(_refSupFX);
        }
    }

    // ========== SupportEffect ==========
    public void WrapUpDataForSupEffects()
    {
        // Only ACTIVED effects are wrapped up; reserved and finished ones are skipped.
        List<SupportEffect> supFXs_Actived = _supFXsOnTile.FindAll(x => x.State == SupFxState.ACTIVED);
        if (supFXs_Actived != null && supFXs_Actived.Count > 0)
        {
            foreach (SupportEffect actived in supFXs_Actived)
            {
                actived.WrapupData();
            }
        }
    }

    /// <summary>
    /// Drops RESULT-state effects; for example, [ACTIVED, RESULT, RESULT] ends as [ACTIVED].
    /// </summary>
    public void ClearExpiredSupEffects()
    {
        List<SupportEffect> supFXs_Result = _supFXsOnTile.FindAll(x => x.State == SupFxState.RESULT);
        if (supFXs_Result != null)
        {
            _supFXsOnTile.RemoveAll(supFXs_Result.Contains);
        }
    }

    // ========== Special Path ==========
    public void ExcuteWhenUnitEnterRow(CharacterInStage character, Tile curTile)
    {
        // Scans the effects attached to the entering unit, not this tile's own list.
        List<SupportEffect> supFXs_onUnit = character.ActionController.SupFXsOnUnit;
        for (int i = 0; i < supFXs_onUnit.Count; i++)
        {
            // curTile must have a linked skill slot, because that slot's TileID is the substring
            // searched for. Effects in any state other than PRE_ACTIVE are left untouched.
            if (supFXs_onUnit[i].State == SupFxState.PRE_ACTIVE
                && supFXs_onUnit[i].GenID.Contains(curTile.RelatedSkillTile.TileID))
                // GenID에 타일 ID가 들어가 있음으로 유닛에 부착된 supFX중에 현재 타일이 발생시킨 supFX는 꼭 액티브 시켜준다는 의미.
            {
                supFXs_onUnit[i].ReflectSupEffectState(SupFxState.ACTIVED);
                // The unit displays the effect using the producing skill's UName.
                character.ShowSupportEffect(supFXs_onUnit[i].RefSkillUName);
            }
        }
    }


    // Gizmos
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, .1f);
    }

    /// <summary>
    /// Joins the camp name, the separator constant and the zero-padded index; for example, MOUNTAIN
    /// with index 3 ends in 03.
    /// </summary>
    public string TileID => $"{_camp}{DIConstants.SeparatorForTileID}{_index:D2}";    // GenID가 될 녀석

    /// <summary>
    /// Adds the parsed value of each R_MOVECOST effect to the base. If the recorded skill is a
    /// weather skill, every such effect applies regardless of HasImmune; otherwise immune units
    /// skip them. Example: base 1 with effects of +2 and -1 gives 2, or 1 for an immune unit when
    /// no weather skill is recorded.
    /// </summary>
    public int MoveCost(bool HasImmune)
    {
        int cost = _moveCost;

        // Covers calls made before Awake has created the list.
        if (_supFXsOnTile == null)
        {
            return cost;
        }

        foreach (SupportEffect fx in _supFXsOnTile)
        {
            // refSkill이 weather류이면 immmune, 기절 관련 캐릭터 상태 영향 없이 추가 적용
            if (fx.SupType == SupportType.R_MOVECOST)
            {
                (bool isPercent, int moveVal) parsedParam = CommonMethods.ConvertSupParamToInt(fx.Param);
                if (_refSkillOnTile != null && _refSkillOnTile.GeneratorType == SkillGeneratorType.Weather)
                {
                    cost += parsedParam.moveVal;
                }
                else if (!HasImmune)
                {
                    cost += parsedParam.moveVal;
                }
            }
        }

        return cost;
    }

    // ========== Special Path ==========
    public bool HasPull_Able(CharacterInStage character)
    {
        // Immune units are never pulled, whatever effects the tile holds.
        if (character.HasImmune)
        {
            return false;
        }

        // Only the first R_PULL effect on the tile is considered.
        SupportEffect pullFX = _supFXsOnTile.Find(x => x.SupType == SupportType.R_PULL);
        if (pullFX == null || _refSkillOnTile == null)
        {
            return false;
        }

        // This reads _refSkillOnTile.MoveSkillEffects, so a pull effect on the tile with no skill
        // recorded returns false above.
        MoveSkillEffect mcaFX = Array.Find(_refSkillOnTile.MoveSkillEffects, x => x.SupFxName == pullFX.UName);
        // The pull effect must also be declared in the recorded skill's effect array, matched by
        // SupFxName.
        if (mcaFX == null)
        {
            return false;
        }

        // 바미의 기다림의 순간 액션 전용으로, 진입을 원하는 일반 등급 유닛만 대상
        if (mcaFX.ParentMoveSkill.UName.Contains("mSkill_Bami_WaitMoment"))
        {
            return character.WantToEnter && character.Grade == CharacterGrade.NORMAL;
        }

        // For all other skills the effect's pick type decides. ALL takes every non-immune unit,
        // WANT_ENTER takes only units that want to enter, and NOT_USE or any other value takes
        // none.
        switch (mcaFX.PickType)
        {
            case MSE_PickUnitType.ALL:
                return true;
            case MSE_PickUnitType.WANT_ENTER:
                return character.WantToEnter;
            case MSE_PickUnitType.NOT_USE:
            default:
                return false;
        }
    }

    /// <summary>
    /// Same checks as HasPull_Able, applied to the first R_DROPIN_ST effect, without the skill-name
    /// special case.
    /// </summary>
    public bool HasDropInST_Able(CharacterInStage character)
    {
        if (character.HasImmune)
        {
            return false;
        }

        SupportEffect dropinFX = _supFXsOnTile.Find(x => x.SupType == SupportType.R_DROPIN_ST);
        if (dropinFX == null || _refSkillOnTile == null)
        {
            return false;
        }

        MoveSkillEffect mcaFX = Array.Find(_refSkillOnTile.MoveSkillEffects, x => x.SupFxName == dropinFX.UName);
        if (mcaFX == null)
        {
            return false;
        }

        switch (mcaFX.PickType)
        {
            case MSE_PickUnitType.ALL:
                return true;
            case MSE_PickUnitType.WANT_ENTER:
                return character.WantToEnter;
            case MSE_PickUnitType.NOT_USE:
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Same pattern again, for the first R_WARP_ST effect.
    /// </summary>
    public bool HasWarp_Able(CharacterInStage character)
    {
        if (character.HasImmune)
        {
            return false;
        }

        SupportEffect warpFX = _supFXsOnTile.Find(x => x.SupType == SupportType.R_WARP_ST);
        if (warpFX == null || _refSkillOnTile == null)
        {
            return false;
        }

        MoveSkillEffect mcaFX = Array.Find(_refSkillOnTile.MoveSkillEffects, x => x.SupFxName == warpFX.UName);
        if (mcaFX == null)
        {
            return false;
        }

        switch (mcaFX.PickType)
        {
            case MSE_PickUnitType.ALL:
                return true;
            case MSE_PickUnitType.WANT_ENTER:
                return character.WantToEnter;
            case MSE_PickUnitType.NOT_USE:
            default:
                return false;
        }
    }

    /// <summary>
    /// The checks short-circuit in the order pull, drop-in, warp; the first one that passes makes
    /// the result true.
    /// </summary>
    public bool HasEffectiveSpecialPath(CharacterInStage character)
    {
        if (HasPull_Able(character) || HasDropInST_Able(character) || HasWarp_Able(character))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether the player's currently selected move skill may be placed on this slot.
    /// </summary>
    public bool IsSelectable
    {
        get
        {
            MoveSkill selectedSkill = SkillManager.Instance.CurSelectedPlayerMoveSkill;

            if (selectedSkill == null)
            {
                return false;
            }

            // Outside free mode, while a tutorial is needed, the listed week codes restrict each
            // listed turn to one skill, camp and row. Turns that are not listed fall through to
            // the normal checks. Example: in theme01_stage01 on turn 3, only the named skill on a
            // SEASIDE slot at row 7 passes.
            if (StageView.Instance.IsFreeMode == false && StageManager.Instance.NeedsTutorial)
            {
                var weekCode = RecordDataManager.Instance.CurWeekCode;
                var skillName = selectedSkill?.UName ?? String.Empty;

                if (weekCode == "theme01_stage01")
                {
                    if (StageManager.Instance.TurnCount == 1)
                    {
                        if (skillName != "mSkill_Inn_Handout" || Camp != CampType.SEASIDE || _closeTileRow != 11)
                        {
                            return false;
                        }
                    }
                    if (StageManager.Instance.TurnCount == 3)
                    {
                        if (skillName != "mSkill_Inn_FoodStall" || Camp != CampType.SEASIDE || _closeTileRow != 7)
                        {
                            return false;
                        }
                    }
                    if (StageManager.Instance.TurnCount == 4)
                    {
                        if (skillName != "mSkill_Inn_Handout" || Camp != CampType.MOUNTAIN || _closeTileRow != 11)
                        {
                            return false;
                        }
                    }
                    if (StageManager.Instance.TurnCount == 5)
                    {
                        if (skillName != "mSkill_Inn_Caffeine" || Camp != CampType.MOUNTAIN || _closeTileRow != 9)
                        {
                            return false;
                        }
                    }
                }

                if (weekCode == "theme04_stage03")
                {
                    if (StageManager.Instance.TurnCount == 1)
                    {
                        // This check matches the skill name by substring and the row by minimum,
                        // so any MOUNTAIN slot at row 10 or above passes.
                        if (skillName.Contains("mSkill_Inn_Handout") == false || Camp != CampType.MOUNTAIN || _closeTileRow < 10)
                        {
                            return false;
                        }
                    }

                    if (StageManager.Instance.TurnCount == 2)
                    {
                        if (skillName.Contains("mSkill_May_SimplePortal") == false || Camp != CampType.SEASIDE || _closeTileRow != 11)
                        {
                            return false;
                        }
                    }
                }
            }
            
            // The flag is true when the slot type does not match the skill's target, and a
            // mismatch rejects the slot. CITY needs a CITY slot, CROSSROAD needs a CROSSROAD slot,
            // and every other target needs a NormalTile slot.
            bool isSelectable = false;
            switch (selectedSkill.TargetType)
            {
                case MSkillTargetType.CITY:
                    isSelectable = SkillTileType != UsableTileType.CITY;
                    break;
                case MSkillTargetType.CROSSROAD:
                    isSelectable = SkillTileType != UsableTileType.CROSSROAD;
                    break;
                default:
                    isSelectable = SkillTileType != UsableTileType.NormalTile;
                    break;
            }

            if (isSelectable)
            {
                return false;
            }

            // A slot that already holds a skill is never selectable.
            if (_refSkillOnTile != null)
            {
                return false;
            }
            
            // mSkill_May_SimplePortal는 9행 이상, mSkill_May_SimplePortal_lv2 는 7행 이상의 타일만 선택 가능하도록
            if (selectedSkill.UName == "mSkill_May_SimplePortal")
            {
                if(_closeTileRow < 9)
                    return false;
            }
            else if(selectedSkill.UName == "mSkill_May_SimplePortal_lv2")
            {
                if(_closeTileRow < 7)
                    return false;
            }

            // Reaching this point means the slot type matches, the slot is empty and any row limit
            // is met.
            return true;
        }
    }
}
