/*
 * Works like a charge effect, but adds a NotWorking stack to the caster only when at least one
 * target of the use already has SpeedDown. The stack and the flamecharger icon come after the
 * ability's animation finishes.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_ChargeIfTargetInjured : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        // A null target or a target without SpeedDown leaves the flag as it is, so one qualifying
        // target among several is enough for the whole use.
        if (target == null)
            return;

        if (!target.HasStatusEffect(EffectTypes.SpeedDown))
            return;

        this.happened = true;
    }

    private void OnAbilityAnimationComplete(BattleAbility ability)
    {
        if (this.SourceAbility == null)
            return;

        if (this.SourceAbility != ability)
            return;

        if (!this.happened)
            return;

        // The flag is cleared before the caster check, so each qualifying use grants at most one
        // stack.
        this.happened = false;

        if (this.SourceCharacter == null)
            return;

        this.SourceCharacter.ApplyEffect(this, EffectTypes.NotWorking, 5099, 1, 0, false);
        BattleHUD.ShowFloatingIcon(this.SourceCharacter, "flamecharger", QueuedTextTriggers.Immediate);
    }
}
