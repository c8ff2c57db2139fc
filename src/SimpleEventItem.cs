/*
 * Builds an event that carries only a primary effect set, a description and a positivity flag.
 * Init marks it IN_PROGRESS immediately, and Result fires its effects.
 */
using UnityEngine;

public class SimpleEventItem : HappeningItem
{
    bool _isPositive;
    bool _occuredAtInn; //여관에서의 발생 여부
    string _strDesc; // 캡션 설명

    public string L10N_Desc => Localization.Get(_strDesc);
    public bool IsPositive => _isPositive;
    public bool OccuredAtInn => _occuredAtInn;

    public void Init(HappeningCase emptyParentCase, SimpleEventItemData baseData) //여관에서의 발생 - HpnEffect만 있는 SimpleEvent임
    {
        CommonInit(emptyParentCase, baseData);
        _state = HpnItemState.IN_PROGRESS;
    }
    void CommonInit(HappeningCase emptyParentCase, SimpleEventItemData baseData)
    {
        _uName = baseData.uName;
        _campType = baseData.campType;
        _isPositive = baseData.isPositive;
        _strDesc = baseData.strDesc;
        _parentHpnCase = emptyParentCase;
        _hpnEffects = FindHpnEffectsFromString(baseData.hpnEffects);
    }

    /// <summary>
    /// Skips the base state check, unit record and DONE transition, so every call fires the effects
    /// again.
    /// </summary>
    public override void Result()
    {
        ExecuteHpnEffects();
    }
}
