/// <summary>
/// Value type: a change to charge made on a copy does not reach the stored entry.
/// </summary>
public struct UsingInfoAtFacil
{
    /* 시설 정보 */
    public string        buildID;

    public short         totalCharge;           // 시설 이용 가능 상태가 될 때, usageResult의 totalCharge값으로 설정
    public short         charge;                // charge가 totalCharge를 넘어서면 시설 이용 가능 상태가 됨. turnEnd 시 +1

    public bool          hasMoreCharge;         // (캐릭터의 시설 이용 과몰입 특성 효과 시) 사용 횟수 증가 하기에 증감 처리함

    /// <summary>
    /// A short holds -32768 to 32767, and sums past that wrap unless checked.
    /// </summary>
    public short         tip;
    public bool          hasDoubleTip;

    /* 호감도 */
    public sbyte         varFame
    ,                    varDoubt
    ;
    /* 시설 수행 능력 */
    public sbyte        varAbilOper;
    public sbyte        varAbilServ;
    public sbyte        varAbilFood;

    /* 발생 에이전트 */
    public bool         isOccurHpn;             // 우발적으로 발생되한 인물 인지
    public bool         isFavorite;
}
