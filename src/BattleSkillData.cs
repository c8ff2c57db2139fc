using UnityEngine;

/// <summary>
/// Row of the battle skill table. Level only ever increases and is kept per skill, separate from
/// its group.
/// </summary>
public class BattleSkillData
{
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용
    public string strName; // 이름
    public string strDesc; // 설명
    public int unlockWeek;  // 언락주차
    public int groupID;    // 스킬그룹ID
    public int level; // 스킬레벨 독립적으로 유지되고 레벨 increase 만 있다.
    public SkillGeneratorType generatorType; // 스킬 패밀리타입
    public BSkillTargetType targetType; // 스킬타겟타입

    public bool isFriendly; // 아군대상스킬여부

    // 비용 + count + cooldown
    public CostType costType;
    /// <summary>
    /// costValue is the amount spent only when costType is ASP, CASH or MP, in that order of
    /// columns.
    /// </summary>
    public int costValue; // 비용타입인  ASP/CASH/MP 인 경우에만 실제 소모 수치가 순서대로 들어간다

    public int cooldown; // 일정기간 사용 불가 - move skill 에서의 objLife 아님
    public int numOfUse; // 생성되는 객체 개수

    // 적용 지속 = Object Life
    public int costDuration;
    // VFX는 duration 으로 같이 관리되므로 별도의 지속시간 설정이 필요하지는 않다

    // 스킬 이펙트 
    public string effects;

    // 오브젝트 그리드 타겟 프리셋 & 연출
    public string areaFX;

    // 카드 사진
    public string cardImgIcon;
}
