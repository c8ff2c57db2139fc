/*
 * Runs a side-effect method on this reward, named in _value01 after a "(s)" marker. Any return
 * value is ignored.
 */
using UnityEngine;

public class QuestReward_Etc : QuestReward
{
    public override void ExecuteQuestReward()
    {
        if (_state != QuestRewardState.Ready)
        {
            return;
        }

        // Without the marker, the reward stays Ready and nothing runs.
        if (!_value01.Contains("(s)"))
        {
            Debug.Log("Error - Invalid value for etc hpn.");
            return;
        }

        string funcName = _value01.Substring(3);

        var method = this.GetType().GetMethod(funcName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        method.Invoke(this, null);

        _state = QuestRewardState.Done;
    }
}
