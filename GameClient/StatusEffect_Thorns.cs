/*
 * Reflects part of the enemy damage aimed at the target back to the attacker for a counted number
 * of rounds. Damage allocated to the target from another team is split by Multiplier: that share
 * is applied to the source and the rest goes through. IncreaseEffect keeps one thorns effect per
 * target by removing the first one found when it is not this one. A thorns VFX is added when the
 * target is the affected character and removed on deactivation. Each visual impact asks
 * BattleManager for the health change at the ability's last array position.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Cinematic class for implementing Thorns (i.S1_17)
/// 
/// "Thorns (17): Deal X% dmg back when X% of dmg is cuased by enemy ability."
/// </summary>
public class StatusEffect_Thorns: StatusEffect_Timed_EveryRound {

    public override void Init() {
        base.Init();
        Negative = false;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        bm.OnVisualImpact += OnVisualImpact;
    }

    public override void Activate() {
		// A missing target also skips the base activation, so no round-end subscription is made.
		if (Target == null) {
			return;
		}
        base.Activate();
        Name = "Thorns";
        IncreaseEffect();
    }

    public override void IncreaseEffect() {
        base.IncreaseEffect();
		StatusEffect ourStatusEffect = null;
        foreach (StatusEffect effect in Target.ActiveEffects) {     // look for the first thorns effect on the target
			if(effect.Type == EffectTypes.ReflectDirectDamage) {
				ourStatusEffect = effect;
				break;
			}
		}
		if(ourStatusEffect != null && ourStatusEffect != this) {    // an older thorns effect is replaced by this one
			Target.RemoveEffect(ourStatusEffect);
		}
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability) {
        base.AffectTarget(src, ability);
		if (Target == null) {
			Debug.Log("Target null");
			return;
		}
        if (Target == src) {
			Debug.Log("Target == src, LoadShield");
			LoadThorns();
        }
    }

    public override void InstantAffectTarget(CharacterManager src, BattleAbility ability) {
        base.InstantAffectTarget(src, ability);
        AffectTarget(src, ability);
    }

    public void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float value) {
        // Damage from the target's own team is neither reflected nor reduced.
        if (targ == Target && !src.SameTeam(Target)) {
            Debug.Log("TargetedDamageAllocation targ [" + targ.CachedCharacter.GetName() + "] src [" + src.CachedCharacter.GetName() + "] ability [" + this.AbilityRef.AbilityRef.Name + "]");
			// Example: with value 100 and Multiplier 0.25, the source takes 25 through ApplyDamage
			// and the target's allocation drops to 75. A Multiplier of 1 sends all of the damage
			// back.
			src.ApplyDamage(targ, ability, value * Multiplier, true);
            value = value * (1 - Multiplier);

        }
    }

	public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {
		if (ability.arrayPos.Count > 0) {
			// Only the last entry of arrayPos is used; an empty list does nothing.
			int deferArrayPos = (ability.arrayPos [ability.arrayPos.Count - 1]);
			BattleManager.FindHealthChange (deferArrayPos, "");
		}
	}

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override void Deactivate() {
        // Unsubscribes first, then removes the VFX, then lets the base remove the effect from the
        // target.
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        bm.OnVisualImpact -= OnVisualImpact;
		var thornsEffect = Target.WorldObject.GetComponent<StatusEffectVFX_Thorns>();
		if (thornsEffect != null) {
			Destroy(thornsEffect);
		}
        base.Deactivate();
    }

    public override string GetIconId() {
        return "iS1_17";
    }

    private void LoadThorns() {
        // Returns early when a thorns VFX is already present, so repeated AffectTarget calls add
        // only one.
        if (Target.WorldObject.GetComponent<StatusEffectVFX_Thorns>() != null) {
            Debug.Log("Already has a shield, leaving");
            return;
        }
        StatusEffectOverride seo = null;
        if (AbilityRef != null) {
            if (AbilityRef.CinematicAbilityRef == null) {
                seo = Target.WorldObject.GetComponent<StatusEffectOverride>();
            }
            else {
                seo = AbilityRef.CinematicAbilityRef.gameObject.GetComponent<StatusEffectOverride>();
            }
        }
        if (Target.HasStatusEffect(Type)) {
            StatusEffectVFX_Thorns thorns = Target.WorldObject.AddComponent<StatusEffectVFX_Thorns>();
            thorns.Init("Thorns", Target.WorldObject, EffectTypes.ReflectDirectDamage, "b_Spine_01", "", seo);
        }
        else { }
    }
}
