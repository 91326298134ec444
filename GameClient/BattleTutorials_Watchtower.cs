/*
 * Drives tutorial dialogues for the Watchtower missions from battle events. At battle start it
 * records the battle GUIDs of the local player's characters with CharacterID 27, 44 and 50.
 * Turn-start, damage and turn-end events then pick a handler by MissionID. Missions 1, 2 and the
 * one with ID 6 act at turn start, while mission 3 is split: damage to a character with ID 27 sets
 * a flag, and the next turn end shows its dialogue. The triggered flag is shared by Mission_1 and
 * both mission 3 handlers.
 */
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System;
using UnityEngine;

public class BattleTutorials_Watchtower : MonoBehaviour
{
    /// <summary>
    /// Guid.Empty means that character was not found on the local team, and every handler that
    /// needs it returns early.
    /// </summary>
    Guid KnightId = Guid.Empty;
    Guid SorcererId = Guid.Empty;
    Guid BanditGirlId = Guid.Empty;
    /// <summary>
    /// Mission_1 uses this as a one-shot guard, while mission 3 sets and clears it as a pending
    /// signal.
    /// </summary>
    bool triggered;

    private void Awake()
    {
        BattleEvents.OnBattleStartOut += OnBattleStartOut;
        BattleEvents.OnTurnStartOut += OnTurnStartOut;
        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnTurnEndIn += OnTurnEndIn;
    }

    private void OnDestroy()
    {
        BattleEvents.OnBattleStartOut -= OnBattleStartOut;
        BattleEvents.OnTurnStartOut -= OnTurnStartOut;
        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnTurnEndIn -= OnTurnEndIn;
    }

    private void OnBattleStartOut()
    {
        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null)
            return;

        // Only the entry whose ID matches the local account is read, so opposing characters with
        // the same CharacterID are never recorded.
        foreach (BattleAccountModel player in BattleSystem.CurrentBattle.BattleData.Players.Values)
        {
            if (player.ID != Account.AccountID)
                continue;

            foreach (BattleCharacterModel character in player.Team.Characters)
            {
                switch (character.CharacterID)
                {
                    case 27:
                        this.BanditGirlId = character.BattleCharacterGuid;
                        break;
                    case 44:
                        this.KnightId = character.BattleCharacterGuid;
                        break;
                    case 50:
                        this.SorcererId = character.BattleCharacterGuid;
                        break;
                }
            }
        }
    }

    private void OnTurnStartOut()
    {
        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null || BattleManager.Instance == null || BattleManager.Instance.ActiveTeam == null)
            return;

        // MissionID 6 dispatches to Mission_4; mission IDs not listed here do nothing at turn
        // start.
        switch (BattleSystem.CurrentBattle.BattleData.MissionID)
        {
            case 1:
                Mission_1();
                break;
            case 2:
                Mission_2();
                break;
            case 6:
                Mission_4();
                break;
        }
    }

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager target, string source, float amount)
    {
        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null || BattleManager.Instance == null || BattleManager.Instance.ActiveTeam == null)
            return;

        switch (BattleSystem.CurrentBattle.BattleData.MissionID)
        {
            case 3:
                // The match is by CharacterID on the damaged character, not by the recorded GUID,
                // so damage to any character with ID 27 triggers mission 3.
                if (target.CachedCharacter.CharacterID == 27)
                    Mission_3_Trigger();
                break;
        }
    }

    private void OnTurnEndIn()
    {
        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleData == null || BattleManager.Instance == null || BattleManager.Instance.ActiveTeam == null)
            return;

        switch (BattleSystem.CurrentBattle.BattleData.MissionID)
        {
            case 3:
                Mission_3_Execute();
                break;
        }
    }

    /// <summary>
    /// Runs once per component: it needs round 1, the local player's turn and a recorded
    /// BanditGirlId, and it selects that character before showing the dialogue.
    /// </summary>
    private void Mission_1()
    {
        if (this.triggered)
            return;

        if (BattleSystem.CurrentBattle.BattleData.CurrentRoundNumber != 1)
            return;

        // ActiveTeamId is compared with the account ID, so this passes only on the local player's
        // turn.
        if (BattleSystem.CurrentBattle.BattleData.ActiveTeamId != Account.AccountID)
            return;

        if (this.BanditGirlId == Guid.Empty)
            return;

        this.triggered = true;

        BattleManager.SelectCaster(BattleManager.GetCharacterManager(this.BanditGirlId));

        Account.ShowDialogue(Account.Dialogues.WatchtowerTutorials_Mission1, null);
    }

    /// <summary>
    /// Has no one-shot guard, so it selects the sorcerer and shows the dialogue at every local turn
    /// start with at least 3 AP.
    /// </summary>
    private void Mission_2()
    {
        if (BattleManager.Instance.AP < 3)
            return;

        if (BattleSystem.CurrentBattle.BattleData.ActiveTeamId != Account.AccountID)
            return;

        if (this.SorcererId == Guid.Empty)
            return;

        CharacterManager character = BattleManager.GetCharacterManager(this.SorcererId);

        if (character == null)
            return;

        BattleManager.SelectCaster(character);

        Account.ShowDialogue(Account.Dialogues.WatchtowerTutorials_Mission2, null);
    }

    /// <summary>
    /// Only records the hit; the dialogue waits for the turn end so it is not shown in the middle
    /// of the damage event.
    /// </summary>
    private void Mission_3_Trigger()
    {
        this.triggered = true;
    }

    private void Mission_3_Execute()
    {
        if (!this.triggered)
            return;

        // The flag is cleared before the knight checks, so one hit yields at most one dialogue
        // attempt even if the knight is missing.
        this.triggered = false;

        if (this.KnightId == Guid.Empty)
            return;

        CharacterManager character = BattleManager.GetCharacterManager(this.KnightId);

        if (character == null)
            return;

        // The knight's manager is looked up only to require that it exists; unlike the other
        // missions, no caster is selected here.
        Account.ShowDialogue(Account.Dialogues.WatchtowerTutorials_Mission3, null);
    }

    /// <summary>
    /// Like Mission_2, it repeats at every local turn start where AP is at least 4 and the knight
    /// is present.
    /// </summary>
    private void Mission_4()
    {
        if (BattleManager.Instance.AP < 4)
            return;

        if (BattleSystem.CurrentBattle.BattleData.ActiveTeamId != Account.AccountID)
            return;

        if (this.KnightId == Guid.Empty)
            return;

        CharacterManager character = BattleManager.GetCharacterManager(this.KnightId);

        if (character == null)
            return;

        BattleManager.SelectCaster(character);

        Account.ShowDialogue(Account.Dialogues.WatchtowerTutorials_Mission4, null);
    }
}
