using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Row of a department effect. How value1 and value2 are read depends on deptEffectType.
/// </summary>
[Serializable]
public class DeptEffectData
{
    public int uid;  // id
    public string uName; // 이름 및 구분
    public DeptType deptType;  // Dept 타입 필터 우선
    public DeptEffectType deptEffectType;

    // 파라메터
    public string value1;
    public string value2;

}
