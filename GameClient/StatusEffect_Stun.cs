/*
 * Stuns the target for a counted number of rounds. Activation flags each active ability as cast
 * this round, and deactivation clears the flags. When the target is the affected character and
 * Target.Stunned() is true, a stun VFX is added once at the head bone. The VFX is removed on
 * deactivation if the target is alive, or when the target is defeated. Round countdown and removal
 * come from the timed every-round base.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Cinematic class for implementing Stun (i.S1_3)
/// 
/// Skip a round
/// </summary>
public class StatusEffect_Stun: StatusEffect_Timed_EveryRound {

    public override void Init() {
        base.Init();
        bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
        Negative = true;
    }

    public override void Activate() {
        base.Activate();
        Name = "Stun";
        foreach (BattleAbility ability in Target.ActiveAbilities) {
			ability.CastThisRound = true;
        }
    }

    public override void AffectTarget(CharacterManager src, BattleAbility ability) {
        base.AffectTarget(src, ability);
		// Ignores calls for other characters.
		if (Target == src) {
			if (!Target.Stunned()) {
				return;
			}

			if (Target.WorldObject.GetComponent<StatusEffectVFX_Stun>() == null) {
				LoadStun();
			}
        }
    }

    public override void InstantAffectTarget(CharacterManager src, BattleAbility ability) {
        base.InstantAffectTarget(src, ability);
        AffectTarget(src, ability);
    }

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override void Deactivate() {
        base.Deactivate();
        foreach (BattleAbility ability in Target.ActiveAbilities) {
            ability.CastThisRound = false;
        }
        // On a dead target, removing the VFX is left to the defeat handler.
        if (!Target.isDead) {
            Destroy(Target.WorldObject.GetComponent<StatusEffectVFX_Stun>());
        }
    }

    public void OnClientCharacterDefeated(CharacterManager src) {
        if (src == Target) {
            // Unsubscribes before removing the VFX, so later defeat events do not reach this
            // effect.
            bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
            Destroy(Target.WorldObject.GetComponent<StatusEffectVFX_Stun>());
        }
    }

    public override string GetIconId() {
        return "iS1_3";
    }

    public override string GetStatusEffectSpriteId() {
        return "stunned";
    }

	private void LoadStun() {
		if (Target.WorldObject.GetComponent<StatusEffectVFX_Stun>() != null) {
			return;
		}
		// The visual override comes from the cinematic ability object when there is one, and
		// otherwise from the target; with no AbilityRef it stays null.
		StatusEffectOverride seo = null;
		if (AbilityRef != null) {
			if (AbilityRef.CinematicAbilityRef == null) {
				seo = Target.WorldObject.GetComponent<StatusEffectOverride>();
			}
			else {
				seo = AbilityRef.CinematicAbilityRef.gameObject.GetComponent<StatusEffectOverride>();
			}
		}
		// The VFX is added only while the target still lists this effect type.
		if (Target.HasStatusEffect(this.Type)) {
			StatusEffectVFX_Stun stun = Target.WorldObject.AddComponent<StatusEffectVFX_Stun>();
			stun.Init("Stunned_Effect", Target.WorldObject, EffectTypes.Stun, "b_Head", "Stun", seo);
		}
	}
}
