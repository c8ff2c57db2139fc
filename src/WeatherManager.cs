using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The week's weather, one entry per day from the week's weathersEachDay (weather uNames such as
/// w_rain_lv1). Days are 1-based. A plain object: the static field keeps it across scene loads.
/// </summary>
public class WeatherManager
{
    private static WeatherManager _instance;
    public static WeatherManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WeatherManager();
            }
            return _instance;
        }
    }

    private readonly List<string> _weatherNamesEachDay = new List<string>();

    private bool IsFreeMode => StageView.Instance.IsFreeMode;
    private int CurDayOnWeek => IsFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;

    public WeatherType WeatherTypeOnThisTurn
    {
        get
        {
            WeatherData data = FindWeatherData(CurDayOnWeek);
            return data != null ? data.weatherType : WeatherType.NONE;
        }
    }

    public string WeatherIconNameOnThisTurn => FindWeatherIconName(CurDayOnWeek);

    /// <summary>
    /// Reads the current week's weathers; the stage managers call it once the week data is set.
    /// </summary>
    public void Init()
    {
        _weatherNamesEachDay.Clear();
        WeekInitData weekData = IsFreeMode ? FM_StageManager.Instance.CurWeekInitData : StageManager.Instance.CurWeekInitData;
        if (weekData == null || string.IsNullOrEmpty(weekData.weathersEachDay)) return;

        foreach (string weatherName in weekData.weathersEachDay.Split(DIConstants.SeparatorChar))
        {
            _weatherNamesEachDay.Add(weatherName.Trim());
        }
    }

    /// <summary>
    /// Table names are trimmed to the sprite suffix, e.g. w_rain_lv1 gives icon_weather_rain. A day
    /// outside the week gives an empty name.
    /// </summary>
    public string FindWeatherIconName(int day)
    {
        string weatherName = FindWeatherName(day);
        if (string.IsNullOrEmpty(weatherName)) return "";

        if (weatherName.StartsWith("w_")) weatherName = weatherName.Substring(2);
        int lvIndex = weatherName.LastIndexOf("_lv");
        if (lvIndex >= 0) weatherName = weatherName.Substring(0, lvIndex);
        return "icon_weather_" + weatherName;
    }

    /// <summary>
    /// Applies today's weather for this turn; each weather decides in SetupWeather what it does.
    /// </summary>
    public void CreateWeatherEffect()
    {
        WeatherData data = FindWeatherData(CurDayOnWeek);
        if (data == null) return;
        CreateWeather(data.weatherType).Init(data);
    }

    public void PlayWeatherEffectOnThisTurn()
    {
        WeatherType type = WeatherTypeOnThisTurn;
        if (IsFreeMode)
            FM_StageManager.Instance.PlayWeatherEffect(type);
        else
            StageManager.Instance.PlayWeatherEffect(type);
    }

    private string FindWeatherName(int day)
    {
        return day >= 1 && day <= _weatherNamesEachDay.Count ? _weatherNamesEachDay[day - 1] : null;
    }

    private WeatherData FindWeatherData(int day)
    {
        string weatherName = FindWeatherName(day);
        return string.IsNullOrEmpty(weatherName) ? null : TableDataManager.Instance.FindWeatherData(weatherName);
    }

    private static Weather CreateWeather(WeatherType type)
    {
        switch (type)
        {
            case WeatherType.SUNNY: return new Weather_Sunny();
            case WeatherType.RAINY: return new Weather_Rainy();
            case WeatherType.HEATWAVE: return new Weather_Heatwave();
            case WeatherType.LIGHTNING: return new Weather_Lightning();
            default: return new Weather();
        }
    }
}
