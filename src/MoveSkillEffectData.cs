using UnityEngine;


/// <summary>
/// Effect of a move skill: which units it picks, which tiles it hits, and its parameters.
/// </summary>
[System.Serializable]
public class MoveSkillEffectData
{
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용

    public MSkillEffectType effectType;
    public MSE_PickUnitType pickUnitType;
    public MSE_OccurTileType occurTileType;
    public string supFxName; // VFX 파일명

    public bool isReferAreaRT; // 참조 RT용
    public int supDuration;
    public string supParam; // LIST
    public int effParam; // SINGLE
    public string strSupComments; // String format supplement description
}
