using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Row describing one department ability.
/// </summary>
[Serializable]
public class DeptAbilityData
{
    public int uid; 
    public string uName; // 기능 명칭
    public string strName; // 어빌리티 명칭
    public string strDesc; // 어빌리티 설명
    public DeptType deptType; // 소속부서

    public string deWisp0;
    public string deWisp1;
    public string deWisp2;
}
