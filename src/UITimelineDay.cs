/*
 * Drives one day slot of the timeline: its background sprite, weather icon and tint, a
 * simple-event marker with a particle attractor, and the UITimelineTurn children it resets.
 * InitDay prepares the slot for a day, SetState moves it between display states, and OnHover shows
 * a tooltip with the stored day number.
 */
using UnityEngine;

public class UITimelineDay : MonoBehaviour
{
    [SerializeField] private UISprite _imgDayBg = null;
    [SerializeField] private UISprite _imgWeather = null;
    [SerializeField] private Color _weatherIconColorPassed;
    [SerializeField] private Color _weatherIconColorNext;
    [SerializeField] private UITimelineTurn[] _turnList = null; // return all turns, UITimelineDay is refrenced from UITimelineTurn.

    [SerializeField] private UITimelineCellEventItem _simpleEvent;
    [SerializeField] private UIParticleAttractor _simpleEventAttracter;

    private int _refDay;
    public int RefDay => _refDay; // get

    private int CurDayOnWeek
    {
        get
        {
            // Free mode reads the day count within the week from FM_StageManager; otherwise it
            // reads the stage's day count.
            return StageView.Instance.IsFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;
        }
    }


    public void InitDay(int dayCount)
    {
        // The weather index is dayCount - 1 + CurDayOnWeek, e.g. dayCount 1 with CurDayOnWeek 3
        // looks up index 3; _refDay is set only after this lookup.
        _imgWeather.spriteName = WeatherManager.Instance.FindWeatherIconName(dayCount - 1 + CurDayOnWeek);
        SetSimpleEvent(false);
        SetState(0);
        _refDay = dayCount;
    }


    /// <summary>
    /// 0 pairs the dimmed background with the next-day tint, 1 pairs the progressed background with
    /// the passed tint, and 2 is 1 with the attractor turned on; any other value changes nothing.
    /// </summary>
    public void SetState(int nState)
    {
        switch (nState)
        {
            case 0:
                _imgDayBg.spriteName = "hud_timeline_day_dimmed";
                _imgWeather.color = _weatherIconColorNext;
                _simpleEventAttracter.enabled = false;
                break;
            case 1:
                _imgDayBg.spriteName = "hud_timeline_day_progressed";
                _imgWeather.color = _weatherIconColorPassed;
                _simpleEventAttracter.enabled = false;
                break;
            case 2:
                _imgDayBg.spriteName = "hud_timeline_day_progressed";
                _imgWeather.color = _weatherIconColorPassed;
                _simpleEventAttracter.enabled = true;
                break;
            default:
                break;
        }
    }

    public void ResetDay()
    {
        SetState(0);
        // After a reset the hover tooltip reads "Day 0".
        _refDay = 0;
        foreach (var child in _turnList)
        {
            child.ResetTurn();
        }
    }

    public UITimelineTurn[] GetTimelineTurns()
    {
        // Returns the serialized array itself, so callers share it with this slot.
        return _turnList;
    }

    public void SetSimpleEvent(bool isActive)
    {
        if (isActive)
        {
            _simpleEvent.gameObject.SetActive(true);
        }
        else
        {
            _simpleEvent.gameObject.SetActive(false);
        }
    }

    public void OnHover(bool isOver)
    {
        if (isOver)
        {
            CommonToolTip.Instance.Show("Day " + _refDay, transform.position);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }
}
