/*
 * Tests that drive real battles through BattleManager, advanced in frames of 0.05 s of game time
 * with Engine.RunFrame. The constructor loads a small game metadata set and sets the local account
 * before each test, and Dispose tears the battle down afterwards. Team builds a side from that
 * metadata, Start launches the battle and waits for the first round, and Fighter looks up one
 * character's manager. The tests then call abilities, damage and effects directly, or subscribe to
 * BattleManager's events to check the order of play and the AP spent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/// <summary>
/// Battles run by the game's BattleManager on the engine stand-in, from teams built with
/// BattleSystem.BuildBattleCharacter.
/// </summary>
[Collection("Engine")]
public class BattleTests : IDisposable
{
    /// <summary>
    /// Ability IDs. Each active ability's effect has the same ID as the ability, except Steady,
    /// whose effect is 6.
    /// </summary>
    const int Strike = 1, Mend = 2, Venom = 3, Bash = 4, Gamble = 5, Steady = 6;

    public BattleTests()
    {
        // Every effect built here carries TargetingRestrictions.Alive, which the dead-target test
        // depends on.
        AbilityEffect Effect(int id, EffectTypes type, float multiplier, float baseValue, float chance, TargetingMethods method)
        {
            return new AbilityEffect { EffectID = id, EffectType = type, Multiplier = multiplier, BaseValue = baseValue, Chance = chance, TargetingMethod = method, TargetingRestriction = TargetingRestrictions.Alive };
        }
        // Builds an active ability whose AP cost is paid once per use, whatever number of effects
        // it lists.
        Ability Skill(int id, int apCost, params int[] effects)
        {
            return new Ability { ID = id, AbilityType = AbilityTypes.Active, APCost = apCost, Effects = effects.ToList() };
        }
        // Each character gets exactly one evolution, keyed 1, with ID id * 10 + 1. For example,
        // character 2 gets evolution 21 with Strike, Venom and Steady, in that order.
        Character Fighter(int id, params int[] abilities)
        {
            // Two actives and a passive, as the HUD's three ability buttons take them.
            return new Character { CharacterID = id, Evolutions = new Dictionary<int, Evolution> { { 1, new Evolution { ID = id * 10 + 1, CharacterID = id, EvolutionNumber = 1, AbilityIDs = abilities.Append(Steady).ToList() } } } };
        }

        // Effect 5 has a chance of 0, so Gamble can never land unless NoChance is set. Character 4
        // lists Gamble first, so its AllAbilities.First() is Gamble. Battle boost 1 casts Strike
        // for 1 AP.
        GameMetadata.LoadGameStruct(new GameStruct
        {
            _AbilityEffects = new Dictionary<int, AbilityEffect>
            {
                { 1, Effect(1, EffectTypes.Damage, 1f, 0, 1f, TargetingMethods.EnemyWithTarget) },
                { 2, Effect(2, EffectTypes.Heal, 0.8f, 0, 1f, TargetingMethods.Targeted) },
                { 3, Effect(3, EffectTypes.Poison, 0.3f, 3, 1f, TargetingMethods.EnemyWithTarget) },
                { 4, Effect(4, EffectTypes.Stun, 0f, 1, 1f, TargetingMethods.EnemyWithTarget) },
                { 5, Effect(5, EffectTypes.Damage, 1f, 0, 0f, TargetingMethods.EnemyWithTarget) },
                { 6, Effect(6, EffectTypes.OffBoost, 1f, 0, 1f, TargetingMethods.Self) },
            },
            _Abilities = new[] { Skill(Strike, 1, 1), Skill(Mend, 2, 2), Skill(Venom, 2, 1, 3), Skill(Bash, 2, 4), Skill(Gamble, 1, 5), new Ability { ID = Steady, AbilityType = AbilityTypes.Passive, Effects = new List<int> { 6 } } }.ToDictionary(a => a.ID),
            _Characters = new[] { Fighter(1, Strike, Mend), Fighter(2, Strike, Venom), Fighter(3, Strike, Bash), Fighter(4, Gamble, Strike) }.ToDictionary(c => c.CharacterID),
            _Items = new Dictionary<int, Item>(),
            _BattleBoosts = new Dictionary<int, BattleBoost> { { 1, new BattleBoost { ID = 1, AbilityID = Strike, APCost = 1 } } },
            _AssetManifest = new Dictionary<int, GameAssetInfo>(),
            _BattleFlags = new Dictionary<int, BattleFlag>(),
        });
        // Makes Account.AccountID 1, the same ID the tests give the player's Team, so
        // SetBotModeForAccount(Account.AccountID, …) reaches that side.
        Account.account = new AccountData { AccountID = 1 };
    }

    /// <summary>
    /// Runs after every test. NoChance is static and would otherwise leak into the next test. The
    /// extra frame lets OnClose's teardown run before the next battle starts.
    /// </summary>
    public void Dispose()
    {
        BattleManager.NoChance = false;
        if (BattleManager.HasInstance)
        {
            BattleManager.Instance.OnClose();
        }
        Engine.RunFrame(0.05f);
    }

    /// <summary>
    /// The account ID also becomes the team's Owner. Every character is built from GameMetadata
    /// with the same arguments, 5 and 1, so both sides' copies of a character start with the same
    /// stats.
    /// </summary>
    static BattleAccountModel Team(int accountId, bool bot, AITypes ai, params int[] characters)
    {
        var account = new BattleAccountModel { ID = accountId, Name = "Team" + accountId, IsBot = bot, AIType = ai, Team = new BattleTeamModel { Owner = accountId } };
        foreach (int id in characters)
        {
            account.Team.Characters.Add(BattleSystem.BuildBattleCharacter(GameMetadata.Characters[id], 5, 1));
        }
        return account;
    }

    /// <summary>
    /// Starts the battle and runs frames until the first round has begun.
    /// </summary>
    static BattleManager Start(BattleAccountModel player, BattleAccountModel opponent, bool autoplay = false)
    {
        // An Arena battle, so sudden death applies from round 10, and MissionID -1 as for a
        // non-mission battle.
        var data = new BattleDataModel { BattleGuid = Guid.NewGuid(), BattleType = BattleTypes.Arena, PrefabName = "Arena_1", MissionID = -1, Player1 = player, Player2 = opponent };
        BattleSystem.StartBattle(data, null);
        if (!opponent.IsBot)
        {
            // Against another player the server reports when both clients have loaded.
            GameOperations.AllBattleAssetsLoaded(null);
        }
        // Autoplay hands the local account (ID 1) to the game's AI, so neither side waits for
        // input.
        if (autoplay)
        {
            BattleManager.SetBotModeForAccount(Account.AccountID, true);
        }
        // Subscribing after StartBattle still catches the first round, because it only begins on a
        // later frame. Up to 400 frames gives at most 20 s of game time before the asserts fail.
        bool begun = false;
        BattleManager.Instance.OnRoundStartOut += team => begun = true;
        for (int i = 0; i < 400 && !begun; i++)
        {
            Engine.RunFrame(0.05f);
        }
        Assert.True(BattleManager.Instance.InProgress);
        Assert.True(begun);
        return BattleManager.Instance;
    }

    /// <summary>
    /// Stops as soon as the battle ends, so a budget such as 20 frames (1 s) never runs frames past
    /// the end.
    /// </summary>
    static void RunFrames(int frames)
    {
        for (int i = 0; i < frames && !BattleSystem.CurrentBattle.BattleEnded; i++)
        {
            Engine.RunFrame(0.05f);
        }
    }

    /// <summary>
    /// First throws if no character of that ID is on that account's side, which fails the test at
    /// once.
    /// </summary>
    static CharacterManager Fighter(BattleManager bm, int accountId, int characterId)
    {
        return bm.CharacterManagers.First(cm => cm.CachedAccount.ID == accountId && cm.CachedCharacter.CharacterID == characterId);
    }

    [Fact]
    public void TheHUDShowsANodePerCharacter_AndItsRoundBannerBeginsTheFirstRound()
    {
        // Builds the battle by hand rather than with Start, so that both round-start events can be
        // subscribed before any frame runs.
        var data = new BattleDataModel { BattleGuid = Guid.NewGuid(), BattleType = BattleTypes.Arena, PrefabName = "Arena_1", MissionID = -1,
            Player1 = Team(1, false, AITypes.Smart, 1, 2), Player2 = Team(2, true, AITypes.Smart, 3) };
        BattleSystem.StartBattle(data, null);
        BattleManager bm = BattleManager.Instance;
        float roundIn = -1f, roundOut = -1f;
        bm.OnRoundStartIn += team => roundIn = Time.time;
        bm.OnRoundStartOut += team => roundOut = Time.time;
        for (int i = 0; i < 400 && roundOut < 0f; i++)
        {
            Engine.RunFrame(0.05f);
        }

        APBattleHUD hud = APBattleHUD.instance;
        Assert.True(hud != null && bm.BattleHUDInited);
        // The HUD's nodes must list each team's characters in the same order as
        // BattleManager.CharacterManagers.
        Assert.Equal(bm.CharacterManagers.Where(cm => cm.CachedAccount.ID == 1), hud.HUDTeam01.Select(n => n.character));
        Assert.Equal(bm.CharacterManagers.Where(cm => cm.CachedAccount.ID == 2), hud.HUDTeam02.Select(n => n.character));
        // The round begins when the HUD's "Round 1" banner has faded (1.5 s), not before.
        Assert.Equal("Round 1", hud.RoundText.text);
        Assert.True(roundIn >= 0f && roundOut - roundIn >= 1.5f, "round start in at " + roundIn + ", out at " + roundOut);
        // Account 1, Player1, takes the first round.
        Assert.Equal(1, bm.CurrentTeamID);
    }

    [Fact]
    public void TwoBotTeamsFightUntilOneHasNoOneLeft()
    {
        var player = Team(1, false, AITypes.Smart, 1, 2, 3);
        player.BattleBoostID = 1;
        // The player side is autoplayed and the opponent is a bot, so the AI plays both sides and
        // Start skips the assets-loaded report.
        var bm = Start(player, Team(2, true, AITypes.Smart, 1, 2, 3), true);
        // The boost costs 1 AP, so it is castable from the first round.
        Assert.True(bm.BattleBoosts[1].CanCast());

        // Each use must be a castable ability of the team whose round it is, paid from its AP.
        var uses = new List<string>();
        var illegal = new List<string>();
        bool poisonTicked = false;
        int apBefore = 0;
        // Runs before each targeted ability's logic. It saves the AP for the AP check below and
        // marks a use illegal if it comes from the team not in turn, costs more than the AP left,
        // or has a dead source or target.
        BattleManager.TargetedAbilityDelegate check = (target, source, ability) =>
        {
            apBefore = bm.AP;
            uses.Add(source.CachedAccount.ID + ":" + ability.AbilityRef.ID);
            if (source.CachedAccount.ID != bm.CurrentTeamID || ability.APCost > bm.AP || source.isDead || target.isDead)
            {
                illegal.Add(uses.Last());
            }
        };
        bm.OnTargetedAbilityPreLogic += check;
        // Each completion must lower the AP by exactly the ability's cost, measured against the AP
        // saved by the last pre-logic call.
        bm.OnAbilityComplete += (source, ability) =>
        {
            if (bm.AP != apBefore - ability.APCost)
            {
                illegal.Add("AP " + apBefore + " -> " + bm.AP);
            }
        };
        // Poison hurts at the end of each round, with no ability used.
        var healthBeforeRoundEnd = new Dictionary<CharacterManager, float>();
        // Snapshots the Defense, used here as current health, of each living poisoned character.
        // Any drop by the round's end-out event counts as a poison tick.
        bm.OnRoundEndIn += team =>
        {
            healthBeforeRoundEnd.Clear();
            foreach (CharacterManager cm in bm.CharacterManagers.Where(c => c.HasStatusEffect(EffectTypes.Poison) && !c.isDead))
            {
                healthBeforeRoundEnd[cm] = cm.Defense;
            }
        };
        bm.OnRoundEndOut += team => poisonTicked |= healthBeforeRoundEnd.Any(p => p.Key.Defense < p.Value);

        // 20000 frames is 1000 s of game time, an upper bound the battle must finish within.
        RunFrames(20000);

        Assert.True(BattleSystem.CurrentBattle.BattleEnded);
        Assert.False(bm.InProgress);
        Assert.Empty(illegal);
        Assert.Contains(uses, u => u.StartsWith("1:"));
        Assert.Contains(uses, u => u.StartsWith("2:"));
        Assert.Contains(uses, u => u.EndsWith(":" + Venom));
        Assert.True(poisonTicked);

        // The results looked up by the battle's GUID must be the very object the current battle
        // holds.
        BattleResultsModel results = BattleSystem.GetBattleResults(bm.CachedBattleData.BattleGuid);
        Assert.Same(results, BattleSystem.CurrentBattle.BattleResults);
        bool playerAlive = bm.CharacterManagers.Any(cm => cm.CachedAccount.ID == 1 && !cm.isDead);
        bool opponentAlive = bm.CharacterManagers.Any(cm => cm.CachedAccount.ID == 2 && !cm.isDead);
        // Exactly one side has survivors, and that side decides Victory.
        Assert.NotEqual(playerAlive, opponentAlive);
        Assert.Equal(playerAlive, results.Victory);
        Assert.Equal(bm.RoundNumber, results.Rounds);
        // PlayerLosses must hold the IDs of the player's dead characters, compared regardless of
        // order.
        Assert.Equal(bm.CharacterManagers.Where(cm => cm.CachedAccount.ID == 1 && cm.isDead).Select(cm => cm.CachedCharacter.CharacterID).OrderBy(i => i),
            results.PlayerLosses.OrderBy(i => i));
    }

    [Fact]
    public void ARoundGivesAPAndAnAbilityCostsIt()
    {
        // Both sides are human here, so Start reports the assets loaded and no AI acts. Every use
        // comes from the test.
        var bm = Start(Team(1, false, AITypes.Smart, 2), Team(2, false, AITypes.Smart, 1));
        CharacterManager venomous = Fighter(bm, 1, 2), enemy = Fighter(bm, 2, 1);
        Assert.Equal(1, bm.RoundNumber);
        Assert.Equal(1, bm.CurrentTeamID);
        Assert.Equal(bm.StartingAP + bm.APPerRound, bm.AP);

        BattleAbility venom = venomous.AllAbilities.First(a => a.AbilityRef.ID == Venom);
        Assert.False(venom.CanCast());
        // Venom is activated with no target chosen. The asserts expect 1 AP left afterwards and
        // the enemy's Defense unchanged.
        venom.Activate();
        RunFrames(20);
        Assert.Equal(1, bm.AP);
        Assert.Equal(enemy.CachedCharacter.Defense, enemy.Defense);

        BattleAbility strike = venomous.AllAbilities.First(a => a.AbilityRef.ID == Strike);
        bm.Targeted = enemy;
        strike.Activate();
        RunFrames(20);
        // Strike costs 1, so the AP falls from 1 to 0.
        Assert.Equal(0, bm.AP);
        // Damage is the striker's Offense rounded up. An Offense of 7.2, for example, takes 8 off
        // Defense, and the cached character's CurrentHealth follows it.
        Assert.Equal(enemy.CachedCharacter.Defense - Mathf.CeilToInt(venomous.Offense), enemy.Defense);
        Assert.Equal(enemy.Defense, enemy.CachedCharacter.CurrentHealth);
        Assert.True(strike.CastThisRound);
    }

    [Fact]
    public void ADeadCharacterTakesNoDamageAndIsNotTargeted()
    {
        var bm = Start(Team(1, false, AITypes.Smart, 1), Team(2, false, AITypes.Smart, 1, 2));
        CharacterManager striker = Fighter(bm, 1, 1), first = Fighter(bm, 2, 1), second = Fighter(bm, 2, 2);

        // Damage beyond the remaining Defense leaves it at 0, not negative, and marks the
        // character dead. Later damage leaves it at 0.
        first.ApplyDamage(striker, null, first.Defense + 100f);
        Assert.True(first.isDead);
        Assert.Equal(0f, first.Defense);
        first.ApplyDamage(striker, null, 50f);
        Assert.Equal(0f, first.Defense);

        // Targeting the dead character still makes Strike land, but on the living ally, through
        // the Alive restriction on EnemyWithTarget.
        bm.Targeted = first;
        striker.AllAbilities.First(a => a.AbilityRef.ID == Strike).Activate();
        RunFrames(20);
        Assert.Equal(0f, first.Defense);
        Assert.True(second.Defense < second.CachedCharacter.Defense);
    }

    [Fact]
    public void NoChanceMakesARollThatCannotSucceedSucceed()
    {
        var bm = Start(Team(1, false, AITypes.Smart, 4, 4), Team(2, false, AITypes.Smart, 1));
        CharacterManager enemy = Fighter(bm, 2, 1);
        bm.Targeted = enemy;
        // The first character's first ability is Gamble, whose effect chance of 0 leaves the enemy
        // unharmed.
        bm.CharacterManagers[0].AllAbilities.First().Activate();
        RunFrames(20);
        Assert.Equal(enemy.CachedCharacter.Defense, enemy.Defense);

        BattleManager.NoChance = true;
        // AP is set to 1 again so the second Gamble, with the same zero chance, can be paid for.
        // It now lands because NoChance is set.
        bm.AP = 1;
        bm.Targeted = enemy;
        bm.CharacterManagers[1].AllAbilities.First().Activate();
        RunFrames(20);
        Assert.True(enemy.Defense < enemy.CachedCharacter.Defense);
    }

    [Fact]
    public void AHordeBringsInItsNextCharacterForEachFallenOneAndIsBeatenWhenExhausted()
    {
        var horde = Team(2, false, AITypes.Smart, 1, 2, 3);
        // One active character at a time, with the HordeCounter starting at 2.
        horde.Team.MaximumActiveCharacters = 1;
        horde.Team.HordeCounter = 2;
        var loaded = new List<CharacterManager>();
        Action<CharacterManager> onLoaded = loaded.Add;
        // OnHordeCharacterLoaded is a static event, so the finally block unsubscribes it even when
        // an assert fails.
        BattleEvents.OnHordeCharacterLoaded += onLoaded;
        try
        {
            var bm = Start(Team(1, false, AITypes.Smart, 1), horde);
            CharacterManager striker = Fighter(bm, 1, 1);
            for (int fallen = 0; fallen < 3; fallen++)
            {
                // Single fails if more than one horde character is alive, so each fallen one must
                // be replaced by exactly the next in list order.
                CharacterManager front = bm.CharacterManagers.Single(cm => cm.CachedAccount.ID == 2 && !cm.isDead);
                Assert.Equal(horde.Team.Characters[fallen], front.CachedCharacter);
                Assert.Equal(2 - fallen, horde.Team.HordeCounter);
                Assert.True(bm.InProgress);
                front.ApplyDamage(striker, null, front.Defense + 1f);
                // Ending the turn lets the manager bring in the next horde character and lower the
                // counter: 2, 1, then 0.
                BattleManager.EndTurn();
            }
            // Only characters 2 and 3 are brought in, each with a world object, and the third fall
            // ends the battle in the player's favour.
            Assert.Equal(horde.Team.Characters.Skip(1), loaded.Select(cm => cm.CachedCharacter));
            Assert.True(loaded.All(cm => cm.WorldObject != null));
            Assert.True(BattleSystem.CurrentBattle.BattleEnded);
            Assert.True(BattleSystem.CurrentBattle.BattleResults.Victory);
        }
        finally
        {
            BattleEvents.OnHordeCharacterLoaded -= onLoaded;
        }
    }

    [Fact]
    public void EndedShrinksAndDisorientGiveBackTheirOffenseAndStopRaisingAPCosts()
    {
        var bm = Start(Team(1, false, AITypes.Smart, 1), Team(2, false, AITypes.Smart, 2, 3));
        CharacterManager fighter = Fighter(bm, 1, 1), first = Fighter(bm, 2, 2), second = Fighter(bm, 2, 3);
        float offense = fighter.Offense;

        // The second Shrink finds the offense already at 0.
        fighter.ApplyEffect(first, null, "Shrink", 1, 1f, offense + 10f);
        fighter.ApplyEffect(second, null, "Shrink", 1, 1f, offense + 10f);
        fighter.ApplyEffect(first, null, "Disorient", 1, 1f, 0f);
        Assert.Equal(0f, fighter.Offense);
        // A Sunbeam lasts its Duration, one round.
        fighter.ApplyEffect(first, null, "Sunbeam", 1, 1f, 0f);
        Assert.Equal(1, fighter.ActiveEffects.OfType<StatusEffect_Sunbeam>().Single().DisplayNumber);
        // Four rounds, each ended directly and given 60 frames (3 s), outlast every one-round
        // effect applied above.
        for (int round = 0; round < 4; round++)
        {
            BattleManager.EndRound();
            RunFrames(60);
        }
        Assert.DoesNotContain(fighter.ActiveEffects, e => e is StatusEffect_Shrink || e is StatusEffect_Disorient || e is StatusEffect_Sunbeam);
        // Offense must return exactly to its value before the effects.
        Assert.Equal(offense, fighter.Offense);

        int[] costs = fighter.ActiveAbilities.Select(a => a.APCost).ToArray();
        // Two more rounds with no effects left must not change any active ability's AP cost.
        for (int round = 0; round < 2; round++)
        {
            BattleManager.EndRound();
            RunFrames(60);
        }
        Assert.Equal(costs, fighter.ActiveAbilities.Select(a => a.APCost));
    }

    [Fact]
    public void AGuardianTakesItsShareOfDamageDealtWithNoAbility()
    {
        var bm = Start(Team(1, false, AITypes.Smart, 1, 2), Team(2, false, AITypes.Smart, 3));
        CharacterManager ally = Fighter(bm, 1, 1), guardian = Fighter(bm, 1, 2), enemy = Fighter(bm, 2, 3);
        // A guardian effect with a value of 0.5 on the ally's teammate.
        guardian.ApplyEffect(guardian, null, "GuardianTarget", 2, 0.5f, 0f);

        ally.ApplyDamage(enemy, null, 20f);
        Assert.True(guardian.Defense < guardian.CachedCharacter.Defense);
        // The 20 damage is split between ally and guardian, and together they must lose exactly
        // 20.
        Assert.Equal(20f, ally.CachedCharacter.Defense - ally.Defense + guardian.CachedCharacter.Defense - guardian.Defense);
    }

    [Fact]
    public void SuddenDeathDoublesDamageFromRoundTenOutsideHordeBossAndTutorialBattles()
    {
        // The multiplier is 1 up to round 9 and 2 from round 10 in an Arena. Horde, boss and
        // tutorial battles keep 1 even at round 30.
        Assert.Equal(1f, BattleManager.GetSuddenDeathMultiplier(9, BattleTypes.Arena));
        Assert.Equal(2f, BattleManager.GetSuddenDeathMultiplier(10, BattleTypes.Arena));
        Assert.Equal(1f, BattleManager.GetSuddenDeathMultiplier(30, BattleTypes.HordeEncounter));
        Assert.Equal(1f, BattleManager.GetSuddenDeathMultiplier(30, BattleTypes.BossEncounter));
        Assert.Equal(1f, BattleManager.GetSuddenDeathMultiplier(30, BattleTypes.Tutorial));

        var bm = Start(Team(1, false, AITypes.Smart, 1), Team(2, false, AITypes.Smart, 1));
        CharacterManager striker = Fighter(bm, 1, 1), enemy = Fighter(bm, 2, 1);
        // Setting the round number alone turns SuddenDeath on, so 3 damage takes 6 Defense.
        bm.RoundNumber = 10;
        Assert.True(bm.SuddenDeath);
        enemy.ApplyDamage(striker, null, 3f);
        Assert.Equal(enemy.CachedCharacter.Defense - 6f, enemy.Defense);
    }

    [Fact]
    public void TheServersReportOfAnotherPlayersStatusReachesRemoteAccountData()
    {
        Start(Team(1, false, AITypes.Smart, 1), Team(2, false, AITypes.Smart, 1));
        var status = new RemoteAccountStatusModel { IsConnected = true, AccountData = Team(3, false, AITypes.Smart, 2), EnemiesDefeated = 4 };
        // Calls the client's handler for the server op directly, with the model serialized as the
        // server would send it.
        GameOperations.ServerOpMappings[GameServerOps.NotifyRemoteAccountStatusUpdated](new ServerOperationItemModel
        {
            op = GameServerOps.NotifyRemoteAccountStatusUpdated,
            data = OpSerializer<RemoteAccountStatusModel>.Serialize(status),
        });
        // RemoteAccountData is keyed by the ID of the AccountData inside the status, 3 here.
        Assert.Equal(4, BattleManager.RemoteAccountData[3].EnemiesDefeated);
        Assert.True(BattleManager.RemoteAccountData[3].IsConnected);
    }
}
