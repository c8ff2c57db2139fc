/// <summary>
/// One weekly reward table row: its pool and draw group, its effect type and two parameters, and
/// its per-difficulty token prices; Cost falls back to the easy price for unrecognised difficulty
/// values.
/// </summary>
public class FM_WeeklyRewardData
{
    public int uid;
    public string uName;

    public bool isLocked;
    public short drawGroup;

    public CampType camp;

    public WrCompoType wrType;
    public int wrParam1;
    public int wrParam2;

    public byte costE;
    public byte costN;
    public byte costH;

    public string cardIllust;
    public string effectIconName;


    public byte Cost(int intDiff)
    {
        switch ((DifficultyType)intDiff)
        {
            case DifficultyType.EASY: return costE;
            case DifficultyType.NORMAL: return costN;
            case DifficultyType.HARD: return costH;
            default: return costE;
        }
    }
}
