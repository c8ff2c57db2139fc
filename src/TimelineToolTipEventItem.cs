/*
 * Fills one tooltip row with an event name, an icon sprite name and cost text, then activates it;
 * a null or empty cost hides the cost label instead of showing it blank.
 */
using UnityEngine;

public class TimelineToolTipEventItem : MonoBehaviour
{
    public UILabel _eventText;
    public UISprite _iconImg;
    public UILabel _wispCost;

    public void Init(string eventName, string iconName, string wispCost)
    {
        _eventText.text = eventName;
        _iconImg.spriteName = iconName;
        if (string.IsNullOrEmpty(wispCost))
        {
            _wispCost.gameObject.SetActive(false);
        }
        else
        {
            _wispCost.text = wispCost;
            _wispCost.gameObject.SetActive(true);
        }
        
        gameObject.SetActive(true);
    }
}
