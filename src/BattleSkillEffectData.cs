using UnityEngine;

/// <summary>
/// Row describing one effect of a battle skill and how its targets are picked.
/// </summary>
public class BattleSkillEffectData
{
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용

    public BSkillEffectType effectType;

    /// <summary>
    /// The pick type decides whether the string or the integer parameter is read.
    /// </summary>
    public BSE_PickType pickType; // 타겟픽션
    public string pickStrParam; // 문자열로 된 참조 파라메터
    public int pickIntParam; // 숫자로 된 참조 파라메터

    public string supFxName; // VFX 
    public string supEffParam; // String format supplement description
}
