/// <summary>
/// Turns the source's Legacy stacks into an attribute boost when the source is defeated. The client
/// defeat event for this character calls Activate. ExecuteLogic, while the source is dead, adds up
/// the stacks of every Legacy effect, applies Reincarnate_CharAttBoost with height equal to that
/// total times Multiplier, then removes all Legacy effects.
/// </summary>
public class BattleAbilityEffect_Reincarnate : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnClientCharacterDefeated += this.OnClientCharacterDefeated;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnClientCharacterDefeated -= this.OnClientCharacterDefeated;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);

        if (SourceCharacter == null)
            return;

        if (!SourceCharacter.CachedCharacter.IsDead)
            return;

        // Example: Legacy effects with 2 and 3 stacks give a bonus of 5; with Multiplier 0.5 the
        // boost height is 2.5.
        int bonus = 0;
        foreach(var ef in SourceCharacter.ActiveEffects) {
            if (ef.Data.Type != TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Legacy)
                continue;

            bonus += ef.Stacks;
        }

        if(bonus > 0) {
            SourceCharacter.ApplyEffect(this,
                TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Reincarnate_CharAttBoost, //StatusEffect
                5137, //UI Icon
                (int)this.BaseValue, //Stacks
                bonus * this.Multiplier, //Height
                false, true, true, string.Empty, string.Empty);
        }

        // Legacy is removed even when the bonus is 0, so the stacks are used up on each run.
        SourceCharacter.RemoveAllEffectsByType(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Legacy);
    }

    void OnClientCharacterDefeated(CharacterManager character) {
        if (SourceCharacter == null)
            return;

        if (SourceCharacter != character)
            return;

        Activate(null, true, false);
    }
}
