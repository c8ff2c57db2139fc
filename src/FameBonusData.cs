using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Fame bonus row, filtered by camp and fame tier. Params A to C are read according to fbType.
/// </summary>
[Serializable]
public class FameBonusData
{
    public int uid;
    public string uName;         

    public CampType camp;
    // 평판 누계량 필터
    public FameTier fTier;
    public sbyte fameCrit;

    // 기능 타입
    public FameBonusType fbType;
    // 파라메터
    public sbyte paramA;
    public sbyte paramB;
    public sbyte paramC;

    // 기타 참조용 내용
    public string strName;
    public string strDesc;
}
