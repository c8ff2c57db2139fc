/*
 * Holds a simple event entry and tests whether it may be drawn in a given week. One number in
 * weekCond means that week onward, and two numbers form an inclusive range.
 */
using UnityEngine;
using UnityEngine.Playables;

public class SimpleEventItemData
{
    public string uName;
    public CampType campType;
    public bool isPositive;

    public string weekCond;
    public string strDesc;// "❯❯";
    public string hpnEffects;


    public bool IsDrawble(sbyte weekCount)
    {
        // Text that splits into three or more parts returns false.
        var strWeek = weekCond.Split(DIConstants.SeperatorForScope);
        if (strWeek.Length == 1)
        {
            // If the text does not parse, condWeek stays 0.
            sbyte.TryParse(strWeek[0], out sbyte condWeek);

            return condWeek <= weekCount;
        }
        else if (strWeek.Length == 2)
        {
            sbyte.TryParse(strWeek[0], out sbyte condMin);
            sbyte.TryParse(strWeek[1], out sbyte condMax);

            // Bounds given in reverse, for example 5 and 2, become the range 2..5.
            if (condMin > condMax)
            {
                sbyte swap = condMax;
                condMax = condMin;
                condMin = swap;
            }

            if (weekCount < condMin)
                return false;
            if (weekCount > condMax)
                return false;
            else
                return true;
        }
        else
            return false;
    }

}
