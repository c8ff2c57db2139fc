/*
 * Serializable table row tying a department and a required leader type to five effect strings, all
 * kept as unparsed text.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class DeptAbilityTreeData
{
    public int uid;
    public string uName; // 기능 명칭
    public string leaderType; // leader required
    public DeptType deptType; // 소속부서


    public string effect01;
    public string effect02;
    public string effect03;
    public string effect04;
    public string effect05;
}
