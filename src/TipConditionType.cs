/// <summary>
/// The first three are implicitly 0, 1 and 2, and ALL is set apart at 99.
/// </summary>
public enum TipConditionType
{
    WEEK_COUNT,                // 특정 일차에 등장
    HAS_SKILL,                 // 특정 스킬 보유
    HAS_EVENT,                 // 특정 날개 이벤트 발생 완료 
    ALL = 99                   // 무조건 등장
}
