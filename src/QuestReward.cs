/*
 * Base for quest rewards: Init copies the table row, sets the target camp from _value02, and
 * parses _value01 as the displayed result number. The Ready/Done state makes each reward run at
 * most once. ConvertLowDataToValue passes plain values through, or treats values marked "(s)" as
 * the name of a method on this instance and uses that method's return value. Subclasses override
 * ExecuteQuestReward to apply their effect before marking themselves Done.
 */
using UnityEngine;
using System;
using System.Reflection;

public class QuestReward
{
    protected int _uid;
    protected string _uName;

    protected QuestRewardType _qRewardType;
    protected string _value01;
    protected string _value02;

    protected string _iconName;

    protected CampType _targetCamp;

    protected string _descForToolTip;
    protected int _resultParam;

    protected QuestRewardState _state;

    protected Quest _refQuest;

    public string IconName { get { return _iconName; } }
    public string QuestResultParam { get { return TextEffect.AddPlusSign(_resultParam); } }
    public string L10N_DescForToolTip { get { return Localization.Get(_descForToolTip); } }

    public virtual QuestReward Init(QuestRewardData baseData, Quest refQuest)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;

        _qRewardType = baseData.qRewardType;
        _value01 = baseData.value01;
        _value02 = baseData.value02;

        _iconName = baseData.icon;

        _descForToolTip = baseData.descForToolTip;

        _state = QuestRewardState.Ready;

        _refQuest = refQuest;

        // The camp code in _value02 goes through the same "(s)" conversion first, so it may also
        // come from a method. Any code that is not mapped becomes NONE.
        _targetCamp = ConvertForCamptype(ConvertLowDataToValue(_value02).Item1);

        // A non-numeric _value01, such as a "(s)" method name, leaves _resultParam at 0.
        int.TryParse(_value01, out _resultParam);

        return this;
    }

    public virtual void ExecuteQuestReward()
    {
        // A reward that is not Ready does nothing, so repeated calls cannot apply it twice.
        if(_state != QuestRewardState.Ready)
        {
            return;
        }


        _state = QuestRewardState.Done;
    }
    public virtual void DefinesUndefinedCamp(CampType targetCamp)
    {
        _targetCamp = targetCamp;
        // Adds 'f' for mountain and 's' for any other camp to the icon name. Each call adds one
        // more character.
        _iconName += (targetCamp == CampType.MOUNTAIN ? 'f' : 's');
    }



    protected (string,bool) ConvertLowDataToValue(string origin)
    {
        // Only the reward's own two value strings are accepted. Any other input gives (null,
        // false).
        if(origin!=_value01 && origin!=_value02)
        {
            return (null, false);
        }

        string result = "";
        bool included = false;

        if(origin.Contains("(s)"))
        {
            // Drops the first three characters, so a value such as "(s)Name" calls the instance
            // method Name with no arguments and casts its result to string.
            string funcName = origin.Substring(3);

            var method = this.GetType().GetMethod(funcName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            result = (string)method.Invoke(this, null);
            included = true;
        }
        else
        {
            result = origin;
        }

        return (result, included);
    }

    protected CampType ConvertForCamptype(string origin)
    {
        // "0" maps to MOUNTAIN, "1" to SEASIDE, "98" to ALL_OnlyForSpawn, and anything else to
        // NONE.
        switch(origin)
        {
            case "0":
                {
                    return CampType.MOUNTAIN;
                }
            case "1":
                {
                    return CampType.SEASIDE;
                }
            case "98":
                {
                    return CampType.ALL_OnlyForSpawn;
                }
            default:
                {
                    return CampType.NONE;
                }
        }
    }
    protected int CurTurn
    {
        get
        {
            // In free mode, the turn counter within the week is used instead of the stage turn
            // count.
            if(!StageView.Instance.IsFreeMode)
            {
                return StageManager.Instance.TurnCount;
            }
            else
            {
                return FM_StageManager.Instance.TurnCountOnWeek;
            }
        }
    }
}
