/*
 * Brings a dead source back to the average health ratio of its living teammates when the effect is
 * set up. While the source stays dead, the start of each of its team's rounds calls Activate.
 * ExecuteLogic then applies a Dummy_RegrowHead status with BaseValue stacks. Init subscribes the
 * round-start handler before its early returns, so it is always attached and Remove can detach it.
 */
using UnityEngine;

public class BattleAbilityEffect_RegrowHead : BattleAbilityEffect {
    public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(ability, abilityEffect);

        BattleEvents.OnRoundStartIn += OnRoundStartIn;

        if (SourceCharacter == null)
            return;

        if (SourceCharacter.CachedCharacter == null)
            return;

        if (!SourceCharacter.CachedCharacter.IsDead)
            return;

        float livingCharsCounter = 0;
        float totalHealth = 0;

        // The dead source fails the IsDead test itself, so only living, active teammates are
        // averaged.
        foreach(var character in SourceCharacter.CachedAccount.Team.Characters) {
            if (!character.IsActive || character.IsDead)
                continue;

            livingCharsCounter++;
            totalHealth += character.CurrentHealthRatio;
        }

        // With no living teammate there is no ratio to copy, and health is left alone.
        if (livingCharsCounter <= 0)
            return;

        Debug.Log("Reviving dead head");

        float avgHealthRatio = totalHealth / livingCharsCounter;

        // HealthMod is set so that Health + HealthMod equals the scaled health. Example: Health
        // 200 and an average ratio 0.6 give (int)120 - 200 = -80.
        SourceCharacter.CachedCharacter.HealthMod = (int)(SourceCharacter.CachedCharacter.Health * avgHealthRatio)
                                                  - SourceCharacter.CachedCharacter.Health;

        // Raises the health-changed event so that listeners pick up the new HealthMod.
        BattleEvents.CharacterHealthModified(SourceCharacter);
    }

    public override void Remove() {
        base.Remove();

        BattleEvents.OnRoundStartIn -= OnRoundStartIn;
    }

    public override void ExecuteLogic(CharacterManager target) {
        base.ExecuteLogic(target);

        if (SourceCharacter == null)
            return;

        if (!SourceCharacter.CachedCharacter.IsDead)
            return;

        SourceCharacter.ApplyEffect(
            this,
            TorlaNex.MightAndMayhem.Client.Models.EffectTypes.Dummy_RegrowHead, //StatusEffect
            5136, //UI Icon
            (int)this.BaseValue, //Stacks
            0, //Height
            false, false, false, string.Empty, string.Empty);
    }

    void OnRoundStartIn(int ActiveTeamId) {
        if (SourceCharacter == null)
            return;

        // Rounds that belong to other teams are ignored.
        if (TeamId != ActiveTeamId)
            return;

        if (!SourceCharacter.CachedCharacter.IsDead)
            return;

        Activate(null, true, false);
    }
}
