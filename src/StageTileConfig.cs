using System.Linq;
using UnityEngine;

/// <summary>
/// Shape of the stage's tile grid: how many lanes each row has, by row index. Set in the scene;
/// left empty, it is counted from the mountain tiles of the stage's TileMap (skill tile lanes
/// excluded).
/// </summary>
public class StageTileConfig : MonoBehaviour
{
    private static StageTileConfig _instance;
    public static StageTileConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StageTileConfig>();
            }
            return _instance;
        }
    }

    public int[] numOfTilesPerRow;

    private void Awake()
    {
        if (numOfTilesPerRow == null || numOfTilesPerRow.Length == 0)
        {
            numOfTilesPerRow = CountTilesPerRow(FindObjectOfType<TileMap>());
        }
    }

    private static int[] CountTilesPerRow(TileMap tileMap)
    {
        if (tileMap == null) return new int[0];

        var tiles = tileMap.GetComponentsInChildren<Tile>(true)
            .Where(x => x.camp == CampType.MOUNTAIN && x.tilePos.lane != DIConstants.LaneNumOfSkillTile)
            .ToList();
        if (tiles.Count == 0) return new int[0];

        int[] counts = new int[tiles.Max(x => x.tilePos.row) + 1];
        foreach (Tile tile in tiles)
        {
            counts[tile.tilePos.row]++;
        }
        return counts;
    }
}
