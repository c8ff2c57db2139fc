using UnityEngine;

/// <summary>
/// Row of a move skill. delayTurn counts the turns from when an area is placed until it goes off.
/// </summary>
public class MoveSkillData
{
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용
    public string strName; // 이름
    public string strDesc; // 설명
    public int unlockWeek;  // 언락주차
    public int groupID;    // 스킬그룹ID
    public int level; // 스킬레벨 독립적으로 유지되고 레벨 increase 만 있다.
    public SkillGeneratorType generatorType; // 스킬 패밀리타입
    public MSkillTargetType targetType; // 스킬타겟타입
    public MSkillInstallType installType;

    // 비용 + count + cooldown
    public CostType costType;
    public int costValue;

    public int cooldown; // 일정기간 사용 불가 - move skill 에서의 objLife 아님
    public int numOfUse; // 생성되는 객체 개수
    public int rowSize;
    /// <summary>
    /// How long the area stays on the field. This is separate from cooldown.
    /// </summary>
    public int areaDuration; // 장판의 유지 지속 시간

    // 적용 지속 = Object Life
    public int delayTurn; // 장판판 생성 후 폭발할 때 까지 활성화 턴 개수

    // 스킬 이펙트 
    public string effects;

    // 오브젝트 그리드 타겟 프리셋
    public string areaFX;     // 연출 & 폭파용 버튼 컨셉 텍스쳐

    // 카드 사진
    public string cardImgIcon;

    public string objAnimation;
}
