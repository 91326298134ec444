/*
 * Spends the NotWorking stacks the caster has built up and deals Potency times that count to each
 * target. The stacks are counted and removed on the first target of a use, and any ability
 * activation resets the count and the flag for the next use.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class BattleAbilityEffect_ChargeDamage : BattleAbilityEffect
{
    /// <summary>
    /// Stacks gathered for the current use; they are reset in Init, Remove and on every ability
    /// activation.
    /// </summary>
    private int stacks;

    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        this.stacks = 0;

        BattleEvents.OnAbilityActivated += OnAbilityActivated;
    }

    public override void Remove()
    {
        base.Remove();

        this.stacks = 0;

        BattleEvents.OnAbilityActivated -= OnAbilityActivated;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        // Only the first target of a use gathers stacks; removing the effects right away keeps
        // later targets from counting them again.
        if (!this.happened)
        {
            foreach (StatusEffect effect in this.SourceCharacter.ActiveEffects)
            {
                if (effect.Data.Type == EffectTypes.NotWorking)
                {
                    this.stacks += effect.Stacks;
                }
            }
            this.SourceCharacter.RemoveAllEffectsByType(EffectTypes.NotWorking);
            this.happened = true;
        }

        if (this.stacks > 0)
        {
            // Every target of the same use takes the same damage: 3 stacks at Potency 10 deal 30
            // each. With no stacks, no damage is dealt.
            target.ApplyDamage(this, this.Potency * this.stacks, QueuedTextTriggers.OnVisualImpact);
        }
    }

    /// <summary>
    /// Runs for any activated ability, not only this one, and re-arms the effect so the next use
    /// counts stacks afresh.
    /// </summary>
    private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
    {
        this.stacks = 0;
        this.happened = false;
    }
}
