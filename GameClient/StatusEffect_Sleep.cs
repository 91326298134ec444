/*
 * Puts the target to sleep. Activation marks every active ability as cast this round, and
 * Deactivate clears those flags. The sleep visual is loaded when the target is itself the affected
 * character and Target.Stunned() reports true. Any health change on the target removes the effect.
 * Defeat of the target drops the visual and unsubscribes the defeat handler. The round countdown
 * comes from the timed every-round base.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Cinematic class for implementing Sleep (i.S1_27)
/// 
/// Skip a round, wake up when you take dmg.
/// </summary>
public class StatusEffect_Sleep: StatusEffect_Timed_EveryRound {

    public override void Init() {
        base.Init();
        // Both subscriptions are undone in Deactivate; the defeat handler also unsubscribes
        // itself.
        bm.OnClientCharacterDefeated += OnClientCharacterDefeated;
		Target.OnHealthModified += OnHealthModified;
        Negative = true;
    }
	
	public override void Activate() {
		base.Activate();
		Name = "Sleep";
		foreach (BattleAbility ability in Target.ActiveAbilities) {
			// Each flag is set to true here and to false in Deactivate, not back to whatever value
			// it held before.
			ability.CastThisRound = true;
		}
	}

	public override void AffectTarget(CharacterManager src, BattleAbility ability) {
		base.AffectTarget(src, ability);
		// Acts only when the target is the character passed in, and loads the visual at most once.
		if (Target == src) {
			if (!Target.Stunned()) {
				return;
			}

			if (Target.WorldObject.GetComponent<StatusEffectVFX_Sleep>() == null) {
				LoadSleep();
			}
		}
	}

    public override void InstantAffectTarget(CharacterManager src, BattleAbility ability) {
        base.InstantAffectTarget(src, ability);
        AffectTarget(src, ability);
    }

	public override void Deactivate() {
		// Each step checks Target, and the VFX step also checks WorldObject, so cleanup can run
		// after the target or its object is gone.
		if (Target != null) foreach (BattleAbility ability in Target.ActiveAbilities) {
			ability.CastThisRound = false;
        }
		if (Target != null && Target.WorldObject != null) {
			StatusEffectVFX_Sleep sleepEffect = Target.WorldObject.GetComponent<StatusEffectVFX_Sleep> ();
			if (sleepEffect != null) {
				Destroy(sleepEffect);
			}
		}
		base.Deactivate();
		bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
		if (Target != null) Target.OnHealthModified -= OnHealthModified;
	}

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
        Deactivate();
    }

    public void OnClientCharacterDefeated(CharacterManager src) {
        if (src == Target) {
            bm.OnClientCharacterDefeated -= OnClientCharacterDefeated;
			var sleepEffect = Target.WorldObject.GetComponent<StatusEffectVFX_Sleep>();
			if (sleepEffect != null) {
				Destroy(sleepEffect);
			}
		}
    }

	public void OnHealthModified(CharacterManager targ) {
		if(Target != targ) {
			return;
		}
		// Any health change to the target, damage or otherwise, ends the sleep; changes to other
		// characters are ignored.
		Target.RemoveEffect(this);
	}

    public override string GetIconId() {
        return "iS1_27";
    }

    public override string GetStatusEffectSpriteId() {
        return "sleep";
    }

	private void LoadSleep() {
		if (Target.WorldObject.GetComponent<StatusEffectVFX_Sleep>() != null) {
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
		// The visual is added only while the target still lists this effect type.
		if (Target.HasStatusEffect(this.Type)) {
			StatusEffectVFX_Sleep stun = Target.WorldObject.AddComponent<StatusEffectVFX_Sleep>();
			stun.Init("Sleeping_Effect", Target.WorldObject, EffectTypes.Sleep, "b_Head", "Stun", seo);
		}
	}
}
