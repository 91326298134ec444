/*
 * Marks the target and, when its time runs out with the target alive and the battle in progress,
 * deals damage equal to the target's current Defense. Each time the target arrives back from
 * acting, a Doom visual is added to its world object if none is there. Deactivate destroys that
 * visual and unhooks the event.
 */
using UnityEngine;
using System;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Doom : StatusEffect_Timed_EveryRound
{
	public override void Init ()
	{
		base.Init ();
		Negative = true;
		bm.OnCharacterArriveBack += OnCharacterArriveBack;
    }
	
	public override void Activate ()
	{
		if(Target.Defense <= 0)
			return;
		
		base.Activate ();
		Name = "Doom";
	}

	public override void CompleteEffect ()
	{
		if(!Target.isDead && bm.InProgress)
		{
			Target.ApplyDamage(Source, AbilityRef, Target.Defense, true);
			bm.VisualImpact (Target, Source, AbilityRef);
			// If the ability has any recorded positions, the last one is passed on for the health
			// change.
			if(AbilityRef.arrayPos.Count>0)
			{
				int id = AbilityRef.arrayPos[AbilityRef.arrayPos.Count-1];
				BattleManager.FindHealthChange(id, string.Empty);
			}
		}
	}

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
    }

	public override void Deactivate ()
	{
		// Remove VFX
		StatusEffectVFX_Doom vfx = Target.WorldObject.GetComponent<StatusEffectVFX_Doom>();
		if(vfx!=null)
		{
			Destroy(vfx);
		}

		bm.OnCharacterArriveBack -= OnCharacterArriveBack;
		base.Deactivate ();
	}

	public virtual void OnCharacterArriveBack (CharacterManager src, BattleAbility ability)
	{
		if(src==Target)
		{
			LoadDoomHands();
		}
	}

	public override bool PreApply (CharacterManager target)
	{
		// Do not apply to Already Doomed Characters.
		if (Target.HasStatusEffect (EffectTypes.Doom) || Target.HasStatusEffect (EffectTypes.Damnation))
			return false;

		return true;
	}

    public override string GetIconId()
    {
        return "iS1_21";
    }

	protected void LoadDoomHands()
	{
		// Returning early means repeated returns never add a second visual.
		if(Target.WorldObject.GetComponent<StatusEffectVFX_Doom>()!=null)
			return;

		// The check uses Type, not Doom, so Damnation looks for its own effect.
		if(Target.HasStatusEffect(Type))
		{
			StatusEffectVFX_Doom doom = Target.WorldObject.AddComponent<StatusEffectVFX_Doom>();
			doom.Init("Marked", Target.WorldObject, "b_Origin", string.Empty);
		}
	}
}
