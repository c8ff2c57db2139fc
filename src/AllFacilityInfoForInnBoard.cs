/// <summary>
/// One camp's expected daily totals for the inn board, as InnTileManager.GetFacilityInfoStruct sums
/// them over the rooms and facilities on the board.
/// </summary>
public struct AllFacilityInfoForInnBoard
{
    public int TotalBedNum;
    public int TotalIncomeInDay;
    public int TotalFameInDay;
    public int TotalAbilExpOperOnDay;
    public int TotalAbilExpServOnDay;
    public int TotalAbilExpFoodOnDay;

    /// <summary>
    /// Each facility's happening-case info joined by DIConstants.SeparatorChar.
    /// </summary>
    public string AllHpnCaseDataInfos;
}
