/*
 * Serializable row for a stage event, with scope strings for turn, row and lane and a
 * separator-joined list of object names. The Target properties parse these strings on every read
 * and return a new random pick each time, so two reads can differ. A caller that needs one stable
 * value must store it. Each scope must hold at least two integers split by SeparatorChar.
 */
using System;
using UnityEngine;


[Serializable]
public class StageSpecEventData
{
    // MAIN COLUMN
    public int uid;
    public string uName;
    public string stageCode;
    public string innEventCode;
    public string noticeEvent;
    public StageEventType eventType;
    public bool isSpecial;

    //// CONDITIONS
    public CampType campType;
    public string turnScope;
    public string rowScope;
    public string laneScope;
    public string objNames;
    public int objCount;

    //// VALUES
    public string value1;
    public string value2;

    public int TargetTurn {
        get {
            string[] strs = turnScope.Split(DIConstants.SeparatorChar);
            int[] nums = { int.Parse(strs[0]), int.Parse(strs[1]) };
           // The int overload of Random.Range excludes its max, so the +1 makes both ends
           // inclusive. Reversed bounds such as 7 and 3 still give 3..7.
           return UnityEngine.Random.Range(Math.Min(nums[0], nums[1]), Math.Max(nums[0], nums[1])+1);
        }
    }
    public int TargetRow
    {

        get {
            string[] strs = rowScope.Split(DIConstants.SeparatorChar);
            int[] nums = { int.Parse(strs[0]), int.Parse(strs[1]) };
            return UnityEngine.Random.Range(Math.Min(nums[0], nums[1]), Math.Max(nums[0], nums[1])+1);
        }
    }
    public int TargetLane
    {
        get
        {
            string[] strs = laneScope.Split(DIConstants.SeparatorChar);
            int[] nums = { int.Parse(strs[0]), int.Parse(strs[1]) };
            return UnityEngine.Random.Range(Math.Min(nums[0], nums[1]), Math.Max(nums[0], nums[1]) + 1);
        }
    }

    public string ObjNamesForStageInfoCard {        
        get {
            // Returns only the first name in the list.
            return objNames.Split(DIConstants.SeparatorChar)[0];       
        }
    }

    public string[] TargetObjNames {
        get {
            string[] strs = objNames.Split(DIConstants.SeparatorChar);
            // When objCount is 0, every name comes back in listed order with no shuffling.
            if (objCount == 0)
                return strs;

            var idxes = new int[strs.Length];            
            int swap, randIdx;

            for (int i = 0; i < idxes.Length; i++)
            {
                idxes[i] = i; // idx와 val을 일대일로 묶어서 뒤집기 해서 최대한 셔플되게 한다
            }
            // Fisher-Yates shuffle of the indices: Random.Range(i, Length) picks a slot from i up
            // to the last index.
            for (int i = 0; i < idxes.Length; i++) {
                randIdx = UnityEngine.Random.Range(i, idxes.Length);
                swap = idxes[i];
                idxes[i] = idxes[randIdx];
                idxes[randIdx] = swap;
            }
            string[] strRet = new string[objCount];
            
            // Takes the first objCount shuffled indices, so no name is picked twice. For example,
            // four names with objCount 2 give two different entries.
            for (int i = 0; i < objCount; i++)
            {
                strRet[i] = strs[idxes[i]];
            }
            return strRet;
        }
    }

}
