using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Theme row with names for up to ten weeks.
/// </summary>
[Serializable]
public class FM_ThemeInfoData
{
    public int uid;  // id
    public string uName; // 이름 및 구분
    public int themeNo; // 1~24 

    public string strTitle; // 월 제목 1~10

    public string week01Names; // 주차별 교육명칭
    public string week02Names; // 주차별 교육명칭
    public string week03Names; // 주차별 교육명칭
    public string week04Names; // 주차별 교육명칭
    public string week05Names; // 주차별 교육명칭
    public string week06Names; // 주차별 교육명칭
    public string week07Names; // 주차별 교육명칭
    public string week08Names; // 주차별 교육명칭
    public string week09Names; // 주차별 교육명칭
    public string week10Names; // 주차별 교육명칭

    public string fmThemeGoals; // 목표 조각

    /// <summary>
    /// Takes a week from 1 to 10. Any other number returns null, so callers must check for null.
    /// </summary>
    public string GetWeekNames(int weekNum)
    {
        switch (weekNum)
        {
            case 1:
                return week01Names;
            case 2:
                return week02Names;
            case 3:
                return week03Names;
            case 4:
                return week04Names;
            case 5:
                return week05Names;
            case 6:
                return week06Names;
            case 7:
                return week07Names;
            case 8:
                return week08Names;
            case 9:
                return week09Names;
            case 10:
                return week10Names;
            default:
                return null;
        }
    }
}
