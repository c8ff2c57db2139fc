/*
 * Serializable row for a monthly goal: category, group, open week, a condition type, and one check
 * parameter string for each difficulty.
 */
using System;

[Serializable]
public class MonthlyGoalData
{
    // MAIN COLUMN
    public int uid;
    public string uName;

    public MgCategory category;

    public int groupIndex;
    public string strDesc;
    public string strCondition;
    public byte openWeek;     
    // 평가 조건
    public MgCondType conditionType;
    public string checkParamEasy;
    public string checkParamNormal;
    public string checkParamHard;
    public byte rewardNum;
}
