/*
 * Makes the target untargetable while the effect runs and gives it a shroud visual. Activation
 * sets the untargetable flag and, through LoadShield, adds a StatusEffectVFX_Shroud component and
 * swaps the character's shader. Deactivation clears the flag, removes that component, and destroys
 * the CharacterShaderSwap only when it is of the shroud type. Round counting and removal from the
 * target come from the timed every-round base class, and destroying the object runs Deactivate.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Status effect Shroud (i.S1_13) 
/// 
/// Shroud (13): Become untargetable for X round(s)
/// </summary>
public class StatusEffect_Shroud: StatusEffect_Timed_EveryRound {

    public override void Init() {
        base.Init();
        Negative = false;
    }

    public override void Activate() {
        base.Activate();
        Name = "Shroud";
		if (Target == null) {
			return;
		}
		// LoadShield returns early when a shroud VFX component is already present, so a second
		// activation does not stack visuals.
		LoadShield();
		// While shroud is on, the character is untargetable
		Target.Untargettable = true;
    }

	public override void Deactivate() {
		if (Target == null) {
			base.Deactivate ();
			return;
		}
		Target.Untargettable = false;

		StatusEffectVFX_Shroud shrdEffect = Target.WorldObject.GetComponent<StatusEffectVFX_Shroud>();
		if (shrdEffect != null) {
			Destroy (shrdEffect);
		}

		CharacterShaderSwap charShaderSwap = Target.WorldObject.GetComponent<CharacterShaderSwap>();

		if (charShaderSwap != null) {
			Debug.Log(charShaderSwap.type.ToString());
		}

		// Only a shader swap of the shroud type is destroyed, so a swap of another type on the
		// same character stays in place.
		if ( charShaderSwap != null && charShaderSwap.type == EffectTypes.ShroudEffect) 
		{
			Destroy (charShaderSwap);
		}

		base.Deactivate ();
	}

	public override void OnObjectDestroy() {
		base.OnObjectDestroy();
		Deactivate();
	}

    public override string GetIconId() {
        return "iS1_13";
    }

	private void LoadShield() {
		if (Target.WorldObject.GetComponent<StatusEffectVFX_Shroud>() != null) {
			Debug.Log("Already has a shield, leaving");
			return;
		}
		StatusEffectOverride seo = null;
		// The visual override comes from the cinematic ability object when there is one, and
		// otherwise from the target; with no AbilityRef it stays null.
		if (AbilityRef != null) {
            if (AbilityRef.CinematicAbilityRef == null) {
				seo = Target.WorldObject.GetComponent<StatusEffectOverride>();
			}
			else {
				seo = AbilityRef.CinematicAbilityRef.gameObject.GetComponent<StatusEffectOverride>();
			}
		}
		if (Target.HasStatusEffect(this.Type)) {
			StatusEffectVFX_Shroud shield = Target.WorldObject.AddComponent<StatusEffectVFX_Shroud>();
			shield.Init("Shroud", Target.WorldObject, EffectTypes.ShroudEffect, "b_Origin", "", seo);

			CharacterShaderSwap.InitShroud(Target);
		}
		else { }
	}
		
}
