/*
 * Table row for one monthly theme: title, week names, rewards and rank goals. MontlyIncomeGoals
 * splits tributeGoals by SeperatorForSlash into one segment for each difficulty and parses the
 * chosen segment into a pair. GetTrophyUID maps a rank number to a trophy uid.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ThemeInfoData
{
    // MAIN COLUMN
    public int uid;  // id
    public string uName; // 이름 및 구분

    public int themeNo; // 1~24
    public int monthNo; // 1~12

    public string strTitle; // 월제목
    
    public ViewType prologueViewType;
    
    public string week01Name; // 주차별 이름
    public string week02Name; // 주차별 이름
    public string week03Name; // 주차별 이름
    public string week04Name; // 주차별 이름

    // REWARD : Grade순
    public int rewardToken;

    public int trophyB;
    public int trophyA;
    public int trophyS;


    //기타 목표
    public string monthlyGoals; // 목표 조각

    //가문 납부목표
    public int critRankB;
    public int critRankA;
    public int critRankS;

    public string tributeGoals;

    public (int, int) MontlyIncomeGoals(DifficultyType difficulty)
    {
        string[] strList = tributeGoals.Split(DIConstants.SeperatorForSlash);  

            // A difficulty other than the three listed keeps index 0, which is the easy segment.
            int idx = 0;
        switch (difficulty)
        {
            case DifficultyType.EASY:
                idx = 0;
                break;
            case DifficultyType.NORMAL:
                idx = 1;
                break;
            case DifficultyType.HARD:
                idx = 2;
                break;
        }
        // The first two numbers of the chosen segment form the returned tuple, and any further
        // numbers are ignored.
        string[] str = strList[idx].Split(DIConstants.SeparatorChar);
        return (int.Parse(str[0]), int.Parse(str[1]));
    }


    public int GetTrophyUID(int intRank)
    {
        switch ((ThemeRank)intRank)
        {
            case ThemeRank.RANK_S: return trophyS;
            case ThemeRank.RANK_A: return trophyA;
            // RANK_B and any unlisted rank value both return trophyB.
            case ThemeRank.RANK_B:
            default: return trophyB;
        }
    }
}
