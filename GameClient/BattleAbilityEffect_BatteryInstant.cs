/*
 * Adds the effect's BaseValue to the battle's AP once per use of the ability, however many targets
 * the ability hits, and shows the gain as floating text over the caster. The happened flag blocks
 * repeats until this effect's completion event clears it.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_BatteryInstant : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnAbilityEffectComplete += OnAbilityEffectComplete;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnAbilityEffectComplete -= OnAbilityEffectComplete;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (this.happened)
            return;

        this.happened = true;

        // BaseValue is truncated toward zero, so a value of 2.7 adds 2 AP.
        BattleManager.Instance.AP += (int)this.BaseValue;

        BattleHUD.ShowFloatingText(this.SourceCharacter, Localization.GetString(4812, (int)this.BaseValue), QueuedTextTriggers.Immediate);
    }

    private void OnAbilityEffectComplete(BattleAbilityEffect effect, CharacterManager primaryTarget, bool success)
    {
        // Only the completion of this exact effect instance re-arms it for the next use.
        if (effect != this)
            return;

        this.happened = false;
    }
}
