using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
public class BattleAbilityEffect_Guardian : BattleAbilityEffect {

    public BattleAbilityEffect_Guardian() {

    }

    public override void Init(CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect) {
        base.Init(src, ability, abilityEffect);

        bm.OnDamageAllocation += OnDamageAllocation;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        bm.OnVisualImpact += OnVisualImpact;
    }

    /// <summary>
    /// Lets the Source take part of the damage aimed at a living teammate. Early returns cover the
    /// Source as target, its own casts, being disrupted or stunned, and an evading target.
    /// </summary>
    public void OnDamageAllocation(CharacterManager targ, BattleAbility ability, ref float damage) {
        if (targ == Source) return;
        if (ability != null && Source == ability.Source) return; //can't be guardian if you're casting the ability
        if (Source.Disrupted()) return;
        if (Source.Stunned()) return;
        if (targ.Evading) return;
        if (ability != null) foreach (AbilityEffect effect in ability.AbilityRef.EffectList) {
            if (effect.TargetingMethod == TargetingMethods.RandomAll) {
                if (effect.EffectType == EffectTypes.Heal ||
                    effect.EffectType == EffectTypes.Radiation) return; // only works from MC or enemy attacks
            }
        }
        // Damage with no ability skips these ability-based checks.
        if (ability != null) {
            foreach (AbilityEffect effect in ability.AbilityRef.EffectList) {
                if (effect.EffectType == EffectTypes.GuardianDoNoTarget) return;
                if (effect.EffectType == EffectTypes.DestroyShield) return;
            }
        }
        // The roll happens only after every exclusion check has passed, so excluded hits do not
        // consume a random number.
        cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
        if (BattleManager.NoChance) cachedRand = -1;
        // With NoChance, success still needs the target on Source's team and the Source alive.
        if (cachedRand <= _Chance && Source.SameTeam(targ) && !Source.isDead) {
            happened = true;
            //damage is the opponent's total damage, so a bit hacky here, let's correct it
            float amoundToBlock = damage * _Multiplier;
            float damageLeft = 1 - _Multiplier;
            damage = damage * damageLeft;

            // The blocked share goes to the Source through ApplyDamage, with the guarded target
            // passed as the first argument.
            Source.ApplyDamage(targ, AbilityRef, amoundToBlock, false);

            // From mission 3 on, this calls a tutorial HUD step only while the opponent account's
            // team is the current team.
            if (Account.CurrentMission >= 3 && bm.CurrentTeamID == bm.CachedBattleData.GetOpponentAccount().ID) TutorialManager.Instance.BattleHUD_ThirdBattle_Guardian();
        }
    }
    /// <summary>
    /// Forwards targeted allocations to the same logic; the attacking character is not used.
    /// </summary>
    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float damage) {
        OnDamageAllocation(targ, ability, ref damage);
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        // happened is cleared here, so the text shows only for the impact that was guarded.
        if (!happened) return;
        happened = false;
        if (AbilityRef.arrayPos.Count > 0) {
            int res = AbilityRef.arrayPos[AbilityRef.arrayPos.Count - 1];
            BattleManager.FindHealthChange(res, "iS_Guardian");
        }
    }

    public void OnDestroy() {
        bm.OnDamageAllocation -= OnDamageAllocation;
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        bm.OnVisualImpact -= OnVisualImpact;
    }
}
