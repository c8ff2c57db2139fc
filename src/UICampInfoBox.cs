/*
 * Fills a camp summary box with a flag and an emblem chosen by camp, and five numbers taken from
 * values in a fixed order. Any camp other than FOREST gets the seaside art.
 */
using UnityEngine;

public class UICampInfoBox : MonoBehaviour
{
    [SerializeField] private UISprite _imgCampFlag;
    [SerializeField] private UISprite _imgCampEmblem;

    [SerializeField] private UILabel _txtDoubt;
    [SerializeField] private UILabel _txtFame;
    [SerializeField] private UILabel _txtMaxCapacity;
    [SerializeField] private UILabel _txtRoomCount;
    [SerializeField] private UILabel _txtAmenityCount;

    public void InitUI(CampType camp, int[] values)
    {
        _imgCampFlag.spriteName
            = camp == CampType.FOREST 
                ? "preparing_campflag_forest" 
                : "preparing_campflag_seaside";
        _imgCampEmblem.spriteName
            = camp == CampType.FOREST
                ? "preparing_campemblem_forest"
                : "preparing_campemblem_seaside";

        // values needs at least five entries in this order: doubt (shown as a percentage, so 12
        // becomes "12%"), fame, maximum capacity, room count and amenity count.
        _txtDoubt.text = string.Format("{0}%", values[0]);
        _txtFame.text = string.Format("{0}", values[1]);
        _txtMaxCapacity.text = string.Format("{0}", values[2]);
        _txtRoomCount.text = string.Format("{0}", values[3]);
        _txtAmenityCount.text = string.Format("{0}", values[4]);
    }
}
