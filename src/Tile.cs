/*
 * Describes one board cell: its type, grid position, camp and the index of the skill slot beside
 * it, plus the characters recorded on it during pathfinding and after stopping. The linked skill
 * slot and its skill are resolved through the stage manager for the current mode by indexing that
 * map's camp list. Cells in the skill-tile lane keep a list of path arrivers, while other cells
 * keep a single one. The reset methods clear whichever of the two the lane uses.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row and lane pair locating a cell. A lane equal to the skill-tile lane constant switches the
/// cell to list-based arriver bookkeeping.
/// </summary>
[System.Serializable]
public struct TileIndex
{
    public int row;
    public int lane;

    public TileIndex(int row, int lane)
    {
        this.row = row;
        this.lane = lane;
    }
}

public class Tile : MonoBehaviour
{
    // == Serialized Fields ==
    public TileType type;
    public TileIndex tilePos;
    /// <summary>
    /// -1 marks a cell with no linked skill slot; any other value is a position in the camp's slot
    /// list.
    /// </summary>
    public int relatedSkillTileIndex;
    public CampType camp;

    public int nextRow1;
    public int nextRow2;

    // == Properties ==
    public int CurMoveCost(bool HasImmune)
    {
        // Normal cells take the linked slot's cost, EnterWP cells cost 0, and every other type
        // costs 1. A Normal cell therefore needs a linked slot.
        switch (type)
        {
            case TileType.Normal:
                return RelatedSkillTile.MoveCost(HasImmune);
            case TileType.EnterWP:
                return 0;
            default:
                return 1;
        }
    }

    public CharacterInStage ArriverForPath => _arriverForPath;    // PathFinding (NormalPath)
    public CharacterInStage CurCharacterOnTile => _curCharacterOnTile;
    public MoveSkill MoveSkillOnTile
    {
        get
        {
            if (relatedSkillTileIndex == -1)
            {
                return null;
            }
            // Resolves through the free-mode or normal skill tile map by index and camp; INN and
            // other camps return null.
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.fmSkillTileMap.FindMoveSkillOnSkillTile(relatedSkillTileIndex, camp) : StageManager.Instance.skillTileMap.FindMoveSkillOnSkillTile(relatedSkillTileIndex, camp);
        }
    }
    /// <summary>
    /// Indexes the camp list by position, so an index past the list's end throws. Camps other than
    /// MOUNTAIN and SEASIDE give null.
    /// </summary>
    public SkillTile RelatedSkillTile
    {
        get
        {
            if (relatedSkillTileIndex == -1)
            {
                return null;
            }

            if (StageView.Instance.IsFreeMode)
            {
                if (camp == CampType.MOUNTAIN)
                {
                    return FM_StageManager.Instance.fmSkillTileMap.AdvSkillTiles[relatedSkillTileIndex];
                }
                else if (camp == CampType.SEASIDE)
                {
                    return FM_StageManager.Instance.fmSkillTileMap.PilSkillTiles[relatedSkillTileIndex];
                }
            }
            else
            {
                if (camp == CampType.MOUNTAIN)
                {
                    return StageManager.Instance.skillTileMap.AdvSkillTiles[relatedSkillTileIndex];
                }
                else if (camp == CampType.SEASIDE)
                {
                    return StageManager.Instance.skillTileMap.PilSkillTiles[relatedSkillTileIndex];
                }
            }

            return null;
        }
    }

    // == Main Fields ==
    private CharacterInStage _arriverForPath;    // NormalPath / BFS 찾기에서 사용
    private List<CharacterInStage> _arriversForPathOnSkillTile = new List<CharacterInStage>();    // 스킬타일에서 경로 재검색을 위해 필요한 _arriverForPath
    private CharacterInStage _curCharacterOnTile;

    // == Tile Methods ==
    // PathFinding (NormalPath)
    public void RecordCharacterToFindPath(CharacterInStage character, int turnCount)
    {
        // Skill-lane cells collect every arriver, while other cells keep only the latest and
        // overwrite any earlier one.
        if (tilePos.lane != DIConstants.LaneNumOfSkillTile)
        {
            _arriverForPath = character;
        }
        else
        {
            _arriversForPathOnSkillTile.Add(character);
        }
    }

    public void RecordCharacterWhenStopMoving(CharacterInStage character)
    {
        _curCharacterOnTile = character;
    }

    public void DeleteCharacterWhenStartMoving(CharacterInStage character)
    {
        // Clears only when the leaving character is the one recorded, so a character that arrived
        // later is not erased.
        if (_curCharacterOnTile == character)
        {
            _curCharacterOnTile = null;
        }
    }

    // 스킬에 의해 경로가 초기화될 수 있음으로 초기화하기 위한 메서드
    public void ResetCharactersOnTile()
    {
        if (tilePos.lane != DIConstants.LaneNumOfSkillTile)
        {
            _arriverForPath = null;
        }
        else
        {
            _arriversForPathOnSkillTile.Clear();
        }
    }

    // ActionController에서 이동을 시작할 때 호출. PlusTurn뿐만이 아닌 fade 된 캐릭터 등도 제거할 수 있도록 별도로 분리함.
    public void ResetAllCharInfosOnTile()
    {
        // Clears the path arrivers for this lane and the stopped character together.
        ResetCharactersOnTile();
        _curCharacterOnTile = null;
    }

    // Gizmos
    private void OnDrawGizmos()
    {
        if (type == TileType.Spawn)
            Gizmos.color = new Color(0.4f, 0f, 1f);
        else if (type == TileType.SpawnWP)
            Gizmos.color = new Color(0.8f, 0.4f, 1f);
        else if (type == TileType.Normal)
            Gizmos.color = new Color(0.678f, 0.933f, 0.933f);
        else if (type == TileType.Crossroad)
            Gizmos.color = new Color(0f, 0.6f, 0.6f);
        else if (type == TileType.GoPast)
            Gizmos.color = new Color(1f, 0.6f, 0f);
        else if (type == TileType.GoAway)
            Gizmos.color = new Color(0.8f, 0.4f, 0.2f);
        else if (type == TileType.EnterWP)
            Gizmos.color = new Color(0.486f, 0.998f, 0f);
        else if (type == TileType.Enter)
            Gizmos.color = new Color(0.196f, 0.81f, 0.196f);
        // 50 205 50
        else if (type == TileType.Skill)
            Gizmos.color = new Color(0f, 0.8f, 1f);
        else
            Gizmos.color = Color.yellow;

        // Draws a flat 0.15-unit square at the cell position in the type's color, for the editor
        // view.
        Gizmos.DrawCube(transform.position, new Vector3(0.15f, 0.15f, 0f));
    }
}
