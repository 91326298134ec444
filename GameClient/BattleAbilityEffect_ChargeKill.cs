/*
 * Makes its ability exhaust the caster after each use and overrides the ability's cost while the
 * caster is Exhausted. ExecuteLogic marks the use, and the visual impact of this ability applies
 * Exhausted. A cost check made while that status is present is set to 100.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ChargeKill : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityCostCheck_Set += OnAbilityCostCheck_Set;
        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityCostCheck_Set -= OnAbilityCostCheck_Set;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        this.happened = true;
    }

    /// <summary>
    /// Changes the cost only for this effect's own ability and only while the caster's cached
    /// character has Exhausted; otherwise the value passed in is left as computed.
    /// </summary>
    private void OnAbilityCostCheck_Set(BattleAbility ability, ref int value)
    {
        if (ability == null)
            return;

        if (ability != SourceAbility)
            return;

        if (SourceCharacter == null)
            return;

        if (!SourceCharacter.CachedCharacter.HasStatusEffect(EffectTypes.Exhausted))
            return;

        // Overwrites the value rather than adding to it, so any earlier change made to the cost by
        // another handler is lost.
        value = 100;
    }

    private void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (this.SourceAbility == null)
            return;

        if (this.SourceAbility != ability)
            return;

        if (!this.happened)
            return;

        // The flag is reset before the caster check, so one use applies Exhausted at most once
        // even with several targets.
        this.happened = false;

        if (this.SourceCharacter == null)
            return;

        this.SourceCharacter.ApplyEffect(this, EffectTypes.Exhausted, 5100, 1, 0, false);
    }
}
