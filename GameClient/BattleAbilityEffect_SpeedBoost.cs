/*
 * Gathers targets during execution, then at its own ability's visual impact gives each one a
 * Speed_Dexterity_AttributeBoost with BaseValue stacks and a floating text. The list is emptied
 * after each impact.
 */
using System.Collections.Generic;

public class BattleAbilityEffect_SpeedBoost : BattleAbilityEffect {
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

        // Stops duplicates; a null target can still go in once and is skipped below.
        if (this.targets.Contains(target))
            return;

        this.targets.Add(target);
    }

    void OnVisualImpact(BattleAbility ability, CharacterManager target) {
        if (this.SourceAbility == null)
            return;

        // Impacts from other abilities are ignored.
        if (this.SourceAbility != ability)
            return;

        if (this.targets.Count == 0)
            return;

        foreach(var t in this.targets) {
            if (t == null)
                continue;

            t.ApplyEffect(this,
                TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Speed_Dexterity_AttributeBoost, //StatusEffect
                5116, //UI Icon
                (int)this.BaseValue, //Stacks
                0, //Height
                false, true, true, string.Empty, string.Empty);

            // Immediate is used because the text appears during the impact itself.
            BattleHUD.ShowFloatingText(t, Localization.GetString(4799), QueuedTextTriggers.Immediate);
        }

        this.targets.Clear();
    }
}
