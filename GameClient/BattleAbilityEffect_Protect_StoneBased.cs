/*
 * Lowers the damage its source character takes in proportion to the team's HordeCounter, and keeps
 * a status icon in step with that counter. Init subscribes four battle events and Remove
 * unsubscribes the same four. Character loads or defeats on this team, and any remote horde
 * defeat, re-apply the display effect with HordeCounter as its stacks. OnDamageAllocation rewrites
 * the incoming amount by ref unless the source is Exposed.
 */
using UnityEngine;

public class BattleAbilityEffect_Protect_StoneBased : BattleAbilityEffect {
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(ability, abilityEffect);
        BattleEvents.OnCharacterLoaded += new System.Action<CharacterManager>(this.OnCharacterLoaded);
        BattleEvents.OnCharacterDefeated += new System.Action<CharacterManager, BattleAbilityEffect>(this.OnCharacterDefeated);
        BattleEvents.OnRemoteHordeCharacterDefeated += new System.Action<TorlaNex.MightAndMayhem.Client.Models.BattleSystem.HordeCharacterDefeatedModel>(this.OnRemoteHordeCharacterDefeated);
        BattleEvents.OnDamageAllocation += new BattleEvents.AbilityEffectAllocationDelegate(this.OnDamageAllocation);
    }

    public override void Remove() {
        base.Remove();
        // Each handler is removed with a new delegate instance; C# delegate removal matches on
        // target and method, so this detaches the handler added in Init.
        BattleEvents.OnCharacterLoaded -= new System.Action<CharacterManager>(this.OnCharacterLoaded);
        BattleEvents.OnCharacterDefeated -= new System.Action<CharacterManager, BattleAbilityEffect>(this.OnCharacterDefeated);
        BattleEvents.OnRemoteHordeCharacterDefeated -= new System.Action<TorlaNex.MightAndMayhem.Client.Models.BattleSystem.HordeCharacterDefeatedModel>(this.OnRemoteHordeCharacterDefeated);
        BattleEvents.OnDamageAllocation -= new BattleEvents.AbilityEffectAllocationDelegate(this.OnDamageAllocation);
    }
    
    /// <summary>
    /// Walks the chain down to HordeCounter and stops quietly at the first null link. The effect is
    /// applied again rather than changed in place, so its stacks take whatever HordeCounter holds
    /// at this moment.
    /// </summary>
    void ReapplyStatusEffect() {
        if (this.SourceAbility == null) return;
        if (this.SourceCharacter == null) return;
        if (this.SourceAbility.CachedAccount == null) return;
        if (this.SourceAbility.CachedAccount.Team == null) return;

        this.SourceCharacter.ApplyEffect(this,
            TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Dummy_DamageTakenReduction_Horde, //StatusEffect
            5125, //UI Icon
            this.SourceAbility.CachedAccount.Team.HordeCounter, //Stacks
            this.Multiplier, //Height
            false, false, true, string.Empty, string.Empty);
    }

    void OnCharacterLoaded(CharacterManager source) {
        if (source == null)
            return;

        if (source.TeamId != this.TeamId)
            return;

        this.ReapplyStatusEffect();
    }

    /// <summary>
    /// The source effect argument is not used; only the defeated character's team matters.
    /// </summary>
    void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source) {
        if (character == null)
            return;

        if (character.TeamId != this.TeamId)
            return;

        this.ReapplyStatusEffect();
    }

    /// <summary>
    /// Re-applies regardless of which character or team the model describes.
    /// </summary>
    void OnRemoteHordeCharacterDefeated(TorlaNex.MightAndMayhem.Client.Models.BattleSystem.HordeCharacterDefeatedModel character) {
        this.ReapplyStatusEffect();
    }

    void OnDamageAllocation(BattleAbilityEffect effect, CharacterManager target, string damageType, ref float value) {
        if (this.SourceCharacter == null)
            return;

        if (this.SourceCharacter != target)
            return;

        // An Exposed source loses the whole reduction, and the amount passes through unchanged.
        if (this.SourceCharacter.HasStatusEffect(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Exposed))
            return;

        // The account is looked up from the current battle by TeamId, not from
        // SourceAbility.CachedAccount as ReapplyStatusEffect does.
        TorlaNex.MightAndMayhem.Client.Models.BattleSystem.BattleAccountModel account 
            = BattleSystem.CurrentBattle.BattleData.GetAccountModel(this.TeamId);

        if (account == null)
            return;
        Debug.Log(string.Format("Protect (Horde) OnDamageAllocation: Original Amount [{0}] Base Value [{1}] Multiplier [{2}] Horde Counter [{3}]", value, this.BaseValue, this.Multiplier, account.Team.HordeCounter));

        // Factor is BaseValue times (1 - Multiplier * HordeCounter), floored at 0. Example:
        // BaseValue 1, Multiplier 0.1, HordeCounter 3 gives 0.7, so 100 becomes 70; with
        // HordeCounter 12 the factor would be -0.2, Max turns it into 0 and the damage becomes 0.
        value = value * Mathf.Max(0, BaseValue - (BaseValue * (this.Multiplier * account.Team.HordeCounter))); 
    }
}
