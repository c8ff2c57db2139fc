/*
 * Gathers the active SkillTile children at Awake and splits them by camp into a MOUNTAIN list and
 * a SEASIDE list; slots of any other camp are not kept. The bulk operations loop over the MOUNTAIN
 * list first, then the SEASIDE list: effect wrap-up and expiry, UI refresh, clearing,
 * initialization and quick-load restore. Lookups search both lists by skill reference, skill name
 * or support type. Tile reads these lists by position, while quick-load matches by each slot's
 * Index field, so child order must follow Index for both to reach the same slot.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SkillTileMap : MonoBehaviour
{
    private List<SkillTile> _advSkillTiles = new List<SkillTile>();
    private List<SkillTile> _pilSkillTiles = new List<SkillTile>();

    public List<SkillTile> AdvSkillTiles => _advSkillTiles;
    public List<SkillTile> PilSkillTiles => _pilSkillTiles;


    // == Unity Event Functions ==
    private void Awake()
    {
        // Without includeInactive, only active children are returned, in hierarchy order, and that
        // order becomes each slot's list position.
        SkillTile[] tiles = GetComponentsInChildren<SkillTile>();
        foreach (SkillTile tile in tiles)
        {
            if (tile.Camp == CampType.MOUNTAIN)
            {
                _advSkillTiles.Add(tile);
            }
            else if (tile.Camp == CampType.SEASIDE)
            {
                _pilSkillTiles.Add(tile);
            }
        }
    }


    /// <summary>
    /// Runs the per-slot wrap-up of ACTIVED effects across both camps.
    /// </summary>
    public void WrapUpDataForSupEffects()
    {
        foreach (SkillTile tile in AdvSkillTiles)
        {
            tile.WrapUpDataForSupEffects();
        }

        foreach (SkillTile tile in PilSkillTiles)
        {
            tile.WrapUpDataForSupEffects();
        }
    }

    /// <summary>
    /// Removes RESULT-state effects from every slot.
    /// </summary>
    public void RefreshExpiredForSupEffects()
    {
        foreach (SkillTile tile in AdvSkillTiles)
        {
            tile.ClearExpiredSupEffects();
        }

        foreach (SkillTile tile in PilSkillTiles)
        {
            tile.ClearExpiredSupEffects();
        }
    }

    /// <summary>
    /// Redraws the info UI of every slot in both camps.
    /// </summary>
    public void UpdateAllSkillTileInfoForSkillMode()
    {
        foreach (SkillTile tile in _advSkillTiles)
        {
            tile.RefInfoTile.UpdateUIOnSkillTile();
        }

        foreach (SkillTile tile in _pilSkillTiles)
        {
            tile.RefInfoTile.UpdateUIOnSkillTile();
        }
    }

    /// <summary>
    /// Performs the same full redraw as UpdateAllSkillTileInfoForSkillMode.
    /// </summary>
    public void UpdateAreaRemainTurnInfo()
    {
        foreach (SkillTile tile in _advSkillTiles)
        {
            tile.RefInfoTile.UpdateUIOnSkillTile();
        }

        foreach (SkillTile tile in _pilSkillTiles)
        {
            tile.RefInfoTile.UpdateUIOnSkillTile();
        }
    }

    /// <summary>
    /// Matches by reference, so only slots holding this exact instance count, with MOUNTAIN slots
    /// first. A null skill is logged and returns null rather than an empty list.
    /// </summary>
    public List<SkillTile> FindAllSkillTiles(MoveSkill targetSkill)
    {
        if (targetSkill == null)
        {
            Debug.Log("FindSkillTiles Error - TargetSkill is null");
            return null;
        }

        List<SkillTile> tiles = new List<SkillTile>();
        foreach (SkillTile tile in AdvSkillTiles)
        {
            if (tile.RefSkillOnTile == targetSkill)
            {
                tiles.Add(tile);
            }
        }

        foreach (SkillTile tile in PilSkillTiles)
        {
            if (tile.RefSkillOnTile == targetSkill)
            {
                tiles.Add(tile);
            }
        }

        return tiles;
    }

    /// <summary>
    /// Returns the first slot holding this instance, searching MOUNTAIN before SEASIDE, or null if
    /// none does.
    /// </summary>
    public SkillTile FindSkillTile(MoveSkill targetSkill)
    {
        if (targetSkill == null)
        {
            Debug.Log("FindSkillTile - TargetSkill is null");
            return null;
        }

        foreach (SkillTile tile in AdvSkillTiles)
        {
            if (tile.RefSkillOnTile == targetSkill)
            {
                return tile;
            }
        }
        foreach (SkillTile tile in PilSkillTiles)
        {
            if (tile.RefSkillOnTile == targetSkill)
            {
                return tile;
            }
        }

        return null;
    }

    public MoveSkill FindMoveSkillOnSkillTile(int skillTileIndex, CampType camp)
    {
        // The index must be valid in both lists, so the shorter list bounds it; for example, 12
        // MOUNTAIN and 10 SEASIDE slots reject index 10 for either camp.
        if (skillTileIndex < 0 || skillTileIndex >= AdvSkillTiles.Count || skillTileIndex >= PilSkillTiles.Count)
        {
            return null;
        }

        MoveSkill foundSkill = null;
        switch (camp)
        {
            case CampType.MOUNTAIN:
                foundSkill = AdvSkillTiles[skillTileIndex].RefSkillOnTile;
                break;
            case CampType.SEASIDE:
                foundSkill = PilSkillTiles[skillTileIndex].RefSkillOnTile;
                break;
            // INN and any other camp yield null.
            case CampType.INN:
                break;
            default:
                break;
        }

        return foundSkill;
    }

    /// <summary>
    /// Collects empty NormalTile slots that the story allows for a weather skill; city and
    /// crossroad slots are never included.
    /// </summary>
    public List<SkillTile> FindEmptyNormalSkillTile()
    {
        List<SkillTile> returnSkillTiles = new List<SkillTile>();
        foreach (SkillTile skillTile in AdvSkillTiles)
        {
            if (skillTile.RefSkillOnTile == null && skillTile.SkillTileType == UsableTileType.NormalTile && IsAvailableForSetWeatherSkillOnStory(skillTile.CloseTileRow, skillTile.Camp))
            {
                returnSkillTiles.Add(skillTile);
            }
        }
        foreach (SkillTile skillTile in PilSkillTiles)
        {
            if (skillTile.RefSkillOnTile == null && skillTile.SkillTileType == UsableTileType.NormalTile && IsAvailableForSetWeatherSkillOnStory(skillTile.CloseTileRow, skillTile.Camp))
            {
                returnSkillTiles.Add(skillTile);
            }
        }
        return returnSkillTiles;
    }

    /// <summary>
    /// Free mode allows every slot; otherwise the inn event manager decides by row and camp.
    /// </summary>
    private bool IsAvailableForSetWeatherSkillOnStory(int closeTileRow, CampType camp)
    {
        if (StageView.Instance.IsFreeMode)
        {
            return true;
        }

        return InnEventManager.Instance.CheckAvailableForSetWeatherSkillOnStory(closeTileRow, camp);
    }


    // ========== Init Methods ==========
    public void InitSkillTiles(WeekInitData initData)
    {
        // Each slot's Init ignores initData and clears the slot.
        foreach (SkillTile skillTile in AdvSkillTiles)
        {
            skillTile.Init(initData);
        }
        foreach (SkillTile skillTile in PilSkillTiles)
        {
            skillTile.Init(initData);
        }
    }

    public void InitSkillTilesWhenQuickLoad(int dayIndex)
    {
        // Saved entries come from the free-mode save manager or the record manager, chosen by
        // mode; a null result leaves every slot unchanged.
        SaveInfo_SkillTile[] skillTileInfos = StageView.Instance.IsFreeMode ? StageSaveManager.Instance.QuickLoadStageData_skillTiles(dayIndex) : RecordDataManager.Instance.QuickLoadStageData_skillTiles(dayIndex);
        if (skillTileInfos == null)
        {
            return;
        }

        for (int i = 0; i < skillTileInfos.Length; i++)
        {
            // Any camp value other than MOUNTAIN is looked up in the SEASIDE list. SkillTile.Init
            // appends effects to the existing ones, so the slots are expected to be cleared first.
            if (skillTileInfos[i].campType == (int)CampType.MOUNTAIN)
            {
                _advSkillTiles.Find(x => x.Index == skillTileInfos[i].index).Init(skillTileInfos[i]);
            }
            else
            {
                _pilSkillTiles.Find(x => x.Index == skillTileInfos[i].index).Init(skillTileInfos[i]);
            }
        }
    }

    public void ClearAllSkillTiles()
    {
        // Runs InitForClear on every slot, resetting skills, effects and info UI.
        for (int i = 0; i < _advSkillTiles.Count; i++)
        {
            _advSkillTiles[i].InitForClear();
        }
        for (int i = 0; i < _pilSkillTiles.Count; i++)
        {
            _pilSkillTiles[i].InitForClear();
        }
    }

    /// <summary>
    /// Matches by skill UName rather than reference. An empty slot yields a null name, so it never
    /// matches a non-null name. Camps other than MOUNTAIN and SEASIDE return false.
    /// </summary>
    public bool IsBuilt(string skillUName, CampType targetCamp)
    {
        if (targetCamp == CampType.MOUNTAIN)
        {
            if (_advSkillTiles.Exists(x => x.RefSkillOnTile?.UName == skillUName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (targetCamp == CampType.SEASIDE)
        {
            if (_pilSkillTiles.Exists(x => x.RefSkillOnTile?.UName == skillUName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Name-based counterpart of FindAllSkillTiles; it returns an empty list when nothing matches.
    /// </summary>
    public List<SkillTile> FindSkillTiles(string skillUName)
    {
        List<SkillTile> tiles = new List<SkillTile>();
        foreach (SkillTile tile in AdvSkillTiles)
        {
            if (tile.RefSkillOnTile?.UName == skillUName)
            {
                tiles.Add(tile);
            }
        }
        foreach (SkillTile tile in PilSkillTiles)
        {
            if (tile.RefSkillOnTile?.UName == skillUName)
            {
                tiles.Add(tile);
            }
        }
        return tiles;
    }

    /// <summary>
    /// A slot is added once if any of its attached effects has this support type.
    /// </summary>
    public List<SkillTile> FindSkillTiles(SupportType supportType)
    {
        List<SkillTile> tiles = new List<SkillTile>();
        foreach (SkillTile tile in AdvSkillTiles)
        {
            if (tile.SupFXsOnTile?.Exists(x => x.SupType == supportType) == true)
            {
                tiles.Add(tile);
            }
        }

        foreach (SkillTile tile in PilSkillTiles)
        {
            if (tile.SupFXsOnTile?.Exists(x => x.SupType == supportType) == true)
            {
                tiles.Add(tile);
            }
        }

        return tiles;
    }
}
