/// <summary>
/// Counts abilities that other teams finish after the last round-start notice and shows that count
/// as a visual-only stack on its targets. Each opposing ability completion raises the counter and
/// calls Activate, which leads to ExecuteLogic applying Dummy_VisualOnly_Damage capped at
/// BaseValue. When the source gains Exposed, every such display effect from this source is stripped
/// from all characters. When Exposed is removed, Activate shows them again with the current count.
/// Remove unsubscribes and strips them as well.
/// </summary>
public class BattleAbilityEffect_Rally : BattleAbilityEffect {
    /// <summary>
    /// Reset on every round-start notice and raised once per completed opposing ability.
    /// </summary>
    int abilitiesActivated = 0;

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(ability, abilityEffect);

        BattleEvents.OnRoundStartIn += OnRoundStartIn;
        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;

        BattleEvents.OnStatusEffectApplied += OnStatusEffectApplied;
        BattleEvents.OnStatusEffectRemoved += OnStatusEffectRemoved;
    }

    public override void Remove() {
        base.Remove();

        BattleEvents.OnRoundStartIn -= OnRoundStartIn;
        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;

        BattleEvents.OnStatusEffectApplied -= OnStatusEffectApplied;
        BattleEvents.OnStatusEffectRemoved -= OnStatusEffectRemoved;

        // Strips only effects placed by this source, so the display does not outlast the effect.
        foreach (CharacterManager character in BattleManager.Instance.CharacterManagers) {
            if (character == null)
                continue;

            character.RemoveAllEffectsByType(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Dummy_VisualOnly_Damage, this.SourceCharacter);
        }
    }

    public override void ExecuteLogic(CharacterManager target) {
        base.ExecuteLogic(target);

        if (this.SourceCharacter == null)
            return;

        // A dead source applies nothing, but the counter keeps growing.
        if (this.SourceCharacter.CachedCharacter.IsDead)
            return;

        if (target == null)
            return;

        // Stacks are min(BaseValue, counter); for example, BaseValue 3 with 5 opposing abilities
        // gives 3, and with 2 gives 2.
        target.ApplyEffect(
           this,
           TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Dummy_VisualOnly_Damage, //StatusEffect
           476, //UI Icon
           System.Math.Min((int)this.BaseValue, this.abilitiesActivated), //Stacks
           this.Multiplier, //Height
           false, false, true, string.Empty, string.Empty);
    }

    /// <summary>
    /// Resets whatever account id arrives; the argument is not checked.
    /// </summary>
    void OnRoundStartIn(int accountId) {
        this.abilitiesActivated = 0;
    }

    void OnAbilityAnimationComplete(BattleAbility ability) {
        if (ability == null)
            return;

        // Abilities from this effect's own team do not count.
        if (ability.TeamId == this.TeamId)
            return;

        this.abilitiesActivated++;

        Activate(null, true, false);
    }

    void OnStatusEffectApplied(StatusEffect effect) {
        if(SourceCharacter == null)
            return;

        if (SourceCharacter != effect.TargetCharacter)
            return;

        if (effect.Data.Type == TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Exposed) {
            foreach (CharacterManager character in BattleManager.Instance.CharacterManagers) {
                if (character == null)
                    continue;

                character.RemoveAllEffectsByType(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Dummy_VisualOnly_Damage, this.SourceCharacter);
            }
        }
    }

    void OnStatusEffectRemoved(StatusEffect effect) {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != effect.TargetCharacter)
            return;

        // Losing Exposed re-runs Activate, so the display returns with the count accumulated
        // meanwhile.
        if (effect.Data.Type == TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Exposed) {
            Activate(null, true, false);
        }
    }
}
