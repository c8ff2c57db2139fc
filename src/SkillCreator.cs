/*
 * Builds skills and their effects for a stage. Each skill factory takes a card object from the
 * stage's skill card list, initializes the skill with it, registers the skill with SkillManager
 * and then initializes the card with the skill; weather skills get no card. The effect factories
 * pick a concrete effect class from the data's effect type, call Init and cast to the requested
 * type.
 */
using UnityEngine;

public static class SkillCreator
{
    public static MoveSkill CreateInnMoveSkill(MoveSkillData baseData)
    {
        // Null data, or a failed card creation, yields null before any skill is registered.
        if (baseData == null) return null;

        UIMoveSkillCard prefabSkillCard = StageView.Instance.skillCardListForMoveAndBattle.CreateSkillCardObj();
        if (prefabSkillCard == null) return null;
        MoveSkill skillObj = new MoveSkill();
        skillObj.Init(baseData, prefabSkillCard);
        // Registration happens after Init, so SkillManager receives an initialized skill.
        SkillManager.Instance.AddMoveSkill(skillObj);
        prefabSkillCard.Init(skillObj);
        return skillObj;
    }


    /// <summary>
    /// Unlike the inn factory, which always takes a regular card, this one chooses the card kind
    /// from the data.
    /// </summary>
    public static MoveSkill CreateLeaderMoveSkill(MoveSkillData baseData)
    {
        if (baseData == null) return null;

        UISkillCardList skillCardList = StageView.Instance.skillCardListForMoveAndBattle;
        UIMoveSkillCard prefabSkillCard;
        // Only leader-generated data with a positive group ID uses the regular card, and any other
        // data gets the card from CreateSaraSkillCardObj.
        if (baseData.groupID > 0 && baseData.generatorType == SkillGeneratorType.Leader)
            prefabSkillCard = skillCardList.CreateSkillCardObj();
        else
            prefabSkillCard = skillCardList.CreateSaraSkillCardObj();

        if (prefabSkillCard == null) return null;
        // Same order as the inn factory: skill Init, then registration, then the card's Init.
        MoveSkill skillObj = new MoveSkill();
        skillObj.Init(baseData, prefabSkillCard);
        SkillManager.Instance.AddMoveSkill(skillObj);
        prefabSkillCard.Init(skillObj);
        return skillObj;
    }

    /// <summary>
    /// Inn and leader battle skills are built the same way, each with a battle card from
    /// CreateBattleSkillCardObj.
    /// </summary>
    public static BattleSkill CreateInnBattleSkill(BattleSkillData baseData)
    {
        if (baseData == null) return null;

        UIBattleSkillCard prefabSkillCard = StageView.Instance.skillCardListForMoveAndBattle.CreateBattleSkillCardObj();
        if (prefabSkillCard == null) return null;
        BattleSkill skillObj = new BattleSkill();
        skillObj.Init(baseData, prefabSkillCard);
        SkillManager.Instance.AddBattleSkill(skillObj);
        prefabSkillCard.Init(skillObj);
        return skillObj;
    }

    public static BattleSkill CreateLeaderBattleSkill(BattleSkillData baseData)
    {
        if (baseData == null) return null;

        UIBattleSkillCard prefabSkillCard = StageView.Instance.skillCardListForMoveAndBattle.CreateBattleSkillCardObj();
        if (prefabSkillCard == null) return null;
        BattleSkill skillObj = new BattleSkill();
        skillObj.Init(baseData, prefabSkillCard);
        SkillManager.Instance.AddBattleSkill(skillObj);
        prefabSkillCard.Init(skillObj);
        return skillObj;
    }


    public static MoveSkill CreateHpnMoveSkill(MoveSkillData baseData)
    {
        if (baseData.generatorType != SkillGeneratorType.Happening) return null;
        if (StageView.Instance.skillComponentsForHappening == null) return null;
        Debug.Log("해프닝 스킬 만들어질 때 고민하기");

        return null;
    }

