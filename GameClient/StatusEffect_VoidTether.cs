using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// Describes a void tether status effect.
/// </summary>
public class StatusEffect_VoidTether : StatusEffect
{
    #region constructor

    /// <summary>
    /// Initializes a new instance of the StatusEffect_VoidTether class.
    /// </summary>
    public StatusEffect_VoidTether() { }

    #endregion

    #region overriden methods

    /// <summary>
    /// Shared by every tether, so a tether applied later in a battle starts with all defeats
    /// counted so far.
    /// </summary>
    public static int cumulativeStacks = 0;

    /// <summary>
    /// The defeats already counted in cumulativeStacks, so each counts once however many tethers
    /// see it.
    /// </summary>
    private static readonly HashSet<object> countedDefeats = new HashSet<object>();

    /// <summary>
    /// Runs before the effect, called at virtual constructor.
    /// </summary>
    public override void Init()
    {
        base.Init();

        BattleEvents.OnRoundEndIn += OnRoundEndIn;
        BattleEvents.OnRemoteHordeCharacterDefeated += OnRemoteHordeCharacterDefeated;
        BattleEvents.OnDamageAllocation += OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded += OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnBattleStartIn += OnBattleStartIn;
        BattleEvents.OnBattleEndIn += OnBattleEndIn;

        // A new tether starts with at least the stacks counted so far.
        if (cumulativeStacks > Stacks)
        {
            Stacks = cumulativeStacks;
        }
    }

    /// <summary>
    /// Removes the status effect.
    /// </summary>
    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnRoundEndIn -= OnRoundEndIn;
        BattleEvents.OnRemoteHordeCharacterDefeated -= OnRemoteHordeCharacterDefeated;
        BattleEvents.OnDamageAllocation -= OnDamageAllocation;
        BattleEvents.OnStatusEffectAdded -= OnStatusEffectAdded;
        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnBattleStartIn -= OnBattleStartIn;
        BattleEvents.OnBattleEndIn -= OnBattleEndIn;
    }

    protected override string IconId()
    {
        return "iS47";
    }

    #endregion

    #region event methods

    /// <summary>
    /// Called when round ends in!
    /// </summary>
    private void OnRoundEndIn(int AccountRefID)
    {
    }

    /// <summary>
    /// Called when a character is defeated.
    /// </summary>
    private void OnRemoteHordeCharacterDefeated(HordeCharacterDefeatedModel data)
    {
        if (data == null) return;
        if (TargetCharacter == null) return;

        // Only defeats from another source team count toward the bonus.
        if (data.SourceId == TargetCharacter.TeamId) return;

        Stacks++;
        if (countedDefeats.Add(data)) cumulativeStacks++;
    }

    /// <summary>
    /// Allows the manipulation of damage to or from this character.
    /// </summary>
    private void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float damage)
    {
        if (effect == null) return;
        if (TargetCharacter == null) return;

        if (TargetCharacter != effect.SourceCharacter) return;

        // Only damage this fighter deals is scaled. Example: Potency 0.2 with 3 stacks gives 100 ×
        // 1.6 = 160; with 0 stacks damage is left as is.
        damage = damage * (Potency * Stacks + 1);
    }

    /// <summary>
    /// Called when a status effect is added to a character. 1 per character may exist.
    /// </summary>
    private void OnStatusEffectAdded(BattleStatusEffectModel model, ref bool cancelApplication)
    {
        if (model.Type != Data.Type) return;
        if (model.Target != Data.Target) return;

        cancelApplication = true;

        // Reapplying never lowers the stacks; it takes the larger of the current count and the new
        // stacks plus all defeats counted so far.
        Stacks = Math.Max(model.Stacks + cumulativeStacks, Stacks);
    }

    /// <summary>
    /// Called when a character has been defeated
    /// </summary>
    private void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (character == null) return;
        // TargetCharacter is not checked for null here, unlike the other handlers.
        if (TargetCharacter.TeamId != character.TeamId) return;

        if (TargetCharacter == character)
        {
            TargetCharacter.RemoveEffect(this);
            return;
        }
        
        // Each fallen ally on the same team raises this tether, and the shared count once.
        Stacks++;
        if (countedDefeats.Add(character)) cumulativeStacks++;
    }

    /// <summary>
    /// Called when battle starts
    /// </summary>
    private void OnBattleStartIn()
    {
        // The shared count is cleared at the start and end of each battle so it never carries into
        // the next one.
        cumulativeStacks = 0;
        countedDefeats.Clear();
    }

    private void OnBattleEndIn()
    {
        cumulativeStacks = 0;
        countedDefeats.Clear();
    }

    #endregion
}
