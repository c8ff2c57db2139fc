/*
 * One wispie shop table row with a camp, an item type, a reference value and per-difficulty
 * prices; Cost returns the easy price for unrecognised difficulty values.
 */
using UnityEngine;



public class FM_WispieItemsData
{
    public int uid;
    public string uName;

    public CampType camp;
    public byte itemType;

    public int refValue;
    
    public byte costE;
    public byte costN;
    public byte costH;

    public string iconName;

    public byte Cost(int intDiff)
    {
        switch ((DifficultyType)intDiff)
        {
            case DifficultyType.EASY: return costE;
            case DifficultyType.NORMAL: return costN;
            case DifficultyType.HARD: return costH;
            default: return costE;
        }
    }
}
