/*
 * Rewards the owner after it defeats a character. The defeat handler calls Activate, ExecuteLogic
 * raises the happened flag, and the next visual impact event uses up that flag. That impact
 * replaces the owner's VolumeChange with a fresh one. If the battle is still running and enough AP
 * remains, it also lets the impacting ability be activated once more this round.
 */
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Item_Bloodlust : BattleAbilityEffect
{
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
    {
        base.Init(ability, abilityEffect);

        BattleEvents.OnCharacterDefeated += OnCharacterDefeated;
        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove()
    {
        base.Remove();

        BattleEvents.OnCharacterDefeated -= OnCharacterDefeated;
        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target)
    {
        base.ExecuteLogic(target);
        happened = true;
    }

    void OnCharacterDefeated(CharacterManager character, BattleAbilityEffect source)
    {
        if (source == null)
            return;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter != source.SourceCharacter)
            return;

        // A defeat only counts while the owner is still alive and the defeated character is
        // actually dead.
        if (SourceCharacter.CachedCharacter.IsDead)
            return;

        if (character == null)
            return;

        if (!character.CachedCharacter.IsDead)
            return;

        Activate(null);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target)
    {
        if (!happened)
            return;
        happened = false;
        // Removing all VolumeChange effects first leaves the newly applied one as the owner's only
        // VolumeChange.
        SourceCharacter.RemoveAllEffectsByType(EffectTypes.VolumeChange, null);
        SourceCharacter.ApplyEffect(this, EffectTypes.VolumeChange, 5115, 1, BasePotency, false, true, true);

        if (BattleSystem.CurrentBattle == null || BattleSystem.CurrentBattle.BattleEnded)
            return;

        // The cost checked belongs to the ability from the event, not to SourceAbility, and is
        // compared with the battle's AP.
        if (ability.APCost > BattleManager.Instance.AP)
            return;

        ability.MaximumActivationsThisRound++;
        BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4851), QueuedTextTriggers.OnAbilityComplete);
    }
}
