/*
 * Moves the favor of the staying visitor named by the parent case's UnitSpawnID by one step; it
 * does nothing when the case has no spawn ID or that visitor is no longer staying.
 */
using UnityEngine;

public class HpnEffect_AdvFavor : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
    }

    public override void ExecuteHpnEffect()
    {
        if(string.IsNullOrEmpty(_parentHpnItem.ParentHpnCase.UnitSpawnID))
        {
            return;
        }

        CharacterInStage targetAdventurer = CharacterManager.Instance.FindVisitorInStaying(_parentHpnItem.ParentHpnCase.UnitSpawnID);
        if (targetAdventurer == null)
        {
            return;
        }

        int.TryParse(_param1, out int favorScore);
        // Any other value is pushed to ±1: 5 becomes 1, while 0 or an unparsable param (TryParse
        // gives 0) becomes -1.
        if (favorScore != 1 && favorScore != -1)
        {
            // 강제적용
            favorScore = favorScore > 1 ? 1 : -1;
            Debug.Log($"Forced Change {_resultValue} To {favorScore}");
        }

        // 특별: 특정 발동만 처리되어야 하니 FromHpnCase 강제
        targetAdventurer.AddFavorScoreByUniqueAdvHpn((sbyte)favorScore, _parentHpnItem.ParentHpnCase.UName);
    }
}
