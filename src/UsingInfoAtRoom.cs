public struct UsingInfoAtRoom
{
    public string buildID;                 // 방 == 빌드포스 타입

    public short totalCharge;
    public short charge;

    public short tip;
    public bool  hasDoubleTip;

    /// <summary>
    /// This is a byte, unlike the sbyte varFame in UsingInfoAtFacil, so it cannot hold negative
    /// values.
    /// </summary>
    public byte varFame;
    public sbyte varDoubt;

    public sbyte varAbilOper;
    public sbyte varAbilServ;
    public sbyte varAbilFood;

    /* 발생 에이전트 */
    public bool isOccurHpn;                 // 우발적으로 발생되한 인물 인지
    public bool isCheckIn;                  // 투숙 중
    public bool isFavorite;
}
