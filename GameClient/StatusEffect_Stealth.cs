/*
 * Hides the source from enemies. Activation loads a stealth visual, blocks enemy clicks and makes
 * the source untargetable. Stealth ends through Deactivate when the source activates any ability,
 * targeted or not, or when damage is applied to the target. Deactivate spawns an exit prefab,
 * removes the effect and resets the character icon. It then re-enables clicks, targeting,
 * animation, shadow, mesh renderers and particle emission on the source, unsubscribes, and
 * destroys the visual.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Status effect Stealth (i.S1_30) 
/// 
/// Untargetable until the character acts or takes damage
/// </summary>
public class StatusEffect_Stealth: StatusEffect_Stacked {

    private GameObject stealthFX;
	public override void Init() {
		base.Init();
        Negative = false;
    }

	public override void Activate() {
		// The base Activate is not called; the subscriptions are made here and undone in
		// Deactivate.
		stealthFX = StatusEffectOverride.LoadEffect("Stealth", Target.WorldObject, EffectTypes.DamageOutputNone, "", null);
		bm.OnAbilityActivated += OnAbilityActivated;
        bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
        bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
        Name = "Stealth";
		Source._Clickable.EnemyCanClick = false;
		Source.Untargettable = true;
	}

    public override void Deactivate() {
        // Target and Source are handled separately, and each block runs only when its character
        // and world object still exist.
        if (Target != null && Target.WorldObject != null) {
            Instantiate(Resources.Load("Cinematic/Prefabs/Stealth_Exit"), Target.WorldObject.transform.position, Quaternion.identity);
            Target.RemoveEffect(this);
            if(Target.CachedCharacter != null && Target.UIBattleCharacterNode != null) {
            	DisplayUtils.SetCharacterIcon(Target.CachedCharacter.CharacterID, Target.CachedCharacter.Evolution, Target.UIBattleCharacterNode._Sprite);
            }
        }
        if (Source != null && Source.WorldObject != null) {
			if( Source._Clickable != null ) {
				Source._Clickable.EnemyCanClick = true;
			}
			Source.Untargettable = false;
			Source.WorldObject.GetComponent<Animator>().speed = 1f;
			if (Source.blobShadow != null) {
				Source.blobShadow.gameObject.SetActive(true);
			}
			// Renderers and particle emission are switched on for every child, whatever their
			// prior state.
			foreach (SkinnedMeshRenderer smr in Source.WorldObject.GetComponentsInChildren<SkinnedMeshRenderer>()) {
				smr.enabled = true;
			}
			foreach (ParticleSystem ps in Source.WorldObject.GetComponentsInChildren<ParticleSystem>()) {
				ps.enableEmission = true;
			}
        }
        // Removing a handler that is not subscribed does nothing, so Deactivate can run again, for
        // example from an event and then from OnObjectDestroy, without handlers firing twice.
        bm.OnAbilityActivated -= OnAbilityActivated;
        bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
        bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;

		if (stealthFX != null) {
			Destroy (stealthFX);
		}
    }

    public void OnAbilityActivated(CharacterManager src, BattleAbility ability) {
        if (Source == src) {
            Deactivate();
        }
    }

    public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        OnAbilityActivated(src, ability);
    }

    public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount) {
        if (Target == targ) {
            Deactivate();
        }
    }

    public override void OnObjectDestroy() {
        base.OnObjectDestroy();
        Deactivate();
    }

    public override string GetIconId() {
        return "iS1_30";
    }
}