    public static T CreateMSEffectForInnByHpn<T>(MoveSkillEffectData baseData, HappeningEffect hpnEffect) where T : MoveSkillEffect
    {
        if (baseData == null || hpnEffect == null) return null;
        GameObject stageObj = InnManagerOnStage.Instance.gameObject;

        Debug.Log("해프닝으로 인한 보조효과 적용해야 함");
        MoveSkillEffect_SupportInnStat hpnSkillEffect = new MoveSkillEffect_SupportInnStat();
        return hpnSkillEffect as T;
    }
    /// <summary>
    /// Weather skills have no card: Init gets null and no card is initialized, but the skill is
    /// still registered.
    /// </summary>
    public static MoveSkill CreateWeatherMoveSkill(MoveSkillData baseData)
    {
        // Data of any other generator type is rejected.
        if (baseData == null || baseData.generatorType != SkillGeneratorType.Weather) return null;
        MoveSkill skillObj = new MoveSkill();
        skillObj.Init(baseData, null);
        SkillManager.Instance.AddMoveSkill(skillObj);
        return skillObj;
    }

    /// <summary>
    /// Returns null for null inputs, for effect types without a case, and, through as, when the
    /// built effect isn't a T.
    /// </summary>
    public static T CreateMSEffect<T>(MoveSkillEffectData baseData, MoveSkill parentMoveSkill) where T : MoveSkillEffect
    {
        if (baseData == null || parentMoveSkill == null) return null;

        MoveSkillEffect newEffect = null;
        switch (baseData.effectType)
        {
            case MSkillEffectType.WARP_LOBBY :
                newEffect = new MoveSkillEffect_WarpToLobby();
                break;

            case MSkillEffectType.SUP_UNIT :
                newEffect = new MoveSkillEffect_SupportUnitStat();
                break;

            case MSkillEffectType.SUP_TILE :
                newEffect = new MoveSkillEffect_SupportTileStat();
                break;

            case MSkillEffectType.PAY_GOLD :
                newEffect = new MoveSkillEffect_PayGold();
                break;

            case MSkillEffectType.ROBBERY :
                newEffect = new MoveSkillEffect_Robbery();
                break;

            case MSkillEffectType.DEL_SKILL :
                newEffect = new MoveSkillEffect_Death();
                break;
            
            // Both doubt types share one class, which picks the sign of the change from
            // _effectType.
            case MSkillEffectType.INC_DOUBT:
            case MSkillEffectType.DEC_DOUBT:
                newEffect = new MoveSkillEffect_Doubt();
                break;

            case MSkillEffectType.INC_FAME:
                newEffect = new MoveSkillEffect_IncFame();
                break;

            case MSkillEffectType.LUCKYDRAW:
                newEffect = new MoveSkillEffect_LuckyDraw();
                break;

            default :
                break;
        }
        if (newEffect == null) return null;
        // Init receives the data and parent skill before the cast, so an unmatched T still returns
        // null after Init has run.
        newEffect.Init(baseData, parentMoveSkill);
        return newEffect as T;
    }
    
    /// <summary>
    /// Only SUP_UNIT data yields an effect here, and parentObj is only null-checked.
    /// </summary>
    public static T CreateMSEffectWhenCharacterSpawn<T>(MoveSkillEffectData baseData, GameObject parentObj) where T : MoveSkillEffect
    {
        if (baseData == null || parentObj == null) return null;

        MoveSkillEffect newEffect = null;
        switch (baseData.effectType)
        {
            case MSkillEffectType.SUP_UNIT :
                newEffect = new MoveSkillEffect_SupportUnitStat();
                break;

            default :
                break;
        }
        if (newEffect == null) return null;
        // Init gets a null parent skill, so this effect has no owning MoveSkill.
        newEffect.Init(baseData, null);
        return newEffect as T;
    }


    /// <summary>
    /// Maps four battle effect types to their classes. Other types, null data or a null parent
    /// skill return null, as does a result that isn't a T.
    /// </summary>
    public static T CreateBSEffect<T>(BattleSkillEffectData baseData, BattleSkill parentBattleSkill) where T : BattleSkillEffect
    {
        if (baseData == null || parentBattleSkill == null) return null;

        BattleSkillEffect newEffect = null;
        switch (baseData.effectType)
        {
            case BSkillEffectType.TAKEPART :
                newEffect = new BattleSkillEffect_TakePart();
                break;

            case BSkillEffectType.POLYMORPH :
                newEffect = new BattleSkillEffect_Polymorph();
                break;

            case BSkillEffectType.SUP_UNIT_BATTLE :
                newEffect = new BattleSkillEffect_SupportBTUnitStat();
                break;

            case BSkillEffectType.SUP_UNIT_BODY :
                newEffect = new BattleSkillEffect_SupportUnitStat();
                break;

            default :
                break;
        }
        if (newEffect == null) return null;
        newEffect.Init(baseData, parentBattleSkill);
        return newEffect as T;
    }

}
