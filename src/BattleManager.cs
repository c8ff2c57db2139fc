/*
 * Simulates a battle between the MOUNTAIN and SEASIDE camps, both as a repeated random estimate
 * before the fight and as the real resolution. The win-rate methods replay a randomized exchange
 * of hp tokens RepeatCountForWinRate times and store, per camp, a win count and the fewest and
 * most deaths; the grade, probability and dead-count getters read those arrays, and the
 * bonus-table helpers turn them into doubt, guild token and gold tip values. A real battle expects
 * InitBattleValues, then AddCharacter for each unit, then CalculateBattleData, then StartBattle,
 * which drains the alive-token lists, picks the winner and sets the game-over flags. Reserving or
 * cancelling a battle skill sets the directly supported camp that the reward lookups depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for the lazily created singleton returned by Instance.
    /// </summary>
    private static BattleManager _instance;
    /// <summary>
    /// Every battle unit registered through AddCharacter. CalculateBattleData builds the token
    /// lists from the enabled ones, and provocation looks up its units here.
    /// </summary>
    private List<CharacterForBattle> _allBTCharacters = new List<CharacterForBattle>();
    private BattleSkill _reservedSkill;
    /// <summary>
    /// Camp helped by the reserved skill. A friendly skill sets the camp that was picked, and a
    /// hostile skill sets the other camp. NONE means there is no direct support, which zeroes the
    /// gold tip and selects column 0 of the bonus tables.
    /// </summary>
    private CampType _friendlyCampByDirectSupport = CampType.NONE;
    private List<CharacterForBattle> _btUnitAtFront = new List<CharacterForBattle>();
    /// <summary>
    /// Set by StartBattle to the camp that still has tokens, or NONE when both are empty.
    /// </summary>
    private CampType _winnerCamp;
    private bool _isInSkillSetupProgress;
    /// <summary>
    /// Base gold tip per camp before any skill bonus, filled by InitBattleValues in MOUNTAIN,
    /// SEASIDE order and read by GetGoldTipForSup through the camp's enum value.
    /// </summary>
    private int[] _goldTipsNoSkill;
    /// <summary>
    /// Snapshot of ready-unit counts, with index 0 for MOUNTAIN and index 1 for SEASIDE. It is
    /// taken in InitBattleValues so that in-battle bonus lookups use the counts from the start of
    /// the battle.
    /// </summary>
    private sbyte[] _advNumAtBattle = new sbyte[2];
    /// <summary>
    /// The same CharacterForBattle appears here once per point of MaxHP. In the real-battle path
    /// this list holds MOUNTAIN units and the seaside list holds SEASIDE units.
    /// </summary>
    private List<CharacterForBattle> _alivedTokens_forest = new List<CharacterForBattle>();
    private List<CharacterForBattle> _alivedTokens_seaside = new List<CharacterForBattle>();
    /// <summary>
    /// UNames of non-NPC units that died in StartBattle. ResetValuesBeforeCalculateBattleData
    /// replaces it with a new list.
    /// </summary>
    private List<string> _deadUNames;
    private enum WinRateKey { NORMAL, GUARD_M, GUARD_S }
    /// <summary>
    /// Each entry is int[3] of { wins, fewest deaths, most deaths } over all simulated runs, keyed
    /// by scenario: no skill, NPCs guarding SEASIDE, or NPCs guarding MOUNTAIN.
    /// </summary>
    private Dictionary<WinRateKey, int[]> _winRateInfos_Sea = new Dictionary<WinRateKey, int[]>();
    private Dictionary<WinRateKey, int[]> _winRateInfos_Mou = new Dictionary<WinRateKey, int[]>();
    public bool isBattleStart;
    public bool _needShowingGotUp;
    private bool _isGameOver_BreakAway;
    private bool _isGameOver_MaxDoubt;
    /// <summary>
    /// Running attack totals for the real battle. DrawAlivedToken lowers them when a unit dies, so
    /// a camp that loses units deals less damage in later rounds.
    /// </summary>
    private int _atkPower_forest, _atkPower_seaside;
    /// <summary>
    /// Remaining will, set to MaxHP * 100 per unit, so each 100 points stands for one token that
    /// should still be alive.
    /// </summary>
    private int _will_forest, _will_seaside;
    public List<string> DeadUNames => _deadUNames;
    public bool IsGameOver_BreakAway => _isGameOver_BreakAway;
    public bool IsGameOver_MaxDoubt => _isGameOver_MaxDoubt;
    public List<CharacterForBattle> AlivedTokens_forest => _alivedTokens_forest;
    public List<CharacterForBattle> AlivedTokens_seaside => _alivedTokens_seaside;
    public List<CharacterForBattle> AllBTCharacters => _allBTCharacters;
    public CampType WinnerCamp => _winnerCamp;
    public bool NeedShowingGotUp => _needShowingGotUp;
    public bool IsInSkillSetupProgress => _isInSkillSetupProgress;
    public CampType FriendlyCampByDirectSupport => _friendlyCampByDirectSupport;
    public BattleSkill ReservedSkill => _reservedSkill;

    public static BattleManager Instance
    {
        get
        {
            // Creates a new GameObject carrying the component only when the static field is empty.
            // The Unity null check also treats a destroyed component as empty, so a new one is
            // made after destruction.
            if (_instance == null)
            {
                GameObject singletonObj = new GameObject("~BattleManager");
                _instance = singletonObj.AddComponent<BattleManager>();
            }

            return _instance;
        }
    }

    public WinRateGrade GetWinGrade_Normal(CampType camp) => GetWinGrade(camp, WinRateKey.NORMAL);
    public WinRateGrade GetWinGrade_GuardAtSea(CampType camp) => GetWinGrade(camp, WinRateKey.GUARD_S);
    public WinRateGrade GetWinGrade_GuardAtMou(CampType camp) => GetWinGrade(camp, WinRateKey.GUARD_M);
    public int GetWinProb_Normal(CampType camp) => GetWinProb(camp, WinRateKey.NORMAL);
    public int GetWinProb_GuardAtSea(CampType camp) => GetWinProb(camp, WinRateKey.GUARD_S);
    public int GetWinProb_GuardAtMou(CampType camp) => GetWinProb(camp, WinRateKey.GUARD_M);
    public (int _bodyCount, int _tokenCount) GetDeadCount_Normal(CampType camp) => GetDeadCount(camp, WinRateKey.NORMAL);
    public (int _bodyCount, int _tokenCount) GetDeadCount_GuardAtSea(CampType camp) => GetDeadCount(camp, WinRateKey.GUARD_S);
    public (int _bodyCount, int _tokenCount) GetDeadCount_GuardAtMou(CampType camp) => GetDeadCount(camp, WinRateKey.GUARD_M);

    private int GetWinProb(CampType camp, WinRateKey dictKey)
    {
        switch (camp)
        {
            // Scales the stored win count (index 0) by 100 and DIConstants.ConstantForWinProb,
            // then truncates to int. Only MOUNTAIN and SEASIDE are read; the dictionary entry must
            // already exist or the indexer throws.
            case CampType.MOUNTAIN: return (int)(_winRateInfos_Mou[dictKey][0] * 100 * DIConstants.ConstantForWinProb);
            case CampType.SEASIDE: return (int)(_winRateInfos_Sea[dictKey][0] * 100 * DIConstants.ConstantForWinProb);
            default: return 0;
        }
    }
    private WinRateGrade GetWinGrade(CampType camp, WinRateKey dictKey)
    {
        switch (camp)
        {
            case CampType.MOUNTAIN:
                // The NORMAL entry is written by CalculateWinRateWithoutBattleSkill, and the
                // GUARD_* entries are written by CalculateWinRateWithBattleSkill. Reading a key
                // before its calculation has run throws KeyNotFoundException.
                return ConvertWinRateValueToWinRateInfo(_winRateInfos_Mou[dictKey][0]);
            case CampType.SEASIDE:
                return ConvertWinRateValueToWinRateInfo(_winRateInfos_Sea[dictKey][0]);
            default: return WinRateGrade.EQUAL;
        }
    }
    private (int _bodyCount, int _tokenCount) GetDeadCount(CampType camp, WinRateKey dictKey)
    {
        switch (camp)
        {
            // Index 1 is the fewest deaths and index 2 is the most deaths seen across the runs.
            // Only characters whose hp reached zero are counted; NPCs added by the skill are never
            // counted.
            case CampType.MOUNTAIN: return (_winRateInfos_Mou[dictKey][1], _winRateInfos_Mou[dictKey][2]);
            case CampType.SEASIDE: return (_winRateInfos_Sea[dictKey][1], _winRateInfos_Sea[dictKey][2]);
            default: return (0, 0);
        }
    }
    private WinRateGrade ConvertWinRateValueToWinRateInfo(int value)
    {
        // Buckets the number of runs won out of RepeatCountForWinRate. Zero wins is MUSTLOSE and
        // winning every run is MUSTWIN. Between those, the RatioInBT_Weak and RatioInBT_Strong
        // fractions of the run count split WEAK, EQUAL and STRONG.
        if (value == 0) return WinRateGrade.MUSTLOSE;
        else if (value < DIConstants.RatioInBT_Weak * DIConstants.RepeatCountForWinRate) return WinRateGrade.WEAK;
        else if (value < DIConstants.RatioInBT_Strong * DIConstants.RepeatCountForWinRate) return WinRateGrade.EQUAL;
        else if (value < DIConstants.RepeatCountForWinRate) return WinRateGrade.STRONG;
        else return WinRateGrade.MUSTWIN;
    }
    public void CalculateWinRateWithoutBattleSkill()
    {
        // Clears direct support first, so later bonus-table lookups treat the camp as unsupported
        // until a skill is reserved again.
        _friendlyCampByDirectSupport = CampType.NONE;

        List<CharacterInStage> readyCharacters = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle);
        // With no ready characters the method stores nothing, and the NORMAL entries keep their
        // previous values, or stay missing.
        if(readyCharacters.Count == 0)
        {
            return;
        }

        int repeat = DIConstants.RepeatCountForWinRate;

        int forest_winningCount = 0;
        int forest_minDead = 0;
        int forest_maxDead = 0;

        int seaside_winningCount = 0;
        int seaside_minDead = 0;
        int seaside_maxDead = 0;

        // The "forest" lists in this method hold SEASIDE characters, and their results are stored
        // in _winRateInfos_Sea below. The "seaside" lists hold MOUNTAIN characters and feed
        // _winRateInfos_Mou.
        List<CharacterInStage> forestTokens = readyCharacters.FindAll(x => x.Camp == CampType.SEASIDE);
        List<CharacterInStage> seasideTokens = readyCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN);
        // One slot per hp point. Each slot holds the SpawnID of its owner, so drawing a slot means
        // that character loses one hp.
        string[] forestTotalTokenData = new string[forestTokens.Sum(x => x.MaxHp)];
        string[] seasideTotalTokenData = new string[seasideTokens.Sum(x => x.MaxHp)];

        Dictionary<string, int> remainingHpBySpawnID_Forest = new Dictionary<string, int>();
        Dictionary<string, int> remainingHpBySpawnID_Seaside = new Dictionary<string, int>();

        int tokenIndex = 0;

        // add tokens
        for (int i = 0; i < forestTokens.Count; i++)
        {
            // Dictionary.Add throws if two ready characters of a camp share a SpawnID.
            remainingHpBySpawnID_Forest.Add(forestTokens[i].SpawnID, forestTokens[i].MaxHp);

            for (int j = 0; j < forestTokens[i].MaxHp; j++)
            {
                forestTotalTokenData[tokenIndex] = forestTokens[i].SpawnID;
                tokenIndex++;
            }
        }
        tokenIndex = 0;
        for (int i = 0; i < seasideTokens.Count; i++)
        {
            remainingHpBySpawnID_Seaside.Add(seasideTokens[i].SpawnID, seasideTokens[i].MaxHp);

            for (int j = 0; j < seasideTokens[i].MaxHp; j++)
            {
                seasideTotalTokenData[tokenIndex] = seasideTokens[i].SpawnID;
                tokenIndex++;
            }
        }

        for (int i = 0; i < repeat; i++)
        {
            // A fresh random order is made each run, and its indices select slots from the token
            // array, so every run removes hp in a different order.
            int[] aliveOrderForTempStage_Forest = CommonMethods.MakeRandomNumberList(forestTotalTokenData.Length, 0);
            int[] aliveOrderForTempStage_Seaside = CommonMethods.MakeRandomNumberList(seasideTotalTokenData.Length, 0);

            for (int j = 0; j < forestTokens.Count; j++)
            {
                // Hp is reset to MaxHp at the start of every run, because the previous run
                // decremented these entries.
                remainingHpBySpawnID_Forest[forestTokens[j].SpawnID] = forestTokens[j].MaxHp;
            }
            for (int j = 0; j < seasideTokens.Count; j++)
            {
                remainingHpBySpawnID_Seaside[seasideTokens[j].SpawnID] = seasideTokens[j].MaxHp;
            }

            // Attack power is recomputed each run because deaths during a run subtract from it.
            int forest_totalPower = forestTokens.Sum(x => x.AtkPower);
            int seaside_totalPower = seasideTokens.Sum(x => x.AtkPower);

            int totalWill_forest = 0;
            int totalWill_seaside = 0;

            int forest_drawedTokens = 0;
            int seaside_drawedTokens = 0;

            int forest_deadCount = 0;
            int seaside_deadCount = 0;

            // Each step adds the opponent's power, capped at MaxDPS, to a camp's accumulated will.
            // A token is drawn each time that total passes another multiple of MaxDPS. Because the
            // increment is at most MaxDPS, each camp loses at most one token per step. For
            // example, an opponent at half of MaxDPS removes one token every second step.
            while (forest_drawedTokens < forestTotalTokenData.Length && seaside_drawedTokens < seasideTotalTokenData.Length)
            {
                totalWill_forest += Math.Min(seaside_totalPower, DIConstants.MaxDPS);
                totalWill_seaside += Math.Min(forest_totalPower, DIConstants.MaxDPS);

                if (totalWill_forest >= (forest_drawedTokens + 1) * DIConstants.MaxDPS)
                {
                    var drawUnitName = forestTotalTokenData[aliveOrderForTempStage_Forest[forest_drawedTokens]];
                    remainingHpBySpawnID_Forest[drawUnitName]--;
                    if (remainingHpBySpawnID_Forest[drawUnitName] == 0)
                    {
                        // When the last hp of a character is drawn, its attack power is removed,
                        // which slows the damage this camp deals in later steps of the run.
                        forest_totalPower -= forestTokens.Find(x => x.SpawnID == drawUnitName).AtkPower;
                        forest_deadCount++;
                    }

                    forest_drawedTokens++;
                }

                if (totalWill_seaside >= (seaside_drawedTokens + 1) * DIConstants.MaxDPS)
                {
                    var drawUnitName = seasideTotalTokenData[aliveOrderForTempStage_Seaside[seaside_drawedTokens]];
                    remainingHpBySpawnID_Seaside[drawUnitName]--;
                    if (remainingHpBySpawnID_Seaside[drawUnitName] == 0)
                    {
                        seaside_totalPower -= seasideTokens.Find(x => x.SpawnID == drawUnitName).AtkPower;
                        seaside_deadCount++;
                    }

                    seaside_drawedTokens++;
                }
            }
            // A run counts as a win only when the opponent's tokens ran out and this camp's did
            // not. If both run out on the same step, neither camp gets the win.
            if (seaside_drawedTokens == seasideTotalTokenData.Length && forest_drawedTokens != forestTotalTokenData.Length)
            {
                forest_winningCount++;
            }
            if (seaside_drawedTokens != seasideTotalTokenData.Length && forest_drawedTokens == forestTotalTokenData.Length)
            {
                seaside_winningCount++;
            }

            // On the first run i is 0, so the zero starting values are replaced instead of winning
            // the Math.Min comparison.
            forest_minDead = i == 0 ? forest_deadCount : Math.Min(forest_minDead, forest_deadCount);
            forest_maxDead = i == 0 ? forest_deadCount : Math.Max(forest_maxDead, forest_deadCount);
            seaside_minDead = i == 0 ? seaside_deadCount : Math.Min(seaside_minDead, seaside_deadCount);
            seaside_maxDead = i == 0 ? seaside_deadCount : Math.Max(seaside_maxDead, seaside_deadCount);
        }
        // Layout is { wins, fewest deaths, most deaths }, as read by GetWinProb, GetWinGrade and
        // GetDeadCount.
        _winRateInfos_Sea[WinRateKey.NORMAL] = new int[] { forest_winningCount, forest_minDead, forest_maxDead };
        _winRateInfos_Mou[WinRateKey.NORMAL] = new int[] { seaside_winningCount, seaside_minDead, seaside_maxDead };
    }
    public void CalculateWinRateWithBattleSkill()
    {
        // Runs two scenarios with the skill's NPCs added: first on the SEASIDE side (stored as
        // GUARD_S), then on the MOUNTAIN side (stored as GUARD_M). Both use the same token-drawing
        // rules as the no-skill calculation.
        List<CharacterInStage> readyCharacters = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle);
        if (readyCharacters.Count == 0)
        {
            return;
        }

        int repeat = DIConstants.RepeatCountForWinRate;

        int forest_winningCount = 0;
        int forest_minDead = 0;
        int forest_maxDead = 0;

        int seaside_winningCount = 0;
        int seaside_minDead = 0;
        int seaside_maxDead = 0;

        List<CharacterInStage> playerCharacters = readyCharacters.FindAll(x => x.Camp == CampType.SEASIDE);
        List<CharacterInStage> enemyCharacters = readyCharacters.FindAll(x => x.Camp == CampType.MOUNTAIN);

        // The skill with GroupID 1 is used directly, so it must exist in SkillManager. Item1 is
        // the NPC's character-data key and Item2 is how many NPCs join.
        BattleSkill temp_btSkill = SkillManager.Instance.BattleSkills.Find(x => x.GroupID == 1);
        var npcSpawnInfo = temp_btSkill.FindNPCInfoForCreateBTCharacter();
        CharacterData npcData = TableDataManager.Instance.FindCharacterData(npcSpawnInfo.Item1);
        // The array is sized for the SEASIDE characters' hp plus npcData.hp for each added NPC.
        string[] player_totalTokenData = new string[playerCharacters.Sum(x => x.MaxHp) + npcData.hp * npcSpawnInfo.Item2];
        Dictionary<string, int> remainingHpBySpawnID_PlayerCamp = new Dictionary<string, int>();
        int tokenIndex = 0;
        for (int i = 0; i < playerCharacters.Count + npcSpawnInfo.Item2; i++)
        {
            // NPC IDs continue the loop index after the real characters. With 3 characters and 2
            // NPCs, the IDs are key_03 and key_04, which keeps the dictionary keys distinct.
            string tokenID = (i < playerCharacters.Count) ? playerCharacters[i].SpawnID : $"{npcSpawnInfo.Item1}_{i:D2}";
            int hp = (i < playerCharacters.Count) ? playerCharacters[i].MaxHp : npcData.hp;
            remainingHpBySpawnID_PlayerCamp.Add(tokenID, hp);
            for (int j = 0; j < hp; j++)
            {
                player_totalTokenData[tokenIndex] = tokenID;
                tokenIndex++;
            }
        }
        var enemy_totalTokenData = new string[enemyCharacters.Sum(x => x.MaxHp)];
        tokenIndex = 0;
        Dictionary<string, int> remainingHpBySpawnID_EnemyCamp = new Dictionary<string, int>();
        for (int i = 0; i < enemyCharacters.Count; i++)
        {
            remainingHpBySpawnID_EnemyCamp.Add(enemyCharacters[i].SpawnID, enemyCharacters[i].MaxHp);
            for (int j = 0; j < enemyCharacters[i].MaxHp; j++)
            {
                enemy_totalTokenData[tokenIndex] = enemyCharacters[i].SpawnID;
                tokenIndex++;
            }
        }

        #region 변수
        int[] aliveOrderForTempStage_Player;
        int[] aliveOrderForTempStage_Enemy;
        int player_totalPower = 0;
        int enemy_totalPower = 0;

        int player_willInPvP = 0;
        int enemy_willInPvP = 0;
        int player_currentTokenCount = 0;
        int enemy_currentTokenCount = 0;
        int player_pvpWinCount = 0;
        int enemy_pvpWinCount = 0;
        int player_deadCount = 0;
        int enemy_deadCount = 0;
        string drawUnitName;
        #endregion

        #region 계산
        for (int i = 0; i < repeat; i++)
        {
            #region 가정 - 플레이어 수호가 되는 상황 + 개당 최대 타수
            aliveOrderForTempStage_Player = CommonMethods.MakeRandomNumberList(player_totalTokenData.Length, 0);
            aliveOrderForTempStage_Enemy = CommonMethods.MakeRandomNumberList(enemy_totalTokenData.Length, 0);

            for (int j = 0; j < playerCharacters.Count + npcSpawnInfo.Item2; j++)
            {
                string tokenID = (j < playerCharacters.Count) ? playerCharacters[j].SpawnID : $"{npcSpawnInfo.Item1}_{j:D2}";
                int hp = (j < playerCharacters.Count) ? playerCharacters[j].MaxHp : npcData.hp;
                // The same ID formula is rebuilt here so the reset reaches exactly the keys that
                // were added above.
                remainingHpBySpawnID_PlayerCamp[tokenID] = hp;
            }
            for (int j = 0; j < enemyCharacters.Count; j++)
            {
                remainingHpBySpawnID_EnemyCamp[enemyCharacters[j].SpawnID] = enemyCharacters[j].MaxHp;
            }

            // Each NPC adds npcData.atk to the SEASIDE side's starting power.
            player_totalPower = playerCharacters.Sum(x => x.AtkPower) + (npcData.atk * npcSpawnInfo.Item2);
            enemy_totalPower = enemyCharacters.Sum(x => x.AtkPower);

            player_willInPvP = 0;
            enemy_willInPvP = 0;

            player_currentTokenCount = 0;
            enemy_currentTokenCount = 0;

            player_deadCount = 0;
            enemy_deadCount = 0;

            while (player_currentTokenCount < player_totalTokenData.Length && enemy_currentTokenCount < enemy_totalTokenData.Length)
            {
                player_willInPvP += Math.Min(enemy_totalPower, DIConstants.MaxDPS);
                enemy_willInPvP += Math.Min(player_totalPower, DIConstants.MaxDPS);

                if (player_willInPvP >= (player_currentTokenCount + 1) * DIConstants.MaxDPS)
                {
                    drawUnitName = player_totalTokenData[aliveOrderForTempStage_Player[player_currentTokenCount]];
                    remainingHpBySpawnID_PlayerCamp[drawUnitName]--;

                    // An NPC's death removes its atk but is not added to the dead count, so the
                    // stored death figures cover real characters only.
                    if (remainingHpBySpawnID_PlayerCamp[drawUnitName] == 0)
                    {
                        if (playerCharacters.Exists(x => x.SpawnID == drawUnitName))
                        {
                            player_totalPower -= playerCharacters.Find(x => x.SpawnID == drawUnitName).AtkPower;
                            player_deadCount++;
                        }
                        else player_totalPower -= npcData.atk;
                    }
                    player_currentTokenCount++;
                }

                if (enemy_willInPvP >= (enemy_currentTokenCount + 1) * DIConstants.MaxDPS)
                {
                    drawUnitName = enemy_totalTokenData[aliveOrderForTempStage_Enemy[enemy_currentTokenCount]];
                    remainingHpBySpawnID_EnemyCamp[drawUnitName]--;
                    if (remainingHpBySpawnID_EnemyCamp[drawUnitName] == 0)
                    {
                        enemy_totalPower -= enemyCharacters.Find(x => x.SpawnID == drawUnitName).AtkPower;
                        enemy_deadCount++;
                    }
                    enemy_currentTokenCount++;
                }
            }
            // Wins on the SEASIDE side go into the "forest" counters, which are saved into
            // _winRateInfos_Sea.
            if (enemy_currentTokenCount == enemy_totalTokenData.Length && player_currentTokenCount != player_totalTokenData.Length)
            {
                forest_winningCount++;
            }
            if (enemy_currentTokenCount != enemy_totalTokenData.Length && player_currentTokenCount == player_totalTokenData.Length)
            {
                seaside_winningCount++;
            }

            forest_minDead = i == 0 ? player_deadCount : Math.Min(forest_minDead, player_deadCount);
            forest_maxDead = i == 0 ? player_deadCount : Math.Max(forest_maxDead, player_deadCount);
            seaside_minDead = i == 0 ? enemy_deadCount : Math.Min(seaside_minDead, enemy_deadCount);
            seaside_maxDead = i == 0 ? enemy_deadCount : Math.Max(seaside_maxDead, enemy_deadCount);
            #endregion
        }
        #endregion
        _winRateInfos_Sea[WinRateKey.GUARD_S] = new int[] { forest_winningCount, forest_minDead, forest_maxDead };
        _winRateInfos_Mou[WinRateKey.GUARD_S] = new int[] { seaside_winningCount, seaside_minDead, seaside_maxDead };

        #region 가정 - 산 수호가 되는 상황 + 개당 최대 타수
        forest_winningCount = 0;
        seaside_winningCount = 0;

        // Both dictionaries are cleared because the NPC IDs now belong to the MOUNTAIN side;
        // reusing the old keys would leave stale NPC entries in the SEASIDE side.
        remainingHpBySpawnID_PlayerCamp.Clear();
        remainingHpBySpawnID_EnemyCamp.Clear();

        // The SEASIDE side is rebuilt without NPCs, and the NPC tokens are appended to the
        // MOUNTAIN side below.
        player_totalTokenData = new string[playerCharacters.Sum(x => x.MaxHp)];
        tokenIndex = 0;
        for (int i = 0; i < playerCharacters.Count; i++)
        {
            remainingHpBySpawnID_PlayerCamp.Add(playerCharacters[i].SpawnID, playerCharacters[i].MaxHp);
            for (int j = 0; j < playerCharacters[i].MaxHp; j++)
            {
                player_totalTokenData[tokenIndex] = playerCharacters[i].SpawnID;
                tokenIndex++;
            }
        }
        enemy_totalTokenData = new string[enemyCharacters.Sum(x => x.MaxHp) + npcData.hp * npcSpawnInfo.Item2];
        tokenIndex = 0;
        for (int i = 0; i < enemyCharacters.Count + npcSpawnInfo.Item2; i++)
        {
            string tokenID = (i < enemyCharacters.Count) ? enemyCharacters[i].SpawnID : $"{npcSpawnInfo.Item1}_{i:D2}";
            int hp = (i < enemyCharacters.Count) ? enemyCharacters[i].MaxHp : npcData.hp;
            remainingHpBySpawnID_EnemyCamp.Add(tokenID, hp);
            for (int j = 0; j < hp; j++)
            {
                enemy_totalTokenData[tokenIndex] = tokenID;
                tokenIndex++;
            }
        }

        // The min and max counters are not reset before this loop, but the i == 0 branch
        // overwrites them on the first run.
        for (int i = 0; i < repeat; i++)
        {
            aliveOrderForTempStage_Player = CommonMethods.MakeRandomNumberList(player_totalTokenData.Length, 0);
            aliveOrderForTempStage_Enemy = CommonMethods.MakeRandomNumberList(enemy_totalTokenData.Length, 0);

            for (int j = 0; j < playerCharacters.Count; j++)
            {
                remainingHpBySpawnID_PlayerCamp[playerCharacters[j].SpawnID] = playerCharacters[j].MaxHp;
            }
            for (int j = 0; j < enemyCharacters.Count + npcSpawnInfo.Item2; j++)
            {
                string tokenID = (j < enemyCharacters.Count) ? enemyCharacters[j].SpawnID : $"{npcSpawnInfo.Item1}_{j:D2}";
                int hp = (j < enemyCharacters.Count) ? enemyCharacters[j].MaxHp : npcData.hp;
                remainingHpBySpawnID_EnemyCamp[tokenID] = hp;
            }

            player_totalPower = playerCharacters.Sum(x => x.AtkPower);
            // This time the NPC attack is added to the MOUNTAIN side.
            enemy_totalPower = enemyCharacters.Sum(x => x.AtkPower) + npcData.atk * npcSpawnInfo.Item2;

            player_willInPvP = 0;
            enemy_willInPvP = 0;

            player_currentTokenCount = 0;
            enemy_currentTokenCount = 0;

            player_deadCount = 0;
            enemy_deadCount = 0;

            while (player_currentTokenCount < player_totalTokenData.Length && enemy_currentTokenCount < enemy_totalTokenData.Length)
            {
                player_willInPvP += Math.Min(enemy_totalPower, DIConstants.MaxDPS);
                enemy_willInPvP += Math.Min(player_totalPower, DIConstants.MaxDPS);

                if (player_willInPvP >= (player_currentTokenCount + 1) * DIConstants.MaxDPS)
                {
                    drawUnitName = player_totalTokenData[aliveOrderForTempStage_Player[player_currentTokenCount]];
                    remainingHpBySpawnID_PlayerCamp[drawUnitName]--;
                    if (remainingHpBySpawnID_PlayerCamp[drawUnitName] == 0)
                    {
                        player_totalPower -= playerCharacters.Find(x => x.SpawnID == drawUnitName).AtkPower;
                        player_deadCount++;
                    }
                    player_currentTokenCount++;
                }

                if (enemy_willInPvP >= (enemy_currentTokenCount + 1) * DIConstants.MaxDPS)
                {
                    drawUnitName = enemy_totalTokenData[aliveOrderForTempStage_Enemy[enemy_currentTokenCount]];
                    remainingHpBySpawnID_EnemyCamp[drawUnitName]--;

                    if (remainingHpBySpawnID_EnemyCamp[drawUnitName] == 0)
                    {
                        // As in the first scenario, NPC deaths lower power without counting as
                        // deaths.
                        if (enemyCharacters.Exists(x => x.SpawnID == drawUnitName))
                        {
                            enemy_totalPower -= enemyCharacters.Find(x => x.SpawnID == drawUnitName).AtkPower;
                            enemy_deadCount++;
                        }
                        else enemy_totalPower -= npcData.atk;
                    }

                    enemy_currentTokenCount++;
                }
            }
            if (enemy_currentTokenCount == enemy_totalTokenData.Length && player_currentTokenCount != player_totalTokenData.Length)
            {
                forest_winningCount++;
            }
            if (enemy_currentTokenCount != enemy_totalTokenData.Length && player_currentTokenCount == player_totalTokenData.Length)
            {
                seaside_winningCount++;
            }

            forest_minDead = i == 0 ? player_deadCount : Math.Min(forest_minDead, player_deadCount);
            forest_maxDead = i == 0 ? player_deadCount : Math.Max(forest_maxDead, player_deadCount);
            seaside_minDead = i == 0 ? enemy_deadCount : Math.Min(seaside_minDead, enemy_deadCount);
            seaside_maxDead = i == 0 ? enemy_deadCount : Math.Max(seaside_maxDead, enemy_deadCount);
        }
        // The same { wins, fewest deaths, most deaths } layout is used, now for the MOUNTAIN-guard
        // scenario.
        _winRateInfos_Sea[WinRateKey.GUARD_M] = new int[] { forest_winningCount, forest_minDead, forest_maxDead };
        _winRateInfos_Mou[WinRateKey.GUARD_M] = new int[] { seaside_winningCount, seaside_minDead, seaside_maxDead };
        #endregion
    }
    public int GetDoubtVar(CampType targetCamp, bool isInBattlePhase)
    {
        // Returns the doubt change for a camp. The table value is raised by 30% for certain
        // reserved skills, scaled by the fame weight percent, and rounded away from zero.
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE)) return 0;

        var info = GetBattleBonusTableInfos(targetCamp, isInBattlePhase);
        sbyte typeRow = info.typeRow;
        sbyte powerOrSupColumn = info.powerOrSupColumn;
        sbyte diffiulty = info.difficulty;
        var battleSupportCampFameLv = GetBtSupBonusLVbyFame(targetCamp);
        var weight = DIConstants.BattleBonusWeight[battleSupportCampFameLv];

        // Returns 0 for an invalid unit count or camp (-1), and for support given to the other
        // camp (-2).
        if (typeRow == -1 || powerOrSupColumn == -1) // Error Case
        {
            return 0;
        }
        else if(powerOrSupColumn == -2) // warning Case
        {
            return 0;
        }

        // The table is indexed by unit-count band (0 to 2), support column (0 for none, 1 to 3 by
        // win grade) and difficulty (0 to 2).
        sbyte ratio = DIConstants.BattleBonusTable_Doubt[typeRow, powerOrSupColumn, diffiulty];

        sbyte addRate = 0;
        // The skill bonus applies only when this camp is directly supported.
        if (powerOrSupColumn >= 1)
        {
            string targetSkill = SkillManager.Instance.CurReservedPlayerBattleSkill?.UName;
            if (targetSkill == "bSkill_Inn_Guard_lv2B" || targetSkill == "bSkill_Inn_Guard_lv3") addRate = 30;
        }

        // Example: a ratio of 10 with a 30 bonus and weight 150 gives 13, then 19.5, which rounds
        // to 20. A ratio of -10 gives -19.5, which rounds to -20.
        float value = ratio + ratio * addRate * 0.01f;
        value = value * weight * 0.01f;

        int drawVar;
        if (value >= 0) drawVar = (int)Math.Ceiling(value);
        else drawVar = (int)Math.Floor(value);
        return drawVar;
    }
    public int GetTokenCount(CampType targetCamp)
    {
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE)) return 0;

        // Always uses the pre-battle unit count (isInBattlePhase false), read from ready
        // characters rather than from the snapshot.
        var info = GetBattleBonusTableInfos(targetCamp, false);
        sbyte typeRow = info.typeRow;
        sbyte powerOrSupColumn = info.powerOrSupColumn;
        sbyte diffiulty = info.difficulty;

        if (typeRow == -1 || powerOrSupColumn == -1) // Error Case
        {
            return 0;
        }
        else if (powerOrSupColumn == -2) // warning Case
        {
            return 0;
        }

        sbyte tokenCount = DIConstants.BattleBonusTable_GuildToken[typeRow, powerOrSupColumn, diffiulty];
        
        // A supported camp earns one extra guild token when its fame support level reaches the
        // column number. For example, column 2 needs level 2 or higher. Column 0 (no support)
        // never gets the extra token.
        var fameLV = GetBtSupBonusLVbyFame(targetCamp);
        bool applyIt;
        if (powerOrSupColumn == 1 && fameLV >= 1) applyIt = true;
        else if (powerOrSupColumn == 2 && fameLV >= 2) applyIt = true;
        else if (powerOrSupColumn == 3 && fameLV >= 3) applyIt = true;
        else applyIt = false;

        return tokenCount + (applyIt ? 1 : 0);
    }
    public int GetGoldTipForSup(CampType targetCamp)
    {
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE)) return 0;
        // Only a battle with direct support pays the tip.
        if(_friendlyCampByDirectSupport == CampType.NONE)
        {
            return 0;
        }
        
        sbyte addRate = 0;
        string targetSkill = SkillManager.Instance.CurReservedPlayerBattleSkill?.UName;
        if (targetSkill == "bSkill_Inn_Guard_lv2A" || targetSkill == "bSkill_Inn_Guard_lv3") addRate = 30;

        // The base tip is taken from the InitBattleValues snapshot and raised by 30% for the
        // listed skills. For example, a base of 50 with the bonus gives 65.0 before
        // ProcessDecimalPoint applies the difficulty column.
        double cal = _goldTipsNoSkill[(int)targetCamp] * (100 + addRate) * 0.01;
        sbyte diffiulty = GetBonusTableColByDiffiulty;
        return CommonMethods.ProcessDecimalPoint(cal, diffiulty);
    }
    // 수호시 - npc 포함 X
    private int PreCalculateDefaultTip(CampType targetCamp)
    {
        // Sums BattleTipPerDeceased by grade over every ready character of the opposing camp,
        // scales the sum by the fame weight percent, and passes it through ProcessDecimalPoint
        // with the difficulty column.
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE)) return 0;
        
        int tipSum = 0;

        var readyChars = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle);
        if (readyChars != null && readyChars.Count != 0)
        {
            for (int i = 0; i < readyChars.Count; i++)
            {
                // The opponent camp does not depend on the loop and comes from
                // CommonMethods.FindOpponentCamp applied to the camp's int value.
                CampType oppoCamp = (CampType)(CommonMethods.FindOpponentCamp((int)targetCamp));
                if (readyChars[i].Camp == oppoCamp) tipSum += DIConstants.BattleTipPerDeceased[(int)readyChars[i].Grade];
            }
        }
        
        var battleSupportCampFameLv = GetBtSupBonusLVbyFame(targetCamp);
        var weight = DIConstants.BattleBonusWeight[battleSupportCampFameLv];

        var cal = tipSum * weight * 0.01;

        sbyte diffiulty = GetBonusTableColByDiffiulty;

        return CommonMethods.ProcessDecimalPoint(cal, diffiulty);
    }
    private sbyte GetBtSupBonusLVbyFame(CampType targetCamp)
    {
        // Any camp other than MOUNTAIN reads the SEASIDE stats. Callers check the camp before
        // calling.
        switch (targetCamp)
        {
            case CampType.MOUNTAIN:
                return InnManagerOnStage.Instance.CampStat_Mou.FameInfos.GetBattleSupportBonusLevel;
            default:
                return InnManagerOnStage.Instance.CampStat_Sea.FameInfos.GetBattleSupportBonusLevel;
        }
    }

    #region Calculate DoubtPerBattle, TokenCount and Stigmate Earned On Battle Complete - Helper
    private (sbyte typeRow, sbyte powerOrSupColumn, sbyte difficulty) GetBattleBonusTableInfos(CampType targetCamp, bool isInBattlePhase)
    {
        // Returns the three indices for the bonus tables. -1 in the first two marks an error, and
        // -2 in the second marks support for the other camp.
        sbyte typeRow = GetBonusTableTypeByNumOfBTCharacters(targetCamp, isInBattlePhase);
        sbyte powerOrSupColumn = GetBonusTableRowByPowerAndSup(targetCamp);
        sbyte difficulty = GetBonusTableColByDiffiulty;
        return (typeRow, powerOrSupColumn, difficulty);
    }
    private sbyte GetBonusTableTypeByNumOfBTCharacters(CampType targetCamp, bool isInBattlePhase)
    {
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE))
        {
            Debug.Log("Error - Not Available CampType");
            return -1;
        }

        int numOfBtCharacter = 0;
        // Before the battle, the count comes from ready characters. During the battle it comes
        // from the snapshot in InitBattleValues, so units lost in the fight do not change the
        // band.
        if (!isInBattlePhase) numOfBtCharacter = PreGetAdvNumberAtBattleByCharManager(targetCamp);
        else 
        {
            numOfBtCharacter = targetCamp == CampType.MOUNTAIN ? _advNumAtBattle[0] : _advNumAtBattle[1];
        }

        // Bands: 1 to 3 units gives 0, 4 to 6 gives 1, and 7 to 10 gives 2. Zero, negative, or
        // more than 10 units returns -1, which the reward methods turn into 0.
        if (numOfBtCharacter <= 0 || numOfBtCharacter > 10) return -1;
        if (numOfBtCharacter <= 3) return 0;
        if (numOfBtCharacter <= 6) return 1;
        return 2;
    }
    private sbyte PreGetAdvNumberAtBattleByCharManager(CampType targetCamp)
    {
        // The result is cast to sbyte, which is enough for the 1 to 10 range the table accepts.
        return (sbyte)(CharacterManager.Instance.Characters.FindAll(x => x.ReadyToBattle)?.Count(x => x.Camp == targetCamp) ?? 0);
    }
    private sbyte GetBonusTableColByDiffiulty
    {
        get
        {
            // Free mode reads difficulty from FM_StageManager, and otherwise from
            // RecordDataManager. Any value outside EASY, NORMAL and HARD falls back to column 0.
            DifficultyType currentDifficulty = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
            switch (currentDifficulty)
            {
                case DifficultyType.EASY: return 0;
                case DifficultyType.NORMAL: return 1;
                case DifficultyType.HARD: return 2;
            }
            return 0;
        }
    }
    private sbyte GetBonusTableRowByPowerAndSup(CampType targetCamp)
    {
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE))
        {
            Debug.Log("Error - Not Available CampType");
            return -1;
        }

        // Column 0 means no direct support. -2 means the support went to the other camp.
        if (_friendlyCampByDirectSupport == CampType.NONE) return 0;
        if (_friendlyCampByDirectSupport != targetCamp) return -2; // 원래부터 이런 상황 들어오면 안됨.

        // Reads the NORMAL win grade, so CalculateWinRateWithoutBattleSkill must have stored an
        // entry before a supported camp is looked up. A weaker estimate maps to column 1 and a
        // stronger one to column 3.
        switch (GetWinGrade_Normal(targetCamp))
        {
            case WinRateGrade.MUSTLOSE: case WinRateGrade.WEAK: return 1;
            case WinRateGrade.EQUAL: return 2;
            case WinRateGrade.STRONG: case WinRateGrade.MUSTWIN: return 3;
        }

        Debug.Log("Error - Not Available WinRateGrade");
        return -1;
    }
    #endregion

    public void InitBattleValues()
    {
        // Clears per-battle state in order, then takes the unit-count and base-tip snapshots from
        // the current ready characters, fame level and difficulty.
        _allBTCharacters.Clear();
        _reservedSkill = null;
        ResetValuesBeforeCalculateBattleData();
        ResetBattleVariablesBySkill();
        isBattleStart = false;
        _advNumAtBattle = new sbyte[] { PreGetAdvNumberAtBattleByCharManager(CampType.MOUNTAIN), PreGetAdvNumberAtBattleByCharManager(CampType.SEASIDE) };
        _goldTipsNoSkill = new int[] { PreCalculateDefaultTip(CampType.MOUNTAIN), PreCalculateDefaultTip(CampType.SEASIDE) };
    }
    private void ResetValuesBeforeCalculateBattleData()
    {
        _atkPower_forest = 0;
        _atkPower_seaside = 0;
        _will_forest = 0;
        _will_seaside = 0;
        _alivedTokens_forest.Clear();
        _alivedTokens_seaside.Clear();
        // A new list object is created instead of clearing the old one, so a list returned earlier
        // by DeadUNames keeps its contents.
        _deadUNames = new List<string>();
    }
    private void ResetBattleVariablesBySkill()
    {
        _winnerCamp = CampType.NONE;

        _friendlyCampByDirectSupport = CampType.NONE;
        _btUnitAtFront.Clear();
    }
    public void AddCharacter(CharacterForBattle uiBTCharacter)
    {
        _allBTCharacters.Add(uiBTCharacter);
    }
    /// <summary>
    /// Rebuilds the token lists and totals from scratch. Skill reservation calls it again so that
    /// changed unit states are reflected.
    /// </summary>
    public void CalculateBattleData()
    {
        ResetValuesBeforeCalculateBattleData();

        for (int i = 0; i < _allBTCharacters.Count; i++)
        {
            var btCharacter = _allBTCharacters[i];
            // Disabled units add no power, tokens or will.
            if (!btCharacter.IsEnabled) continue;

            if (btCharacter.Camp == CampType.MOUNTAIN)
            {
                _atkPower_forest += btCharacter.CurCombatPower;
                for (int j = 0; j < btCharacter.MaxHP; j++)
                {
                    // The unit object is added once per MaxHP point. DrawAlivedToken removes one
                    // entry per hit, so the count left is that camp's remaining hp.
                    _alivedTokens_forest.Add(btCharacter);
                }
                // 100 will per hp point, matching the 100-point step in StartBattle and the 0.01
                // factor in DrawAlivedToken.
                _will_forest += btCharacter.MaxHP * 100;
            }
            else if (btCharacter.Camp == CampType.SEASIDE)
            {
                _atkPower_seaside += btCharacter.CurCombatPower;
                for (int j = 0; j < btCharacter.MaxHP; j++)
                {
                    _alivedTokens_seaside.Add(btCharacter);
                }
                _will_seaside += btCharacter.MaxHP * 100;
            }
        }
    }
    public List<DrawedTokensInfo> StartBattle()
    {
        // Turns RESERVED support effects into ACTIVED before fighting. Avoid and provoke checks
        // only count ACTIVED effects.
        for (int i = 0; i < _allBTCharacters.Count; i++)
        {
            var btUnit = _allBTCharacters[i];
            if (btUnit.SupFxOnMe == null || btUnit.SupFxOnMe.Count == 0) continue;

            foreach (SupportEffect supFx in btUnit.SupFxOnMe)
            {
                if (supFx.State != SupFxState.RESERVED) continue;
                supFx.ReflectSupEffectState(SupFxState.ACTIVED);
            }
        }


        List<DrawedTokensInfo> tokenLogs = new List<DrawedTokensInfo>();

        // 각 진영의 '맥시멈 DPS'. 즉 1초에 입힐 수 있는 최대 dps
        int maxDPS = 100;
        // Each round drains each camp's will by the opponent's power, capped at 100 (one token).
        // DrawAlivedToken then removes tokens until the count matches the will that is left.
        int willInForest = 0;
        int willInSeaside = 0;
        List<(string tokenID, List<BtCharThumbFXType> statuses)> forestTokensInstep = new List<(string tokenID, List<BtCharThumbFXType> statuses)>();
        List<(string tokenID, List<BtCharThumbFXType> statuses)> seasideTokensInstep = new List<(string tokenID, List<BtCharThumbFXType> statuses)>();

        while (_alivedTokens_forest.Count > 0 && _alivedTokens_seaside.Count > 0)
        {
            forestTokensInstep.Clear();
            seasideTokensInstep.Clear();

            // Both damages come from the powers at the start of the round, so deaths in this round
            // only lower the next round's damage.
            int damageFC = Mathf.Min(_atkPower_forest, maxDPS);
            int damageSC = Mathf.Min(_atkPower_seaside, maxDPS);

            _will_forest = Mathf.Max(_will_forest - damageSC, 0);
            _will_seaside = Mathf.Max(_will_seaside - damageFC, 0);

            forestTokensInstep = DrawAlivedToken(CampType.MOUNTAIN);
            seasideTokensInstep = DrawAlivedToken(CampType.SEASIDE);

            // DrawAlivedToken returns null only for camps other than MOUNTAIN and SEASIDE, so
            // every round of this loop is logged.
            if (forestTokensInstep != null && seasideTokensInstep != null)
            {
                DrawedTokensInfo tokenDrawn = new DrawedTokensInfo
                {
                    inForestOnThisTime = (forestTokensInstep.ConvertAll(s => s)),
                    inSeasideOnThisTime = (seasideTokensInstep.ConvertAll(s => s))
                };
                tokenLogs.Add(tokenDrawn);
            }
        }

        _needShowingGotUp = false;

        // The camp with tokens left wins. If both lists emptied in the same round, the winner is
        // NONE.
        if (_alivedTokens_forest.Count > 0)
        {
            _winnerCamp = CampType.MOUNTAIN;
        }
        else if (_alivedTokens_seaside.Count > 0)
        {
            _winnerCamp = CampType.SEASIDE;
        }
        else
        {
            _winnerCamp = CampType.NONE;
        }

        // Runs after the winner is set, because CheckGameOver branches on _winnerCamp.
        CheckGameOver();

        isBattleStart = true;
        return tokenLogs;
    }
    private void CheckGameOver()
    {
        int doubtNext;
        int doubtAfterBT;
        int doubtPerBattle;

        switch (_winnerCamp)
        {
            case CampType.MOUNTAIN:
                // A MOUNTAIN win while SEASIDE was directly supported sets the break-away game
                // over and skips the doubt check.
                if(_friendlyCampByDirectSupport == CampType.SEASIDE)
                {
                    _isGameOver_BreakAway = true;
                    _isGameOver_MaxDoubt = false;
                    return;
                }
                _isGameOver_BreakAway = false;

                doubtNext = InnManagerOnStage.Instance.CampStat_Mou.CurDoubt;
                doubtAfterBT = InnManagerOnStage.Instance.CampStat_Mou.MaxDoubt;
                // Computes the doubt change with the battle-phase unit counts.
                doubtPerBattle = GetDoubtVar(CampType.MOUNTAIN, true);
                var tokenCount = GetTokenCount(CampType.MOUNTAIN);
                var tipCount = GetGoldTipForSup(CampType.MOUNTAIN);
                break;
            case CampType.SEASIDE:
                if (_friendlyCampByDirectSupport == CampType.MOUNTAIN)
                {
                    _isGameOver_BreakAway = true;
                    _isGameOver_MaxDoubt = false;
                    return;
                }
                _isGameOver_BreakAway = false;

                doubtNext = InnManagerOnStage.Instance.CampStat_Sea.CurDoubt;
                doubtAfterBT = InnManagerOnStage.Instance.CampStat_Sea.MaxDoubt;
                doubtPerBattle = GetDoubtVar(CampType.SEASIDE, true);
                tokenCount = GetTokenCount(CampType.SEASIDE);
                tipCount = GetGoldTipForSup(CampType.SEASIDE);
                break;
            // With no winner, neither game-over flag is set.
            default:
                _isGameOver_BreakAway = false;
                _isGameOver_MaxDoubt = false;
                return;
        }

        // Game over by doubt when the camp's current doubt plus this battle's change reaches its
        // MaxDoubt. For example, 8 plus 2 against a maximum of 10 ends the game.
        if (doubtNext + doubtPerBattle >= doubtAfterBT)
        {
            _isGameOver_MaxDoubt = true;
            return;
        }
        _isGameOver_MaxDoubt = false;
    }
    private List<(string tokenID, List<BtCharThumbFXType> statuses)> DrawAlivedToken(CampType targetCamp)
    {
        if (!(targetCamp == CampType.MOUNTAIN || targetCamp == CampType.SEASIDE)) return null;

        List<(string, List<BtCharThumbFXType>)> result = new List<(string uid, List<BtCharThumbFXType> statuses)>();

        List<CharacterForBattle> targetTokens = targetCamp == CampType.MOUNTAIN ? _alivedTokens_forest : _alivedTokens_seaside;
        // The will is copied into a float so that the ceiling below is computed in floating point.
        float _will = targetCamp == CampType.MOUNTAIN ? _will_forest : _will_seaside;

        // Draw count is the current tokens minus ceil(will / 100). For example, 5 tokens with 250
        // will gives 5 - 3 = 2 draws. With will at 0, every remaining token is drawn.
        int tokenCount = targetTokens.Count;
        // 자른 것 가정 (100-1) * 0.01 + 1
        // 0.99  ->  0.0099+1 = 1.0099   결과 1
        if(_will > 0)
        {
            tokenCount -= (int)(((_will - 1f) * 0.01f) + 1f);
        }

        for (int i = 0; i < tokenCount; i++)
        {
            int targetIndex = 0;

            CharacterForBattle alivedToken = null;
            string tokenID;
            List<BtCharThumbFXType> statuses = new List<BtCharThumbFXType>();

            (int provokeTargetIndex, bool isInvokingProvocation) = FindIndexThroughCheckingProvocation(targetCamp);
            targetIndex = provokeTargetIndex;
            if (isInvokingProvocation) statuses.Add(BtCharThumbFXType.PROVOKE);

            alivedToken = targetTokens[targetIndex];
            // An avoided hit leaves the token in the list. Because the will already dropped, the
            // next round's count includes that token again.
            bool isAvoided = CheckAvoidDrawn(alivedToken);
            if (isAvoided) statuses.Add(BtCharThumbFXType.AVOID);

            if (!isAvoided)
            {
                // Each hit removes one hp. When the unit dies, its power is subtracted from its
                // camp's attack so the camp's later damage drops.
                if (alivedToken.ReduceHPAndCheckDeath(1))
                {
                    if (targetCamp == CampType.MOUNTAIN) _atkPower_forest -= alivedToken.CurCombatPower;
                    else _atkPower_seaside -= alivedToken.CurCombatPower;
                    statuses.Add(BtCharThumbFXType.DEAD);

                    // npc이면 dead명단에 넣지 말기
                    if (!alivedToken.IsNPC) _deadUNames.Add(alivedToken.Body.UName);
                }
                // Removing by index is correct here because targetIndex was chosen from this same
                // list in this same pass.
                targetTokens.RemoveAt(targetIndex);
            }
            tokenID = alivedToken.BattleID;
            // The log records the drawn unit's BattleID with PROVOKE, AVOID and DEAD markers.
            result.Add((tokenID, statuses));
        }

        return result;
    }
    private bool CheckAvoidDrawn(CharacterForBattle btUnit)
    {
        // Adds up the values of all ACTIVED avoid effects and clamps a negative total to 0.
        // Range(0, 100) returns 0 to 99, so a total of 30 avoids 30% of the time and 100 or more
        // always avoids.
        int totalValue = 0;
        foreach (var supFx in btUnit.SupFxOnMe)
        {
            if (supFx.SupType != SupportType.BT_U_AVOID || supFx.State != SupFxState.ACTIVED) continue;
            totalValue += CommonMethods.ConvertSupParamToInt(supFx.Param).calculatedValue;
        }
        if (totalValue < 0) totalValue = 0;

        if (UnityEngine.Random.Range(0, 100) < totalValue) return true;
        return false;
    }
    private bool IsSucceedProvocation(CharacterForBattle btUnit)
    {
        // Uses the same percent roll as avoidance, summed over the unit's ACTIVED provoke effects.
        int totalValue = 0;
        foreach (var supFx in btUnit.SupFxOnMe)
        {
            if (supFx.SupType != SupportType.BT_U_PROVOKE || supFx.State != SupFxState.ACTIVED) continue;
            totalValue += CommonMethods.ConvertSupParamToInt(supFx.Param).calculatedValue;
        }
        if (totalValue < 0) totalValue = 0;

        if (UnityEngine.Random.Range(0, 100) < totalValue) return true;
        return false;
    }
    private (int targetIndex, bool isInvokingProvocation) FindIndexThroughCheckingProvocation(CampType targetCamp)
    {
        int targetIndex;
        bool isInvokingProvocation = false;
        List<CharacterForBattle> targetTokens = targetCamp == CampType.MOUNTAIN ? _alivedTokens_forest : _alivedTokens_seaside;

        string keywordProvoke = "sup_BTUnitProvoke";
        List<CharacterForBattle> provokeTargets = new List<CharacterForBattle>();
        // Only units of the drawn camp that have an active effect matching the provoke keyword get
        // a roll, and each rolls once per draw.
        List<CharacterForBattle> BTUnitWithProvoke = AllBTCharacters.FindAll(x => x.Camp == targetCamp && x.HasSupEffectInActive(keywordProvoke));

        if (BTUnitWithProvoke?.Count > 0)
        {
            for (int i = 0; i < BTUnitWithProvoke.Count; i++)
            {
                // A unit that passes its roll contributes every token it still has. A pick among
                // provokeTargets is therefore weighted by remaining hp.
                if (IsSucceedProvocation(BTUnitWithProvoke[i])) provokeTargets.AddRange(targetTokens.FindAll(x => x == BTUnitWithProvoke[i]));
            }
        }

        if (provokeTargets?.Count > 0)
        {
            int provokeIndex = UnityEngine.Random.Range(0, provokeTargets.Count);
            CharacterForBattle provokeTarget = provokeTargets[provokeIndex];
            // FindIndex returns the first entry for that unit. All entries refer to the same
            // object, so which copy is removed does not matter.
            targetIndex = targetTokens.FindIndex(x => x == provokeTarget);
            isInvokingProvocation = true;
        }
        else targetIndex = UnityEngine.Random.Range(0, targetTokens.Count);

        return (targetIndex, isInvokingProvocation);
    }

    public void SelectBattleSkill(BattleSkill refSkill)
    {
        // Only camp-targeted skills show the camp choice buttons, and the buttons receive the
        // skill.
        if (refSkill.TargetType == BSkillTargetType.TARGET_CAMP)
        {
            BattleWindow.Instance.ActivateSelectingCampButtons(true, refSkill);
        }
    }
    public void CancelSelectedBattleSkill(BattleSkill refSkill)
    {
        if (refSkill.TargetType == BSkillTargetType.TARGET_CAMP)
        {
            BattleWindow.Instance.ActivateSelectingCampButtons(false);
        }
        // Clears the winner, direct support and the front-unit list.
        ResetBattleVariablesBySkill();
    }
    public void ReserveBattleSkill(BattleSkill battleSkill, CampType selectingCampType)
    {
        _isInSkillSetupProgress = true;

        // Reserves the skill, repositions the front units, and recomputes battle data before
        // support is set. BattleWindow then reads the updated values.
        battleSkill.Reserve(selectingCampType);
        RefreshShowBtUnitsAtFront();

        CalculateBattleData(); // 유닛 상태 재점검
        // A friendly skill supports the camp that was picked. A hostile skill makes the other camp
        // the supported one.
        if (battleSkill.IsFriendly) _friendlyCampByDirectSupport = selectingCampType;
        else _friendlyCampByDirectSupport = selectingCampType == CampType.MOUNTAIN ? CampType.SEASIDE : CampType.MOUNTAIN;
        
        BattleWindow.Instance.ReflectBattleVar();
        BattleWindow.Instance.RefreshUITokens();
        _reservedSkill = battleSkill;
        BattleWindow.Instance.ActivateSelectingCampButtons(false);

        // The setup flag stays true until StageView finishes leaving skill mode and runs this
        // callback.
        StageView.Instance.OnSkillMode(false, () => {
            _isInSkillSetupProgress = false;
            });
    }
    public void CancelReservedBattleSkill(BattleSkill battleSkill)
    {
        _isInSkillSetupProgress = true;

        battleSkill.CancelReserved();
        RefreshShowBtUnitsAtFront();

        // Recomputes the tokens after the skill is cancelled, then clears direct support so UI
        // values revert to the unsupported case.
        CalculateBattleData(); // 유닛 상태 재점검
        _friendlyCampByDirectSupport = CampType.NONE;
        
        BattleWindow.Instance.ReflectBattleVar();
        BattleWindow.Instance.RefreshUITokens();
        _reservedSkill = null;
        BattleWindow.Instance.ActivateSelectingCampButtons(false);
        _isInSkillSetupProgress = false;
    }
    public void UpdateBTCharListWhenBTCharDestroy(CharacterForBattle target)
    {
        // Removes every reference to the unit so later CalculateBattleData calls skip it.
        _allBTCharacters.RemoveAll(x => x == target);
    }
    private void RefreshShowBtUnitsAtFront()
    {
        // Picks the position table by whether the count of front units is even or odd. Each row
        // holds an x and a y value.
        int[,] posList = (_btUnitAtFront.Count % 2 == 0) ? BattleWindow.Instance.PosForEvenNumNPC : BattleWindow.Instance.PosForOddNumNPC;
        for (int i = 0; i < _btUnitAtFront.Count; i++)
        {
            int index = i;
            // Units beyond the table's rows fall back to row 0 and share that spot.
            if (i >= posList.GetLength(0))
            {
                Debug.LogWarning("Warning: Supporter Count > PosLists Count");
                index = 0;
            }
            int widthRate = posList[index, 0];
            int heightRate = posList[index, 1];

            // SEASIDE units are mirrored to the negative x side, and MOUNTAIN units use the
            // positive value.
            if (_btUnitAtFront[i].Camp == CampType.SEASIDE)
                _btUnitAtFront[i].transform.localPosition = new Vector3(widthRate * -1, heightRate);
            else _btUnitAtFront[i].transform.localPosition = new Vector3(widthRate, heightRate);

            _btUnitAtFront[i].gameObject.SetActive(true);
        }
    }
    public void AddBtNpcAtFrontList(CharacterForBattle target)
    {
        _btUnitAtFront.Add(target);
    }
    public void RemoveBtNpcAtFrontList(CharacterForBattle target)
    {
        // Hides the unit before removing it from the list, so RefreshShowBtUnitsAtFront no longer
        // places or shows it.
        target.gameObject.SetActive(false);
        _btUnitAtFront.Remove(target);
    }
}
