using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Response item for a happening: up to four costs, the ability levels needed, and the O and B
/// result effects.
/// </summary>
[Serializable]
public class HappeningItemData
{
    public int uid;
    public string uName;
    public CampType campType;

    //// REQUIRE 

    // BONUS_1
    public CostType costType1;
    public int costValue1;

    // BONUS_2
    public CostType costType2;
    public int costValue2;

    // BONUS_3
    public CostType costType3; 
    public int costValue3;

    // BONUS_4
    public CostType costType4;
    public int costValue4;


    public AbilityType needsAbilType;
    /// <summary>
    /// The bonus needs abilLvBonus, which is separate from the level needed to handle the case
    /// normally.
    /// </summary>
    public int abilLvCope; // 일반 사건 대응에 필요한 능력 수준

    public int abilLvBonus; // 보너스 효과 발동에 필요한 능력 수준


    // 아이템 갖고 간 이후 기간
    public bool needTrip; // 필요 출근 여부
    public string duration;
    public sbyte wtOccurO;
    public string hpnEffects; // O 결과 실행함
    
    public string resultEvent;
    public string hpnEffectsB; // B 결과 실패함
    public string resultEventB;

    // ADD O_BONUS
    public string bonusHpnEffect; // O결과 보너스 대응 추가
    public bool isNoResult;
    public string strChoice;

    public string strResult;
}
