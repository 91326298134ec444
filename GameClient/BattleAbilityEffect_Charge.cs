/*
 * Marks each use of its ability in ExecuteLogic. When that ability's animation finishes, it gives
 * the caster one NotWorking stack and shows a flamecharger icon.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Charge : BattleAbilityEffect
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

        // Setting the flag for every target still yields a single stack, because the animation
        // handler clears the flag on its first run.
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

        // The flag is cleared before the caster null check, so a missing caster still uses up the
        // pending charge instead of carrying it to a later use.
        this.happened = false;

        if (this.SourceCharacter == null)
            return;

        this.SourceCharacter.ApplyEffect(this, EffectTypes.NotWorking, 5099, 1, 0, false);
        BattleHUD.ShowFloatingIcon(this.SourceCharacter, "flamecharger", QueuedTextTriggers.Immediate);
    }
}
