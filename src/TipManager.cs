
/*
 * Builds a list of tips from the table rows for a departure and destination view pair, then picks
 * one at random from those whose condition holds. GetTip reloads the shared static list on every
 * call through LoadData. LoadData replaces the list only when the table returns rows, so an empty
 * lookup leaves the previous list in place. Each row's type1 decides which single condition field
 * of its Tip is filled; the other fields keep the constructor's sentinels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

//--------------------------------------

public class Tip
{
    // 팁 정보
    public string uName;
    public string[] tipTexts;

    // 팁 표시에 필요한 조건 정보

    public int minWeekCount; //없을 시 -1
    public int maxWeekCount; //없을 시 -1
    public string conditionSkill; //없을 시 ""
    public string conditionEvent; //없을 시 ""
    public bool isAlwaysIncluded;


    /// <summary>
    /// Week bounds of -1 and empty names mark a condition as unused, so a row of another condition
    /// type keeps them.
    /// </summary>
    public Tip()
    {
        uName = "";
        minWeekCount = -1;
        maxWeekCount = -1;
        conditionSkill = "";
        conditionEvent = "";
        isAlwaysIncluded = false;
    }
}

public class TipManager
{
    //  테이블의 값을 모두 담아서 가지고 있음 : 매주차마다 불러옴

    private static List<Tip> _tips = null;

    //--------------------------------------

    public static Tip GetTip(ViewType departure, ViewType destination)
    {
        LoadData(departure, destination);   //Load만 별도로

        // The load check runs before the view check, so a title view with no data also logs the
        // failure.
        if (_tips == null || _tips.Count == 0)
        {
            Debug.Log("Loading Tip Data was failed.");
            return null;
        }
        // The title view never gets a tip, even when data loaded.
        if (departure == ViewType.TitleView)
        {
            return null;
        }


        int index = GetSatisfiedIndexRandomly();
        if (index != -1)
        {
            return _tips[index];
        }

        return null;
    }

    public static void ClearTips()
    {
        // A list that was never loaded stays null; a loaded list is emptied in place.
        if (_tips == null) return;

        for (int i = _tips.Count - 1; i >= 0; i--)
        {
            var element = _tips[i];
            _tips.RemoveAt(i);
        }
    }

    private static void LoadData(ViewType departure, ViewType destination)
    {
        List<TipData> datas = TableDataManager.Instance.FindTipData(departure, destination);
    
        if(datas == null || datas.Count == 0) { return; }


        List<Tip> newTips = new List<Tip>();

        for (int i = 0; i < datas.Count; i++)
        {
            Tip tip = new Tip();
            tip.uName = datas[i].uName;
            tip.tipTexts = SplitDescription(datas[i].strDesc);

            switch (datas[i].type1)
            {
                case TipConditionType.WEEK_COUNT:
                    // For example, "3~5" gives weeks 3 to 5 and "4" gives weeks 4 to 4.
                    var (minWeek, maxWeek) = SplitRange(datas[i].param1);
                    tip.minWeekCount = minWeek;
                    tip.maxWeekCount = maxWeek;
                    break;
                case TipConditionType.HAS_SKILL:
                    tip.conditionSkill = datas[i].param1;
                    break;
                case TipConditionType.HAS_EVENT:
                    tip.conditionEvent = datas[i].param1;
                    break;
                case TipConditionType.ALL:
                    tip.isAlwaysIncluded = true;
                    break;
            }

            newTips.Add(tip);
        }

        // The new list replaces the shared one wholesale; Tip objects from an earlier load are not
        // reused.
        _tips = newTips;
    }

    private static (int, int) SplitRange(string text)
    {
        int min, max;
        // Any split other than exactly two parts takes the single-value branch, so "1~2~3" gives
        // (1, 1); non-numeric text makes int.Parse throw.
        string[] rangeTexts = text.Split('~');

        if (rangeTexts.Length == 2)
        {
            min = int.Parse(rangeTexts[0]);
            max = int.Parse(rangeTexts[1]);
        }
        else
        {
            // 'a' == 'a~a'
            min = max = int.Parse(rangeTexts[0]);
        }

        return (min, max);
    }

    private static string[] SplitDescription(string text)
    {
        // The table stores separators as the two characters backslash and t. Converting them first
        // lets one Split turn "a\tb" into two tip texts.
        text = text.Replace("\\t", "\t");
        return text.Split('\t');
    }

    private static int GetSatisfiedIndexRandomly()
    {
        List<int> satisfiedIndexList = new List<int>();

        for (int i = 0; i < _tips.Count; i++)
        {
            var tip = _tips[i];

            // Always-included tips are added before any mode check, so they count in free mode
            // too.
            if (tip.isAlwaysIncluded)
            {
                satisfiedIndexList.Add(i);
                continue;
            }
            else if (StageView.Instance != null && StageView.Instance.IsFreeMode)
            {
                // In free mode the loop stops at the first tip that is not always-included, so
                // only always-included tips ahead of it can be chosen.
                break;
            }
            else if (RecordDataManager.Instance != null || (StageView.Instance != null && !StageView.Instance.IsFreeMode))
            {
                // The week range, the event and the equipped skill are tried in that order, and
                // any one match adds the tip once.
                if (tip.minWeekCount <= RecordDataManager.Instance.CurStageNum
                    && RecordDataManager.Instance.CurStageNum <= tip.maxWeekCount)
                {
                    satisfiedIndexList.Add(i);
                }
                else if (RecordDataManager.Instance.IsOccuredEvent(tip.conditionEvent))
                {
                    satisfiedIndexList.Add(i);
                }
                else if (RecordDataManager.Instance.EquippedMoveSkillUNames.Contains(tip.conditionSkill)
                    || RecordDataManager.Instance.EquippedBattleSkillUNames.Contains(tip.conditionSkill))
                {
                    satisfiedIndexList.Add(i);
                }
            }
        }

        if (satisfiedIndexList.Count == 0)
        {
            return -1; // 조건에 맞는 팁이 없음
        }

        // The integer Random.Range excludes its upper bound, so three candidates give an index of
        // 0, 1 or 2.
        int randomValue = UnityEngine.Random.Range(0, satisfiedIndexList.Count);
        return satisfiedIndexList[randomValue];
    }
}
