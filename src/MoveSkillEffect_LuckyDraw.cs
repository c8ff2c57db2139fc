/*
 * Gives a random reward when a non-immune unit enters a tile, for effects that aren't start-only
 * and whose parent move skill has group ID 4. One roll from 0 to 99 is compared with cumulative
 * thresholds for the skill's level to pick less doubt, fame, gold or nothing. Each reward adds a
 * small random amount to the unit's camp through InnManagerOnStage.
 */
using UnityEngine;
using System;

public class MoveSkillEffect_LuckyDraw : MoveSkillEffect
{
    public override void AttachWhenReserved(SkillTile targetRow)
    {
        return;
    }

    public override void DetachWhenCanceledReserving(SkillTile targetRow)
    {
        return;
    }

    public override void AttachWhileFindPathAtUnit(SkillTile targetRow, CharacterInStage targetUnit)
    {
        return;
    }

    public override void OccurWhenEnterTile(Tile tile, CharacterInStage targetUnit)
    {
        if (targetUnit.HasImmune) 
        {
            Debug.Log("Ignore by SupFX-Immune");
            return;
        }
      
        if (_occurTileType == MSE_OccurTileType.ONLY_START) 
        {
            Debug.Log("Ignore by OnlyStartTileType");
            return;
        }

        if (_parentMoveSkill.GroupID != 4) 
        {
            Debug.Log("Available Only LuckyWheel");
            return;
        }

        // Rows are cumulative bounds indexed by Level - 1, so Level must be 1 to 3. At level 2 a
        // roll below 5 lowers doubt, 5-24 gives fame, 25-49 gives gold and 50-99 gives nothing,
        // while the zero row means level 1 never rewards.
        int[,] probabilityArr = new int[,] 
        { { 0, 0,    0,      0 }, 
          { 5, 25,   50,     100 }, 
          { 10, 43,  76,     100 } };
        
        int randInt = UnityEngine.Random.Range(0, 100);
        int level = _parentMoveSkill.Level - 1;
        if (randInt < probabilityArr[level, 0])
        {
            Debug.Log(string.Format("{0}열 - {1} - 의심 감소", tile.tilePos.lane, targetUnit.CharName));
            AddDoubtValueForMseLuckyDraw(targetUnit);
        }
        else if (randInt < probabilityArr[level, 1])
        {
            AddFameValueForMseLuckyDraw(tile, targetUnit);
        }
        else if (randInt < probabilityArr[level, 2])
        {
            AddGoldForMseLuckyDraw(tile, targetUnit);
        }        
    }

    private void AddDoubtValueForMseLuckyDraw(CharacterInStage targetUnit)
    {
        // Range excludes its upper bound, so doubt drops by 1 or 2.
        int randValue = UnityEngine.Random.Range(-2, 0);
        InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(randValue, targetUnit.Camp);
    }
    private void AddFameValueForMseLuckyDraw(Tile tile, CharacterInStage targetUnit)
    {
        int randValue = UnityEngine.Random.Range(1, 3);
        targetUnit.AnimationController.ShowFameAcquireEffect(targetUnit.Camp);
        InnManagerOnStage.Instance.AddDirectlyFamesAndUpdateUI(randValue, targetUnit.Camp);
    }

    private void AddGoldForMseLuckyDraw(Tile tile, CharacterInStage targetUnit)
    {
        int randValue = UnityEngine.Random.Range(1, 4);
        targetUnit.AnimationController.ShowGoldAcquireEffect(false);
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(randValue, targetUnit.Camp);
    }

}
