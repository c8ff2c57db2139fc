/*
 * Polymorph effect: on reservation it ranks the enabled characters of the related camp by combat
 * power, and the NPCs linked to the skill by name take on the strongest ones, in rank order.
 * Canceling reverses it on each enabled linked NPC. Its NPC info is the string parameter and the
 * pick count.
 */
using System.Linq;
using UnityEngine;
public class BattleSkillEffect_Polymorph : BattleSkillEffect
{
    public override void AttachWhenReserved()
    {
        var orderedList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.Camp == _parentBattleSkill.RelatedCamp && x.IsEnabled).OrderByDescending(x => x.CurCombatPower).ToList();

        var list = new System.Collections.Generic.List<CharacterForBattle>();
        var numOfPick = Mathf.Min(_pickIntParam, orderedList.Count); // _pickIntParam 이 최대 뽑기 인원수
        for (int i = 0; i < numOfPick; i++)
        {
            list.Add(orderedList[i]);
        }

        // NPC Only
        var npcList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        // The i-th linked NPC copies the i-th strongest character.
        for (int i = 0; i < numOfPick; i++)
        {
            npcList[i].ApplyPolymorph(list[i]);
        }
    }

    public override void DetachWhenCanceldReserving()
    {
        var npcList = BattleManager.Instance.AllBTCharacters.FindAll(x => x.RefSkillUNameForNPC == _parentBattleSkill.UName);

        foreach (var cb in npcList)
        {
            if (cb.IsEnabled == true)
            {
                cb.CancelApplyPolymorph();
            }
        }
    }

    public override bool NeedsCreateNPC => true;

    public override (string, int) FindNpcInfoForCreate()
    {
        return (_pickStrParam, _pickIntParam);
    }
}
