/*
 * When the source character dies, kills every other member of its team and removes them from the
 * battle. OnDamageApplied covers damage raised locally, and OnRemoteDamageApplied covers damage
 * reported remotely. Both require that the source character is the one hit, that it is now dead
 * and that no player has forfeited, and then they call Trigger. Trigger uses happened as a
 * once-only guard and damages each teammate by its Health. It shakes the camera if anyone was hit,
 * rebuilds the battle's character list without the dead teammates and clears that team's position
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;

public class BattleAbilityEffect_KillAlliesOnDeath : BattleAbilityEffect
{
    /// <summary>
    /// Scratch list, used only to decide whether to shake the camera; it is emptied within the same
    /// Trigger call.
    /// </summary>
    private List<CharacterManager> targets = new List<CharacterManager>();

    public BattleAbilityEffect_KillAlliesOnDeath()
    {
    }

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnDamageApplied += OnDamageApplied;
        BattleEvents.OnRemoteDamageApplied += OnRemoteDamageApplied;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnDamageApplied -= OnDamageApplied;
        BattleEvents.OnRemoteDamageApplied -= OnRemoteDamageApplied;
    }

    private void Trigger()
    {
        // happened is set before any work, so a second death report, local or remote, does
        // nothing.
        if (happened)
        {
            return;
        }

        happened = true;

        foreach (CharacterManager character in BattleManager.Instance.CharacterManagers)
        {
            if (character == SourceCharacter)
            {
                continue;
            }

            if (character.TeamId != TeamId)
            {
                continue;
            }

            // The damage amount is the teammate's Health value, not its current health.
            character.ApplyDamage(this, character.CachedCharacter.Health, QueuedTextTriggers.Immediate, true);

            targets.Add(character);
        }

        if (targets.Count > 0)
        {
            BattleCamera.ShakeCamera(2.0f, 0.35f);
        }

        targets.Clear();

        // A new list is built and assigned, rather than entries being removed inside the foreach,
        // which a List enumerator would reject.
        List<CharacterManager> list = new List<CharacterManager>();
        // Unload the dead characters
        foreach (CharacterManager target in BattleManager.Instance.CharacterManagers)
        {
            // The source character is kept even though it is dead; only its dead teammates are
            // deactivated and unloaded.
            if (target != SourceCharacter && target.CachedCharacter.IsDead && target.TeamId == TeamId)
            {
                target.CachedCharacter.IsActive = false;
                target.Unload();
            }
            else
            {
                list.Add(target);
            }
        }
        BattleManager.Instance.CharacterManagers = list;

        if (BattleManager.Instance.CharacterPositionsIndex != null && BattleManager.Instance.CharacterPositionsIndex[TeamId] != null)
        {
            BattleManager.Instance.CharacterPositionsIndex[TeamId].Clear();
        }
    }

    private void OnDamageApplied(BattleAbilityEffect effect, CharacterManager character, string damageType, float amount)
    {
        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != character)
        {
            return;
        }

        if (effect != null && effect.SourceCharacter == SourceCharacter)
        {
            return;
        }

        // A forfeit suppresses the chain kill, even if the source character is dead.
        if (BattleManager.Instance.PlayerForfeited)
        {
            return;
        }

        if (!SourceCharacter.CachedCharacter.IsDead)
        {
            return;
        }

        Debug.LogFormat("KillAlliesOnDeath: Local Damage Source Triggered");
        //We didn't create the actual damage so apply now
        Trigger();
    }

    private void OnRemoteDamageApplied(string source, int sourceLanguageId, CharacterManager character, float amount)
    {
        if (SourceCharacter == null)
        {
            return;
        }

        if (SourceCharacter != character)
        {
            return;
        }

        if (BattleManager.Instance.PlayerForfeited)
        {
            return;
        }

        if (!SourceCharacter.CachedCharacter.IsDead)
        {
            return;
        }

        Trigger();
    }
}
