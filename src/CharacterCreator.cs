/*
 * Builds character objects from Spine models loaded through CharacterResourceLoader, either as
 * stage characters (new or restored from a save) or as UI copies for battle, checkout and
 * today-log views. Every path first gets a model object and returns null if loading fails. For
 * Normal-grade characters it then applies a skin by name, falling back to "01" when the skeleton
 * data lacks that skin. Next it adds the matching component and initializes it. Stage characters
 * also get tile placement, controllers, support effects, quest marks, a HUD and an arrival
 * indicator, and are registered with CharacterManager. UI copies are instead parented under a
 * caller-given transform on a UI layer and are not registered.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public static class CharacterCreator
{
    #region Create for QuickLoad
    /// <summary>
    /// Restores a character from save data. The skin comes from saveInfo.skinName rather than the
    /// spawn data, and stats come from Init(spawnData, saveInfo). Unlike CreateCharacter, it never
    /// calls CalculatePathWhenSpawn.
    /// </summary>
    public static CharacterInStage CreateCharacterWhenQuickLoad(CharacterInitialInfo initInfo, SaveInfo_UnitStat saveInfo)
    {
        // A null model means the Spine data or base prefab failed to load, so no component or
        // registration happens and the caller gets null.
        GameObject spawnPrefab = CharacterResourceLoader.Instance.SpawnByResourceName(initInfo.spawnData.SpineName);
        if(spawnPrefab == null)
        {
            return null;
        }

        // Change Skin
        if (initInfo.spawnData.Grade == CharacterGrade.Normal)
        {
            // Only Normal-grade characters carry selectable skins, so other grades keep the
            // skeleton's default skin.
            Skeleton sk = spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton;

            // The lookup guards SetSkin. If the saved skin is missing, the skeleton falls back to
            // "01" and the spawn data is rewritten to match, so ThumbName then ends in "_skin01".
            if(sk.Data.FindSkin(saveInfo.skinName) != null)
            {
                spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton.SetSkin(saveInfo.skinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + saveInfo.uName + ", SkinName : " + saveInfo.skinName);
                sk.SetSkin("01");
                initInfo.spawnData.ForceToChangeSkinForNormal("01");
            }
        }
        

        // Init must run before CreateControllerExceptNarrative, and the controllers must exist
        // before ActionController is used below.
        CharacterInStage characterInfo = spawnPrefab.AddComponent<CharacterInStage>();
        characterInfo.Init(initInfo.spawnData, saveInfo);
        characterInfo.SetupTilePosition(initInfo.tile.tilePos);
        characterInfo.transform.position = initInfo.tile.transform.position;
        characterInfo.transform.localScale = initInfo.scale;
        characterInfo.CreateControllerExceptNarrative();

        List<SaveInfo_SupEffect> refLinkedSupEfffectInfos = saveInfo.supFxInfosOnMe;
        // Saved support effects are reattached one by one, in the saved order.
        for (int j = 0; j < refLinkedSupEfffectInfos.Count; j++)
        {
            characterInfo.ActionController.AttachSupEffect(saveInfo.supFxInfosOnMe[j]);
        }

        // Add QuestMark
        if (string.IsNullOrEmpty(saveInfo.markedQuestsUNameOnMe) == false)
        {
            // markedQuestsUNameOnMe uses the same SeparatorChar-joined format that
            // GetQuestUNamesForSavingContinueData produces, so "A" + separator + "B" yields two
            // lookups. Names with no matching quest are logged and skipped.
            Debug.Log("[InitForContinue] " + characterInfo.UName + " / " + saveInfo.markedQuestsUNameOnMe);
            string[] questUNames = saveInfo.markedQuestsUNameOnMe.Split(DIConstants.SeparatorChar);
            for (int i = 0; i < questUNames.Length; i++)
            {
                Quest refQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == questUNames[i]);
                if (refQuest == null)
                {
                    Debug.Log("Failed to Find Quest: " + questUNames[i]);
                    continue;
                }

                // Not Quest Attach, Because not SpawnAll 
                characterInfo.ActionController.AddMarkedQuest(refQuest);
            }
        }

        // Add Event-Indicator
        CharacterHUDPool.Instance.Spawn().Activate(characterInfo);
        // The HUD and arrival indicator are bound before the character is registered, so
        // CharacterManager only receives fully set-up characters.
        ArrivalIndicatorManager.Instance.Spawn(characterInfo);
        CharacterManager.Instance.AddCharacter(characterInfo);

        return characterInfo;
    }
    #endregion

    #region Create New
    /// <summary>
    /// Spawns a fresh stage character from spawn data. All setup beyond the skin is delegated to
    /// InitCharacterInfo, and registration happens only after it returns.
    /// </summary>
    public static CharacterInStage CreateCharacter(CharacterInitialInfo initInfo)
    {
        GameObject spawnPrefab = CharacterResourceLoader.Instance.SpawnByResourceName(initInfo.spawnData.SpineName);
        if(spawnPrefab == null)
        {
            return null;
        }

        // Change Skin
        if (initInfo.spawnData.Grade == CharacterGrade.Normal)
        {
            Skeleton sk = spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton;
            // A missing skin is written back as "01" into the shared spawn data, keeping
            // SkinNameForNormal and ThumbName consistent with what is displayed.
            string refSkinName = initInfo.spawnData.SkinNameForNormal;

            if (sk.Data.FindSkin(refSkinName) != null)
            {
                spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton.SetSkin(initInfo.spawnData.SkinNameForNormal);
            }
            else
            {
                Debug.Log("No Skin Data of " + initInfo.spawnData.UName + ", SkinName : " + refSkinName);
                sk.SetSkin("01");
                initInfo.spawnData.ForceToChangeSkinForNormal("01");
            }
        }

        CharacterInStage characterInfo = spawnPrefab.AddComponent<CharacterInStage>();
        InitCharacterInfo(characterInfo, initInfo);
        CharacterManager.Instance.AddCharacter(characterInfo);
        
        return characterInfo;
    }

    /// <summary>
    /// Order matters here: Init, placement, then controllers, and only then the support effects,
    /// quest marks and path calculation that go through ActionController or the character's object.
    /// </summary>
    private static void InitCharacterInfo(CharacterInStage character, CharacterInitialInfo initInfo)
    {
        // Returns with the component added but uninitialized when there is no spawn data.
        if(initInfo.spawnData == null)
        {
            return;
        }

        character.Init(initInfo.spawnData);
        character.SetupTilePosition(initInfo.tile.tilePos);
        character.transform.position = initInfo.tile.transform.position;
        character.transform.localScale = initInfo.scale;
        character.CreateControllerExceptNarrative();

        // Add SupportEffect
        foreach (MoveSkillEffectData refMSEData in initInfo.spawnData.BeAddMSEbaseDataList)
        {
            // Entries come from ReserveMSEDataWhenSpawn, which already accepts only SUP_UNIT. Null
            // entries and any other type are skipped here as well.
            if(refMSEData == null)
            {
                continue;
            }

            if(refMSEData.effectType == MSkillEffectType.SUP_UNIT)
            {
                // The effect component is created on the character's own game object and then
                // attached under the effect's uName.
                MoveSkillEffect_SupportUnitStat refMSE_SupUnitstat
                = SkillCreator.CreateMSEffectWhenCharacterSpawn<MoveSkillEffect_SupportUnitStat>(refMSEData, character.transform.gameObject);
                refMSE_SupUnitstat.AttachWhenCharSpawn(character, refMSEData.uName);
            }
        }

        // Add QuestMark
        foreach (string questUName in initInfo.spawnData.BeAddQuestNames)
        {
            // BeAddQuestNames is already deduplicated by ReserveQuestMarkWhenSpawn and
            // InitQuestMarksForContinue. Names with no quest are logged and skipped.
            Quest findedQuest = QuestManager.Instance.AllQuestItems.Find(x => x.UName == questUName);
            if(findedQuest == null)
            {
                Debug.Log("Failed to find quest-" + questUName);
                continue;
            }

            // Not Quest Attach, Because not SpawnAll 
            character.ActionController.AddMarkedQuest(findedQuest);
        }

        // Add Event-Indicator
        if (initInfo.spawnData.NotCalculSpawnPath == false)
        {
            // Skipped when SetToDoNotCalcuateSpawnPath was called or the flag was restored by
            // InitForContinue.
            character.ActionController.CalculatePathWhenSpawn();
        }

        CharacterHUDPool.Instance.Spawn().Activate(character);
        ArrivalIndicatorManager.Instance.Spawn(character);
    }
    #endregion

    #region Character With UI
    /// <summary>
    /// Builds a UI battle copy of an existing stage character from the popup pool. A skin fallback
    /// here changes only the copy, never the stage character's data.
    /// </summary>
    public static CharacterForBattle CreateUIBattleCharacter(CharacterInStage character, Transform parent)
    {
        GameObject spawnPrefab = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(character.ResourceName);
        if(spawnPrefab == null)
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        if (character.Grade == CharacterGrade.Normal)
        {
            Skeleton sk = spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton;

            if (sk.Data.FindSkin(character.SkinName) != null)
            {
                sk.SetSkin(character.SkinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + character.UName + ", SkinName : " + character.SkinName);
                sk.SetSkin("01");
            }
        }

        CharacterForBattle characterInfo = spawnPrefab.AddComponent<CharacterForBattle>();
        characterInfo.transform.SetParent(parent);
        // FORCE characters sit at local x = +150 and every other camp at -150. The scale of 25 is
        // applied in the parent's local space.
        characterInfo.transform.localPosition = new Vector3(character.Camp == CampType.FORCE ? 150 : -150, 0, 0);
        characterInfo.transform.localScale = new Vector3(25, 25, 1);
        characterInfo.transform.localRotation = Quaternion.Euler(0, 0, 0);
        // The object is moved to the "UI" layer so it renders under UI cameras rather than with
        // stage characters.
        characterInfo.gameObject.layer = LayerMask.NameToLayer("UI");
        characterInfo.Init(character);

        return characterInfo;
    }

    /// <summary>
    /// Builds a UI battle figure straight from table data with no stage character. It loads through
    /// the non-popup path, applies no skin selection, sits at a fixed local x of 30, and passes
    /// numForID to Init.
    /// </summary>
    public static CharacterForBattle CreateUIBattleCharacter(CharacterData baseData, Transform parent, int numForID = 0)
    {
        GameObject spawnPrefab = CharacterResourceLoader.Instance.SpawnByResourceName(baseData.spineName);
        if (spawnPrefab == null)
        {
Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        CharacterForBattle characterInfo = spawnPrefab.AddComponent<CharacterForBattle>();
        characterInfo.transform.SetParent(parent);
        characterInfo.transform.localPosition = new Vector3(30, 0, 0);
        characterInfo.transform.localScale = new Vector3(25, 25, 1);
        characterInfo.transform.localRotation = Quaternion.Euler(0, 0, 0);
        characterInfo.gameObject.layer = LayerMask.NameToLayer("UI");
        characterInfo.Init(baseData, numForID);

        return characterInfo;
    }

    /// <summary>
    /// Checkout copy on the "PopupUI" layer. Only parent, layer and rotation are set here, so
    /// position and scale are left to Init or to what the pooled object already had.
    /// </summary>
    public static CharacterForCheckout CreateUICheckoutCharacter(CharacterInStage character, Transform parent)
    {
        GameObject spawnPrefab = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(character.ResourceName);
        if (spawnPrefab == null)
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        if (character.Grade == CharacterGrade.Normal)
        {
            Skeleton sk = spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton;

            if (sk.Data.FindSkin(character.SkinName) != null)
            {
                sk.SetSkin(character.SkinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + character.UName + ", SkinName : " + character.SkinName);
                sk.SetSkin("01");
            }

        }

        CharacterForCheckout characterInfo = spawnPrefab.AddComponent<CharacterForCheckout>();
        characterInfo.transform.SetParent(parent);
        characterInfo.gameObject.layer = LayerMask.NameToLayer("PopupUI");
        characterInfo.transform.localRotation = Quaternion.Euler(0, 0, 0);

        characterInfo.Init(character);

        return characterInfo;
    }
    /// <summary>
    /// Unlike the other creators, this one does not call Init on the added component. The caller
    /// receives it with only parent, layer, rotation and skin set.
    /// </summary>
    public static CharacterForTodayLog CreateUITodayLogCharacter(CharacterInStage character, Transform parent)
    {
        GameObject spawnPrefab = CharacterResourceLoader.Instance.SpawnByResourceNameForPopup(character.ResourceName);
        if (spawnPrefab == null)
        {
            Debug.LogWarning("Warning - Failed To Load By Resource Name");
            return null;
        }

        if (character.Grade == CharacterGrade.Normal)
        {
            Skeleton sk = spawnPrefab.GetComponent<SkeletonAnimation>().Skeleton;

            if (sk.Data.FindSkin(character.SkinName) != null)
            {
                sk.SetSkin(character.SkinName);
            }
            else
            {
                Debug.Log("No Skin Data of " + character.UName + ", SkinName : " + character.SkinName);
                sk.SetSkin("01");
            }

        }

        CharacterForTodayLog characterInfo = spawnPrefab.AddComponent<CharacterForTodayLog>();
        characterInfo.transform.SetParent(parent);
        characterInfo.gameObject.layer = LayerMask.NameToLayer("PopupUI");
        characterInfo.transform.localRotation = Quaternion.Euler(0, 0, 0);

        return characterInfo;
    }
    #endregion
}
