/*
 * Connects the Input System actions of the "UI" map to stage-screen reactions and keeps them in
 * static state shared by every handler. AddAllInputEvents stores the stage view and the action
 * asset, then subscribes the handlers; RemoveAllInputEvents unsubscribes the same delegates from
 * the stored asset, so it only works after an Add. Most handlers run one gate first: nothing
 * happens while any PopupBase popup is open or the portrait dialogue has not ended, and phase
 * reactions apply only before the current phase has executed. CheckKeyInput is polled rather than
 * subscribed and turns the held Execute action into a long press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManagerAtStage
{
    //For InputSystem
    static InputActionAsset playerInputAction;

    /// <summary>
    /// View set by AddAllInputEvents and read by every handler and by CheckKeyInput; a handler or
    /// poll that runs before the first Add call dereferences null.
    /// </summary>
    static StageViewBase refStageViewBase;
    public static void AddAllInputEvents(StageViewBase viewBase)
    {
        refStageViewBase = viewBase;

        // When Managers.Instance is null the asset stored by the previous call is reused; if none
        // was ever stored, the subscriptions below throw a NullReferenceException.
        if (Managers.Instance != null)
        {
            playerInputAction = Managers.Instance.GetComponent<PlayerInput>().actions;
        }

        // Actions are looked up by name in the "UI" map on every line, so these names must match
        // the asset exactly. Subscribing with += twice adds the delegate twice, so calling this
        // method again without RemoveAllInputEvents in between makes each handler fire twice per
        // press.
        playerInputAction.FindActionMap("UI").FindAction("Num1").performed += OnSkill1;
        playerInputAction.FindActionMap("UI").FindAction("Num2").performed += OnSkill2;
        playerInputAction.FindActionMap("UI").FindAction("Num3").performed += OnSkill3;
        playerInputAction.FindActionMap("UI").FindAction("Num4").performed += OnSkill4;
        playerInputAction.FindActionMap("UI").FindAction("Num5").performed += OnSkill5;
        playerInputAction.FindActionMap("UI").FindAction("Num6").performed += OnSkill6;
        playerInputAction.FindActionMap("UI").FindAction("Num7").performed += OnSkill7;
        playerInputAction.FindActionMap("UI").FindAction("Num8").performed += OnSkill8;
        playerInputAction.FindActionMap("UI").FindAction("Num9").performed += OnSkill9;

        playerInputAction.FindActionMap("UI").FindAction("F1").performed += OnFunction1;
        playerInputAction.FindActionMap("UI").FindAction("F2").performed += OnFunction2;
        playerInputAction.FindActionMap("UI").FindAction("F3").performed += OnFunction3;
        playerInputAction.FindActionMap("UI").FindAction("F4").performed += OnFunction4;

        playerInputAction.FindActionMap("UI").FindAction("Cancel").performed += OnCancel;
        playerInputAction.FindActionMap("UI").FindAction("Menu").performed += OnMenu;

        // Cancel and RightClick both deselect a selected skill but differ afterwards: Cancel can
        // close popups and open the menu, while RightClick can leave browsing mode.
        playerInputAction.FindActionMap("UI").FindAction("RightClick").performed += OnCancelSkillMode;

        // ViewDetail uses started and canceled rather than performed, so the details stay visible
        // for as long as the control is held and vanish on release.
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").started += OnShowDetail;
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").canceled += OnHideDetail;

        playerInputAction.FindActionMap("UI").FindAction("CancelExecute").performed += OnStartBrowsingMode;
        playerInputAction.FindActionMap("UI").FindAction("Navigate").performed += OnNavigateReset;
    }

    /// <summary>
    /// Each -= must name the same static method as its += in AddAllInputEvents; a handler left out
    /// here stays attached to the shared asset. Removing a delegate that was never added does
    /// nothing.
    /// </summary>
    public static void RemoveAllInputEvents()
    {
        playerInputAction.FindActionMap("UI").FindAction("Num1").performed -= OnSkill1;
        playerInputAction.FindActionMap("UI").FindAction("Num2").performed -= OnSkill2;
        playerInputAction.FindActionMap("UI").FindAction("Num3").performed -= OnSkill3;
        playerInputAction.FindActionMap("UI").FindAction("Num4").performed -= OnSkill4;
        playerInputAction.FindActionMap("UI").FindAction("Num5").performed -= OnSkill5;
        playerInputAction.FindActionMap("UI").FindAction("Num6").performed -= OnSkill6;
        playerInputAction.FindActionMap("UI").FindAction("Num7").performed -= OnSkill7;
        playerInputAction.FindActionMap("UI").FindAction("Num8").performed -= OnSkill8;
        playerInputAction.FindActionMap("UI").FindAction("Num9").performed -= OnSkill9;

        playerInputAction.FindActionMap("UI").FindAction("F1").performed -= OnFunction1;
        playerInputAction.FindActionMap("UI").FindAction("F2").performed -= OnFunction2;
        playerInputAction.FindActionMap("UI").FindAction("F3").performed -= OnFunction3;
        playerInputAction.FindActionMap("UI").FindAction("F4").performed -= OnFunction4;

        playerInputAction.FindActionMap("UI").FindAction("Cancel").performed -= OnCancel;
        playerInputAction.FindActionMap("UI").FindAction("Menu").performed -= OnMenu;
        playerInputAction.FindActionMap("UI").FindAction("RightClick").performed -= OnCancelSkillMode;

        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").started -= OnShowDetail;
        playerInputAction.FindActionMap("UI").FindAction("ViewDetail").canceled -= OnHideDetail;
        playerInputAction.FindActionMap("UI").FindAction("CancelExecute").performed -= OnStartBrowsingMode;
        playerInputAction.FindActionMap("UI").FindAction("Navigate").performed -= OnNavigateReset;
    }

    /// <summary>
    /// Reads the held state of Execute instead of reacting to an event, so the long press only
    /// follows the key while this is called repeatedly. While the conditions hold, StartPress is
    /// called on each call with the key down and StopPress on each call with it up.
    /// </summary>
    public static void CheckKeyInput()
    {
        // These early returns call neither StartPress nor StopPress, so the long-press button
        // keeps whatever state it had.
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (GameOverPopup.Instance.IsOpened)
            return;

        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                // In the Move phase the key only counts when no happening decision, skill mode,
                // browsing mode or stage menu is active; in any of those cases StopPress is forced
                // so a press begun earlier is released.
                if (!HappeningDecisionPopup.Instance.IsOpened && !refStageViewBase.IsOnSkillMode && !refStageViewBase.IsOnBrowsingMode && !StageMenuPopup.Instance.IsOpened)
                {
                    if (playerInputAction.FindActionMap("UI").FindAction("Execute").IsPressed())
                        refStageViewBase.exeActionLongPressBtn.StartPress();
                    else
                        refStageViewBase.exeActionLongPressBtn.StopPress();
                }
                else
                    refStageViewBase.exeActionLongPressBtn.StopPress();
            }
        }
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
        {
            // The Battle phase applies none of the Move-phase conditions; only an executed phase
            // stops the key from being read.
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (playerInputAction.FindActionMap("UI").FindAction("Execute").IsPressed())
                    refStageViewBase.exeActionLongPressBtn.StartPress();
                else
                    refStageViewBase.exeActionLongPressBtn.StopPress();
            }
        }
    }
    #region InputSystem
    static void OnSkill1(InputAction.CallbackContext context)
    {
        OnSkill(1);
    }

    static void OnSkill2(InputAction.CallbackContext context)
    {
        OnSkill(2);
    }

    static void OnSkill3(InputAction.CallbackContext context)
    {
        OnSkill(3);
    }

    static void OnSkill4(InputAction.CallbackContext context)
    {
        OnSkill(4);
    }

    static void OnSkill5(InputAction.CallbackContext context)
    {
        OnSkill(5);
    }

    static void OnSkill6(InputAction.CallbackContext context)
    {
        OnSkill(6);
    }

    static void OnSkill7(InputAction.CallbackContext context)
    {
        OnSkill(7);
    }

    static void OnSkill8(InputAction.CallbackContext context)
    {
        OnSkill(8);
    }

    static void OnSkill9(InputAction.CallbackContext context)
    {
        OnSkill(9);
    }

    /// <summary>
    /// num comes from Num1 to Num9, so it is 1-based and index num - 1 is never negative; only the
    /// upper bound needs checking. For example Num3 gives index 2 and clicks only when the list
    /// holds at least three cards, otherwise the key does nothing.
    /// </summary>
    static void OnSkill(int num)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                // An open stage menu blocks card selection in the Move phase; the Battle branch
                // has no such check.
                if (!StageMenuPopup.Instance.IsOpened)
                {
                    // Holding Compose while pressing a number picks a happening card instead of a
                    // move skill card; in the Battle phase Compose is not read and the number
                    // always picks a battle skill card.
                    if (playerInputAction.FindActionMap("UI").FindAction("Compose").IsPressed())
                    {
                        List<UIHappeningCard> appliedCard = refStageViewBase.UIHpnCardList.Items;
                        if (num - 1 < appliedCard.Count)
                            appliedCard[num - 1].ClickHappeningCard();
                    }
                    else
                    {
                        List<UIMoveSkillCard> skillCard = refStageViewBase.skillCardListForMoveAndBattle.MoveSkillCards;
                        if (num - 1 < skillCard.Count)
                            skillCard[num - 1].ClickSkillCard();
                    }
                }
            }
        }
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                List<UIBattleSkillCard> skillCard = refStageViewBase.skillCardListForMoveAndBattle.BattleSkillCards;
                if (num - 1 < skillCard.Count)
                    skillCard[num - 1].ClickSkillCard();
            }
        }
    }

    /// <summary>
    /// Each function key opens one menu tab, and only while the menu is closed; pressing another
    /// function key with the menu open does not switch tabs.
    /// </summary>
    static void OnFunction1(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (!StageMenuPopup.Instance.IsOpened)
            refStageViewBase.OpenMenuPopup(StageMenuTab.MONTHLY_REPORT);
    }

    static void OnFunction2(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (!StageMenuPopup.Instance.IsOpened)
            refStageViewBase.OpenMenuPopup(StageMenuTab.TODAY_LOG);
    }

    static void OnFunction3(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (!StageMenuPopup.Instance.IsOpened)
            refStageViewBase.OpenMenuPopup(StageMenuTab.EVENTS);
    }

    static void OnFunction4(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (!StageMenuPopup.Instance.IsOpened)
            refStageViewBase.OpenMenuPopup(StageMenuTab.SYSTEM);
    }

    /// <summary>
    /// Undoes the innermost state first and stops at the first match: skill selection, then the
    /// happening decision popup, then focus on a delete button, then the stage menu, and only when
    /// none of those apply, opening the menu.
    /// </summary>
    static void OnCancel(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                // While the character tooltip is shown Cancel is swallowed entirely.
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                if (refStageViewBase.IsOnSkillMode)
                    SkillManager.Instance.DeselectMoveSkill();
                else if (HappeningDecisionPopup.Instance.IsOpened)
                    HappeningDecisionPopup.Instance.Close();
                else if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigationOnDeleteBtn>() != null)
                {
                    // With a delete button hovered, Cancel sends focus back to the skill button it
                    // belongs to rather than closing anything.
                    UICamera.hoveredObject.GetComponent<UIKeyNavigationOnDeleteBtn>().FocusBackToRefSkillBtn();
                }
                else
                {
                    if (StageMenuPopup.Instance.IsOpened)
                    {
                        // The menu stays open while the settings popup or rulebook is shown over
                        // it.
                        if (!SettingsPopup.Instance.IsOpened && !UIRulebook.Instance.IsOpened)
                            StageMenuPopup.Instance.Close();
                    }
                    else
                    {
                        if(!SettingsPopup.Instance.IsOpened && !UIRulebook.Instance.IsOpened && !QuestInfoPopup.Instance.IsOpened && !FameInfoPopup.Instance.IsOpened)
                        {
                            // The display name check lets only the Escape key open the menu, so
                            // other controls bound to Cancel do nothing here; string == is
                            // case-sensitive, so each spelling is listed separately.
                            if(context.control.displayName == "Esc" || context.control.displayName == "escape"){
                                refStageViewBase.OpenMenuPopup(StageMenuTab.SYSTEM);
                            }
                        }
                    }
                }
            }
        }
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                // In Battle, Cancel only deselects a battle skill; every other state is left
                // alone.
                if (refStageViewBase.IsOnSkillMode)
                {
                    SkillManager.Instance.DeselectBattleSkill();
                }
                else
                {
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Toggles the stage menu on its System tab, but only in an unexecuted Move phase; in Battle
    /// the action does nothing.
    /// </summary>
    static void OnMenu(InputAction.CallbackContext context)
    {
        // A control whose display name is "Start" is rejected before any other check, so Menu has
        // no effect from that control.
        if (context.control.displayName == "Start")
            return;

        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                if (refStageViewBase.IsOnSkillMode)
                    return;

                if (HappeningDecisionPopup.Instance.IsOpened)
                    return;

                // Closing is blocked while settings or the rulebook is open, and opening is
                // blocked while settings, rulebook, quest info or fame info is open.
                if (StageMenuPopup.Instance.IsOpened)
                {
                    if (!SettingsPopup.Instance.IsOpened && !UIRulebook.Instance.IsOpened)
                        StageMenuPopup.Instance.Close();
                }
                else
                {
                    if (!SettingsPopup.Instance.IsOpened && !UIRulebook.Instance.IsOpened && !QuestInfoPopup.Instance.IsOpened && !FameInfoPopup.Instance.IsOpened)
                        refStageViewBase.OpenMenuPopup(StageMenuTab.SYSTEM);
                }
            }
        }
    }

    /// <summary>
    /// Bound to RightClick. It mirrors the first steps of OnCancel but never closes the happening
    /// decision popup; with that popup open it stops, and otherwise it can leave browsing mode.
    /// </summary>
    static void OnCancelSkillMode(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                if (refStageViewBase.IsOnSkillMode)
                    SkillManager.Instance.DeselectMoveSkill();
                else if (HappeningDecisionPopup.Instance.IsOpened)
                    return;
                else if (refStageViewBase.IsOnBrowsingMode)
                    refStageViewBase.OffBrowsingMode();
            }
        }
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                if (refStageViewBase.IsOnSkillMode)
                {
                    SkillManager.Instance.DeselectBattleSkill();
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Runs on the started phase of ViewDetail. Null entries in the character list are skipped, so
    /// the loop walks every slot and touches only live characters.
    /// </summary>
    static void OnShowDetail(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        List<CharacterInStage> characters = CharacterManager.Instance.Characters;
        for (int i = 0; i < characters.Count; ++i)
        {
            CharacterInStage character = characters[i];
            if (character != null)
            {
                character.AnimationController.ShowStrokeByGradeColor();
                character.Hud.ShowStatusInfo(character.CurMovPower, character.CurCombatPower);
            }
        }
    }

    /// <summary>
    /// Unlike OnShowDetail this has no popup or dialogue gate, so releasing the control always
    /// hides the outlines and status info, even when a popup opened while it was held.
    /// </summary>
    static void OnHideDetail(InputAction.CallbackContext context)
    {
        List<CharacterInStage> characters = CharacterManager.Instance.Characters;
        for (int i = 0; i < characters.Count; ++i)
        {
            CharacterInStage character = characters[i];
            if (character != null)
            {
                character.AnimationController.HideStrokeByGradeColor();
                character.Hud.HideStatusInfo();
            }
        }
    }

    /// <summary>
    /// Toggles browsing mode. It checks FunctionPopupBase.Popups rather than PopupBase.Popups and
    /// has no phase or dialogue check. Leaving browsing mode works from any device, but entering it
    /// requires the current device to be a gamepad.
    /// </summary>
    static void OnStartBrowsingMode(InputAction.CallbackContext context)
    {
        if (FunctionPopupBase.Popups.Count > 0)
            return;

        if (refStageViewBase.IsOnBrowsingMode)
        {
            refStageViewBase.OffBrowsingMode();
        }
        else
        {
            if (Managers.Instance.IsCurrentDeviceGamepad)
                refStageViewBase.OnBrowsingMode();
        }
    }

    static void OnDeveloperViewMode(InputAction.CallbackContext context)
    {
        StageView.Instance.SetOnDeveloperViewMode();
    }

    /// <summary>
    /// Restores focus when navigation input arrives while the hovered object carries no
    /// UIKeyNavigation component; a null hovered object leaves focus alone.
    /// </summary>
    static void OnNavigateReset(InputAction.CallbackContext context)
    {
        if (PopupBase.Popups.Count > 0)
            return;

        if (!DialoguePortraitPopup.Instance.isEnd)
            return;

        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                if (refStageViewBase.IsOnSkillMode)
                {
                    // In skill mode focus goes to an enabled skill tile; outside it, to the first
                    // move skill button at index 0.
                    if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigation>() == null)
                        UISkillTilePool.Instance.HoverSkillTileButtonOfEnabled();
                }
                else
                {
                    // Browsing mode and an open stage menu keep their own focus, so the reset is
                    // skipped.
                    if (refStageViewBase.IsOnBrowsingMode)
                        return;
                    else if (StageMenuPopup.Instance.IsOpened)
                        return;

                    if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigation>() == null)
                        refStageViewBase.skillCardListForMoveAndBattle.HoverMoveSkillButtonByIndex(0);
                }
            }
        }
        else if (PhaseManager.Instance.CurrentType == PhaseType.Battle)
        {
            if (!PhaseManager.Instance.CurrentPhase.HasExecuted)
            {
                if (CharacterInfoToolTip.Instance.IsActive)
                    return;

                // In Battle skill mode navigation is left untouched; otherwise focus goes to the
                // first battle skill button.
                if (refStageViewBase.IsOnSkillMode)
                {
                    return;
                }
                else
                {
                    if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIKeyNavigation>() == null)
                        refStageViewBase.skillCardListForMoveAndBattle.HoverBattleSkillButtonByIndex(0);
                }
            }
        }
    }
    #endregion
}
