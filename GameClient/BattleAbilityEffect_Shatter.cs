/*
 * Breaks Fragile on targets for Potency damage, then shows a floating text on each broken target
 * at its own ability's visual impact. ExecuteLogic records each target it breaks. OnVisualImpact
 * shows the text and empties the list.
 */
using System.Collections.Generic;

public class BattleAbilityEffect_Shatter : BattleAbilityEffect {
    List<CharacterManager> targets = new List<CharacterManager>();

    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(ability, abilityEffect);

        BattleEvents.OnVisualImpact += OnVisualImpact;
    }

    public override void Remove() {
        base.Remove();

        BattleEvents.OnVisualImpact -= OnVisualImpact;
    }

    public override void ExecuteLogic(CharacterManager target) {
        base.ExecuteLogic(target);

        // A target already broken in this pass is skipped, so it takes damage only once.
        if (this.targets.Contains(target))
            return;

        if (target == null)
            return;

        // Presence is checked on CachedCharacter, while removal goes through the target manager.
        if (!target.CachedCharacter.HasStatusEffect(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Fragile))
            return;

        target.RemoveAllEffectsByType(TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Fragile);
        target.ApplyDamage(this, Potency, QueuedTextTriggers.OnVisualImpact, false, string.Empty);
        this.targets.Add(target);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target) {
        if (this.SourceAbility == null)
            return;

        if (this.SourceAbility != ability)
            return;

        if (this.targets.Count == 0)
            return;

        foreach(var t in this.targets) {
            if (t == null)
                continue;

            // Immediate is used because the visual impact is already happening.
            BattleHUD.ShowFloatingText(t, Localization.GetString(4845), QueuedTextTriggers.Immediate);
        }

        this.targets.Clear();
    }
}
