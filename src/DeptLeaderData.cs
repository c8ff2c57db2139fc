/*
 * Serializable table row for a department leader: its leader type, four ability-tree name strings
 * held as text, and two image file names.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class DeptLeaderData
{
    public int uid;
    public string uName;
    public string strName;

    public DeptLeaderType leaderType;

    // SKILL #DeptAbilityData.uName
    public string deAbiTreeAtMkt;
    public string deAbiTreeAtScr;
    public string deAbiTreeAtFcl;
    public string deAbiTreeAtSvc;

    public string tokenImage; // 프로필사진
    public string bodyImage; // 카드내 이미지
}
