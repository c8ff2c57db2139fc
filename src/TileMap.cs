/*
 * Keeps each camp's tiles in a dictionary keyed by TileIndex, filled in Awake from the child Tile
 * components, and computes movement paths over them. SearchPathsToDestWithSkill walks upward from
 * a character's tile, charging each tile's move cost against the character's movement power and
 * applying the pull, drop-in, warp and crossroad rules. FindPath then trims the end of that path
 * so it stops on a lane with no arriver. FindPathForSpawn and FindPathFromSpawnToReturn build
 * straight single-lane paths up from and down to the spawn rows. Only MOUNTAIN and SEASIDE have
 * tile sets; GetTileList returns null for any other camp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileMap : MonoBehaviour
{
    /// <summary>
    /// 정상 경로 타일 중 가장 낮은 행수
    /// 시작 타일, 귀화 대기 타일은 제외
    /// </summary>
    private int _lowestNormalTileRow = 0;
    /// <summary>
    /// 정상 경로 타일 중 가장 높은 행수
    /// 시작 타일, 귀화 대기 타일은 제외
    /// </summary>
    private int _highestNormalTileRow = 0;
    public int LowestNormalTileRow => _lowestNormalTileRow;
    public int HighestNormalTileRow => _highestNormalTileRow;
    public int BasisScoreToEnter => _basisScoreToEnter;
    /// <summary>
    /// Keyed by tilePos, so two tiles with the same position keep only the one visited last.
    /// </summary>
    private Dictionary<TileIndex, Tile> _humanTiles = new Dictionary<TileIndex, Tile>();
    private Dictionary<TileIndex, Tile> _pilgrimTiles = new Dictionary<TileIndex, Tile>();
    /// <summary>
    /// Attraction score threshold at a crossroad: at 50 or above, the character may take the
    /// crossroad's second branch.
    /// </summary>
    private int _basisScoreToEnter = 50;

    private void Awake()
    {
        Tile[] tiles = GetComponentsInChildren<Tile>();
        _lowestNormalTileRow = 0;
        _highestNormalTileRow = 0;

        // Only mountain tiles update the row bounds; seaside tiles are only stored. A spawn tile
        // sets the lowest bound to the row after its own, and normal tiles adjust the bounds with
        // Min and Max. For example, a spawn tile at row 0 sets the lowest bound to 1, and a later
        // normal tile at row 3 leaves it at 1 while raising the highest bound to 3.
        foreach (Tile tile in tiles)
        {
            if (tile.camp == CampType.MOUNTAIN)
            {
                _humanTiles[tile.tilePos] = tile;

                if (tile.type == TileType.Spawn || tile.type == TileType.SpawnWP)
                {
                    // 시작 타일과 귀화 대기 타일은 항상 0행을 공유하므로 가장 낮은 줄을 그 다음부터 체크하도록 함.
                    _lowestNormalTileRow = tile.tilePos.row + 1;
                }
                else if (tile.type == TileType.Normal)
                {
                    _lowestNormalTileRow = Math.Min(_lowestNormalTileRow, tile.tilePos.row);
                    _highestNormalTileRow = Math.Max(_highestNormalTileRow, tile.tilePos.row);
                }
            }
            else if (tile.camp == CampType.SEASIDE)
            {
                _pilgrimTiles[tile.tilePos] = tile;
            }
        }
    }

    /// <summary>
    /// 목적지에 도달할 수 있는 경로를 찾아주는 함수.
    /// </summary>
    /// <param name="character"></param>
    /// <returns> 
    /// 시작 지점(하층) - 끝 지점(상층) 순서로 Tile을 배열한 경로,
    /// 하층~상층에 하나라도 도착 가능 타일이 없으면 해당 배열은 비어있다. 
    /// </returns>
    private List<Tile> SearchPathsToDestWithSkill(CharacterInStage character)
    {
        // The start tile is never added; each pass appends the next tile and moves tilePos_Dest
        // onto it. The loop ends at an Enter or GoAway tile, when movement runs out, on a forced
        // entry at a crossroad, or after a reserved warp.
        List<Tile> searchedPath_FromBottomToTop = new List<Tile>();

        var charTileList = GetTileList(character.Camp);
        TileIndex tilePos_Start = character.TilePosition;
        TileIndex tilePos_Dest;
        bool isEndPath = false;
        int sumOfCumulatedMoveCost = 0;

        tilePos_Dest = tilePos_Start;
        // When Tile is normal and can move to upper stairs
        while (isEndPath == false)
        {
            int nextRow, nextLane;

            // 현재 타일 정보 불러오기
            Tile tile = charTileList[tilePos_Dest];

            // 타일의 이동 스킬 확인 후 그에 따른 움직임 경로 지정
            SkillTile tileSkill = tile.RelatedSkillTile;

            // 예약 순간부터 SE를 붙여주기 위해서 길찾기 단계에서 붙여준다.

            MoveSkill moveSkill = tile.MoveSkillOnTile;
            // Effects are attached as soon as the walk passes the tile. FindPath detaches them if
            // it later cuts that tile off the path.
            if (moveSkill != null)
                moveSkill.AttachSEsWhileFindPath(tile.RelatedSkillTile, character);

            if (tileSkill != null && tileSkill.HasEffectiveSpecialPath(character))
            {
                // A pull sends the character to lane 0 of the current row. A last path tile in
                // this row is replaced by that tile, or the tile is added when the path is still
                // empty, and the walk continues from lane 0.
                if (tileSkill.HasPull_Able(character))
                {
                    // 도착지가 되는 경우 바로 하층 경로로 이동
                    if (searchedPath_FromBottomToTop.Count > 0)
                    {
                        if (searchedPath_FromBottomToTop.Last().tilePos.row == tilePos_Dest.row)
                        {
                            searchedPath_FromBottomToTop.RemoveAt(
                                searchedPath_FromBottomToTop.Count - 1);
                            searchedPath_FromBottomToTop.Add(
                                charTileList[new TileIndex(tilePos_Dest.row, 0)]);
                        }
                    }
                    else
                    {
                        searchedPath_FromBottomToTop.Add(
                            charTileList[new TileIndex(tilePos_Dest.row, 0)]);
                    }

                    nextLane = 0;
                }
                else if (tileSkill.HasDropInST_Able(character))
                {
                    // The tile's drop-in effect is matched to the character's effect by GenID, and
                    // if either is missing the state counts as DONE. Only a RESERVED effect adds
                    // this row's skill-lane tile and sends the walk on from lane 0.
                    string genIDOfDropInST = tileSkill.SupFXsOnTile.Find(x => x.SupType == SupportType.R_DROPIN_ST)?.GenID ?? "";
                    SupFxState reservedFXType = character.ActionController.SupFXsOnUnit.Find(
                        x => x.GenID == genIDOfDropInST)?.State ?? SupFxState.DONE;
                    if (reservedFXType== SupFxState.RESERVED)
                    {
                        searchedPath_FromBottomToTop.Add(
                            charTileList[new TileIndex(tilePos_Dest.row, DIConstants.LaneNumOfSkillTile)]);
                        nextLane = 0;
                    }
                    else
                    {
                        nextLane = tilePos_Dest.lane;
                    }
                }
                else if (tileSkill.HasWarp_Able(character))
                {
                    string genIDOfWarpST = tileSkill.SupFXsOnTile.Find(x => x.SupType == SupportType.R_WARP_ST)?.GenID ?? "";
                    SupFxState reservedFXType = character.ActionController.SupFXsOnUnit.Find(
                        x => x.GenID == genIDOfWarpST)?.State ?? SupFxState.DONE;
                    // A reserved warp ends the path on this row's skill-lane tile, so no later
                    // tile is reached.
                    if (reservedFXType== SupFxState.RESERVED)
                    {
                        searchedPath_FromBottomToTop.Add(
                            charTileList[new TileIndex(tilePos_Dest.row, DIConstants.LaneNumOfSkillTile)]);

                        nextLane = 0;
                        isEndPath = true;
                        break;
                    }
                    else
                    {
                        nextLane = tilePos_Dest.lane;
                    }
                }
                else
                {
                    nextLane = tilePos_Dest.lane;
                }
            }
            else
            {
                nextLane = tilePos_Dest.lane;
            }

            // 도달하는 타일이 출구일 경우(중요) caller - FindPath()
            if (tile.type == TileType.Enter || tile.type == TileType.GoAway)
            {
                isEndPath = true;
                break;
            }

            // 도달하는 타일이 이동 가능한 타일일 경우
            // 타일까지 도달할 비용이 모자랄 시 중단
            if (character.CurMovPowWhileFindPath(tile) - sumOfCumulatedMoveCost <
                tile.CurMoveCost(character.HasImmune))
            {
                // The walk stops when the remaining power, CurMovPowWhileFindPath minus the costs
                // charged so far, is below this tile's cost. For example, power 7 with 5 spent
                // leaves 2, which cannot pay a cost of 3. On a drop-in or warp capable tile, lane
                // 0 of this row is added before stopping.
                if (tile.RelatedSkillTile != null && tile.RelatedSkillTile.HasEffectiveSpecialPath(character))
                {
                    if (tile.RelatedSkillTile.HasDropInST_Able(character))
                    {
                        searchedPath_FromBottomToTop.Add(
                            charTileList[new TileIndex(tilePos_Dest.row, 0)]);
                    }
                    else if (tile.RelatedSkillTile.HasWarp_Able(character))
                    {
                        searchedPath_FromBottomToTop.Add(
                            charTileList[new TileIndex(tilePos_Dest.row, 0)]);
                    }
                }

                break;
            }
            // Each tile the walk leaves, the start tile included, is charged its cost before the
            // next tile is chosen.
            sumOfCumulatedMoveCost += tile.CurMoveCost(character.HasImmune);

            // 해당 타일이 분기점일 경우
            if (tile.type == TileType.Crossroad)
            {
                // With a score at or above _basisScoreToEnter, and either an inn that can receive
                // this camp or an IsNoStay character, the walk takes nextRow2 at lane 0 and clears
                // the can't-enter mark.
                if (character.CurAttrScore >= _basisScoreToEnter)
                {
                    if (InnManagerOnStage.Instance.IsReceivableVisitor(character.Camp)
                        || character.IsNoStay)
                    {
                        character.Hud.SetCantEnterImg(false);
                        nextRow = tile.nextRow2;
                        nextLane = 0;
                    }
                    else
                    {
                        // A character with U_MUSTENTER that cannot be received moves to lane 0 of
                        // this row if it is not already there. The character path event check then
                        // runs, and the path ends there.
                        if(character.ActionController.SupFXsOnUnit.Exists(x=>x.SupType == SupportType.U_MUSTENTER))
                        {
                            if(tilePos_Dest.lane != 0)
                            {
                                var addTile = charTileList[new TileIndex(tilePos_Dest.row, 0)];
                                searchedPath_FromBottomToTop.Add(addTile);
                            }
                            // 모든 타일의 이동 가능 수치가 7인 상황에서
                            // ST에서 free point로 이동할 때는 강제에 부딪혀서 막혀 있다고 판단은 불가능
                            // 그렇기 때문에 강제의 경우 강제를 통해 이동하도록 오버라이딩
                            InnEventManager.Instance.CheckEvent_CharacterFindPath(character.UName);
                            isEndPath = true;
                            break;
                        }
                        character.Hud.SetCantEnterImg(true);
                        nextRow = tile.nextRow1;
                    }
                }
                else
                {
                    nextRow = tile.nextRow1;
                }
            }
            else
            {
                nextRow = tile.nextRow1;
            }

            // Every (nextRow, nextLane) reached must exist in the camp's dictionary, because the
            // indexer throws KeyNotFoundException for a missing key.
            searchedPath_FromBottomToTop.Add(charTileList[new TileIndex(nextRow, nextLane)]);
            tilePos_Dest = searchedPath_FromBottomToTop.Last().tilePos;
        }

        return searchedPath_FromBottomToTop;
    }

    public List<Tile> FindPathFromSpawnToReturn(CharacterInStage character)
    {
        Tile startTile = GetTile(character.Camp, character.TilePosition);
        // Only a character on a SpawnWP tile that carries U_CANCEL_SPAWN gets a path; every other
        // case logs and returns null rather than an empty list.
        if (startTile.type != TileType.SpawnWP
            || character.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_CANCEL_SPAWN) == false)
        {
            Debug.Log("Not Valid Condition for Finding Path From SpawnTile(SpawnWayPoint) To Return");
            return null;
        }

        List<Tile> searchedPath_FromBottomToTop = new List<Tile>();
        var charTileList = GetTileList(character.Camp);

        bool isEndPath = false;
        TileIndex tilePos_Dest = character.TilePosition;

        while (isEndPath == false)
        {
            // 현재 타일 정보 불러오기
            Tile tile = charTileList[tilePos_Dest];

            // The walk goes down one row per step in the same lane and stops once the current tile
            // is a Spawn tile. That Spawn tile is therefore the last entry, while the start tile
            // is left out.
            if (tile.type == TileType.Spawn)
            {
                isEndPath = true;
                break;
            }

            int newRow = tile.tilePos.row - 1; 
            // 일단은 호출했을 경우 무조건 한줄씩 아래로만 내려가도록 함.
            // 이후 덜 위험한 곳으로 이동할 판단이 필요할 시 추가 로직 필요.
            searchedPath_FromBottomToTop.Add(charTileList[new TileIndex(newRow, tile.tilePos.lane)]);
            tilePos_Dest = searchedPath_FromBottomToTop.Last().tilePos;
        }
        return searchedPath_FromBottomToTop;
    }

    public List<Tile> FindPath(CharacterInStage character)
    {
        List<Tile> searchedPath_FromBottomToTop = new List<Tile>();
        var charTileList = GetTileList(character.Camp);

        searchedPath_FromBottomToTop = SearchPathsToDestWithSkill(character);

        // Works backward from the end of the searched path until the last tile is one the
        // character may stop on. The result is an empty list if every tile is removed.
        while (searchedPath_FromBottomToTop.Count > 0)
        {
            Tile lastTile = searchedPath_FromBottomToTop.Last();

            if (lastTile.type == TileType.EnterWP)
            {
                searchedPath_FromBottomToTop.Remove(lastTile);
            }
            else if (lastTile.tilePos.lane == DIConstants.LaneNumOfSkillTile) 
            {
                // Phase_Battle와 Hpn_Nanami_L3의 동시사용 불가 때문에 이 위치에서 예외처리 추가.
                // 이후 출구를 우회해서 차원문으로 들어가도록 설정하면 이 로직을 위로 옮겨주어야함.
                if (lastTile.RelatedSkillTile.HasWarp_Able(character))
                {
                    // A warp skill-lane tile stays in place when the character can use the portal.
                    // When it can't, the tile is removed and the one below it is checked on the
                    // next pass.
                    if (!character.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_USEPORTAL))
                    {
                        searchedPath_FromBottomToTop.Remove(lastTile);
                        continue;
                    }
                    else
                        break;
                }
                else
                {
                    searchedPath_FromBottomToTop.Remove(lastTile);
                }
            }
            else
            {
                // A tile with no ArriverForPath is free, so the path ends on it.
                if (lastTile.ArriverForPath == null)
                    break;

                // An occupied last tile is swapped for the nearest free lane in the same row. When
                // no lane is free, the tile's attached effects are removed and the tile is
                // dropped, so the tile before it is tested next.
                var emptyLane =
                    SearchEmptyLaneExceptSelfLane(lastTile.tilePos, charTileList);

                if (emptyLane == -1)
                {
                    var moveSkill = lastTile.MoveSkillOnTile;
                    if (moveSkill != null)
                        moveSkill.DetachSEsWhenRevertPathAtUnit(lastTile.RelatedSkillTile, character);
                    searchedPath_FromBottomToTop.Remove(lastTile);
                }
                else
                {
                    var nextTilePosition = new TileIndex(lastTile.tilePos.row, emptyLane);
                    searchedPath_FromBottomToTop[searchedPath_FromBottomToTop.Count - 1]
                        = charTileList[nextTilePosition];
                    break;
                }
            }
        }

        return searchedPath_FromBottomToTop;
    }

    public List<Tile> FindPathForSpawn(CharacterInStage character)
    {
        List<Tile> path = new List<Tile>();
        Dictionary<TileIndex, Tile> pathTiles = GetTileList(character.Camp);

        TileIndex nextTilePos;
        // Starts one row above the character in the same lane and collects tiles upward until the
        // first Normal tile, which is not included. If the row above is already Normal, the path
        // is empty.
        nextTilePos.row = character.TilePosition.row + 1;
        nextTilePos.lane = character.TilePosition.lane;

        while (pathTiles[nextTilePos].type != TileType.Normal)
        {
            path.Add(pathTiles[nextTilePos]);
            nextTilePos.row += 1;
        }

        return path;
    }

    public Tile GetTile(CampType camp, int row, int lane)
    {
        TileIndex index = new TileIndex(row, lane);

        if (isValidTilePos(index) == false)
        {
            return null;
        }

        // An unknown camp gives null through the conditional index. An index missing from a known
        // camp's dictionary throws KeyNotFoundException.
        return GetTileList(camp)?[index];
    }

    public Tile GetTile(CampType camp, TileIndex pos)
    {
        if (isValidTilePos(pos) == false)
        {
            return null;
        }

        return GetTileList(camp)?[pos];
    }
    
    public List<Tile> GetTilesAboutSkillTile(CampType camp, int skillTileIndex)
    {
        // Null for an unknown camp. Otherwise it returns every tile linked to the given skill tile
        // index in dictionary enumeration order, or an empty list when none match.
        var tileList = GetTileList(camp);
        if (tileList == null)
            return null;
        
        var matchedTile = new List<Tile>();
        
        foreach(var tile in tileList.Values)
        {
            if (tile.relatedSkillTileIndex == skillTileIndex)
                matchedTile.Add(tile);
        }
        
        return matchedTile;
    }

    public Tile GetSpawnTile(CampType camp, int lane)
    {
        Dictionary<TileIndex, Tile> tiles = GetTileList(camp);

        if (tiles == null)
        {
            return null;
        }

        var row = 0;

        // Looks up row 0. When the requested lane is missing there, lane 1 of row 0 is returned
        // instead, which throws if it is missing too.
        TileIndex index = new TileIndex(row, lane);
        
        if(tiles.ContainsKey(index) == false)
            return tiles[new TileIndex(row, 1)];
        
        return tiles[index];
    }

    public Dictionary<TileIndex, Tile> GetTileList(CampType camp)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                return _humanTiles;
            case CampType.SEASIDE:
                return _pilgrimTiles;
            default:
                return null;
        }
    }

    public Vector3 ConvertUIBattleTilePos(TileIndex tilePos)
    {
        return Vector3.zero;
    }

    private bool isValidTilePos(TileIndex tilePos)
    {
        return true;
    }

    private int SearchEmptyLaneExceptSelfLane(TileIndex currentTileIndex, Dictionary<TileIndex, Tile> tiles)
    {
        int selfLane = currentTileIndex.lane;
        int laneCount = 0;
        TileIndex workingTileIndex = currentTileIndex;
        // Returns the nearest lane in the same row with no ArriverForPath, or -1. The row's tile
        // count from StageTileConfig sets the search limit: the count minus 2 on a Normal tile,
        // and minus 1 otherwise.
        int numOfTiles = StageTileConfig.Instance.numOfTilesPerRow[currentTileIndex.row];

        // 일반 타일에서는 중간 타일은 제외하고 탐색; -2
        // 그 외의 타일에서는 중간 타일 또한 탐색; -1
        int loopCountLimit = tiles[workingTileIndex].type == TileType.Normal ? numOfTiles - 2 : numOfTiles - 1;
        int loopCount = 0;

        int empty = -1;

        // Offsets alternate by distance as -1, +1, -2, +2, so closer lanes are tried first, and at
        // each distance the lower lane before the higher.
        int[] dif = new int[loopCountLimit * 2];

        for (int i = 0; i < loopCountLimit; i++)
        {
            dif[(i * 2)] = (i + 1) * -1;
            dif[(i * 2) + 1] = (i + 1);
        }

        // 거리별 탐색 방식 Lane -1, 1, -2, 2처럼 탐색
        int retryCount = 0;
        // Only candidates from 0 to loopCountLimit count as tries, and the loop stops after
        // loopCountLimit tries. For example, a Normal row of 5 tiles gives a limit of 3, and from
        // lane 1 the tries are lanes 0, 2 and 3, since lane -1 is skipped.
        while (loopCount < loopCountLimit)
        {
            laneCount = selfLane + dif[retryCount];

            if (laneCount >= 0 && laneCount <= loopCountLimit)
            {
                workingTileIndex.lane = laneCount;
                loopCount++;

                if (tiles[workingTileIndex].ArriverForPath == null)
                {
                    empty = laneCount;
                    break;
                }
            }

            retryCount++;
        }

        return empty;
    }

    public void ResetCharactersOnTiles()
    {
        // Sweeps the tiles of both camps; ResetAllCharInfosOnTiles makes the same sweep with the
        // other per-tile reset.
        foreach (Tile tile in _humanTiles.Values)
        {
            tile.ResetCharactersOnTile();
        }

        foreach (Tile tile in _pilgrimTiles.Values)
        {
            tile.ResetCharactersOnTile();
        }
    }

    /// <summary>
    /// 해당 타일에 대한 stage characterInfoFlag 초기화
    /// </summary>
    public void ResetAllCharInfosOnTiles()
    {
        foreach (Tile tile in _humanTiles.Values)
        {
            tile.ResetAllCharInfosOnTile();
        }

        foreach (Tile tile in _pilgrimTiles.Values)
        {
            tile.ResetAllCharInfosOnTile();
        }
    }
}
