/// <summary>
/// Outside free mode only, turns on the collection memento flag whose index comes from param1, with
/// 0 when it does not parse. Its tooltip formats the staying visitor's name into the localized
/// description, leaving it blank when that visitor is not found.
/// </summary>
public class HpnEffect_AdvGift : HappeningEffect
{
    public override void Init(HappeningItem parentHpnItem, HappeningEffectData baseData)
    {
        base.Init(parentHpnItem, baseData);
    }

    public override void ExecuteHpnEffect()
    {
        if (StageView.Instance.IsFreeMode)
        {
            return;
        }

        // PIECE_4.2-->
        int.TryParse(_param1, out int targetMementoIndex);
        RecordDataManager.Instance.TurnOnColMementoFlag(targetMementoIndex);
        // <--PIECE_4.2
    }

    public override string L10N_DescForToolTip
    {
        get
        {
            CharacterInStage targetAdventurer = CharacterManager.Instance.FindVisitorInStaying(_parentHpnItem.ParentHpnCase.UnitSpawnID);
            return string.Format(Localization.Get(_descForToolTip), targetAdventurer?.CharName);
        }
    }
}
