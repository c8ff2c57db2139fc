/*
 * Serializable row for one quest reward: its type, two string values, tooltip text and an icon.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class QuestRewardData
{
    public int uid;
    public string uName;

    public QuestRewardType qRewardType;
    public string value01;
    public string value02;

    public string descForToolTip;
    public string icon;
}
