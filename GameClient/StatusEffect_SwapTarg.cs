/*
 * Temporarily replaces the target's character model with the one given by newId, newEvolution and
 * newSkin. The swap happens on activation when applyImmediately is set, and otherwise on a visual
 * impact on the target. It records the old world object, manager, ID and evolution, and swaps only
 * once. Deactivate swaps back using those records, with a default swap prefab when that prefab
 * loads.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_SwapTarg: StatusEffect_Timed_EveryRound {
    public bool applyImmediately = false;
    public bool alreadyApplied = false;
    public GameObject oldWO;
    public CharacterManager oldCM;
    public int oldID;
	public int oldEvo;

	public GameObject SwapFX;

	public int newId;
	public int newEvolution = 1;
	public int newSkin = 1;

	public override void Init() {
		base.Init();
		Negative = false;
    }

    public override void Activate() {
		base.Activate();
        if (applyImmediately) {
            ActivateEffectOnTarget();
        }
        bm.OnVisualImpact += OnVisualImpact;
    }

    public void OnVisualImpact(CharacterManager targ, CharacterManager src, BattleAbility ability) {
        if (targ == Target) {
            ActivateEffectOnTarget();
        }
	}

	private void ActivateEffectOnTarget() {
		// A target with Defense of 0 or less is not swapped; the impact subscription stays, so a
		// later impact can try again.
		if( Target.Defense <= 0f ) {
			return;
		}

        if (alreadyApplied) {
            return;
        }
		// An already polymorphed target is skipped, and oldCM stays null, so Deactivate swaps
		// nothing back.
		if (!Target.Polymorphed())
		{
			oldWO = Target.WorldObject;
			oldCM = Target;
			oldID = Target.CachedCharacter.CharacterID;
			oldEvo = Target.CachedCharacter.Evolution;
            alreadyApplied = true;

			CharacterLoader.SwapCharacter(newId, newEvolution, newSkin, Target, SwapFX, AbilityRef, false, true);
			bm.OnVisualImpact -= OnVisualImpact;
			
		}
	}

    public override void Deactivate() {
		base.Deactivate();
		bm.OnVisualImpact -= OnVisualImpact;

		if (oldCM != null) {

			GameObject swapOff;
			swapOff = (GameObject)Resources.Load("Cinematic/Prefabs/SwapDefault");

			if (swapOff != null) {
				CharacterLoader.SwapCharacter(oldWO, oldID, oldCM, oldEvo, swapOff, AbilityRef, false, true);
			}
			else
			{
				CharacterLoader.SwapCharacter(oldWO, oldID, oldCM, oldEvo, SwapFX, AbilityRef, false, true);
			}
		}
    }

	public override bool PreApply(CharacterManager target) {
		// Any ability of the target that carries ImmunityDirect blocks this effect.
		foreach(BattleAbility targetAbility in Target.AllAbilities){
			if(BattleAbility.AbilityHasEffectType(targetAbility, EffectTypes.ImmunityDirect)){
				return false;
			}
		}
        // dont double up on poly
        if (Target.Polymorphed()) {
            return false;
        }
        return true;
	}
}
