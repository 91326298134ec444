/*
 * Moves the caster toward its first target on activation, using linear iTween motion after the
 * configured delay and time. With no targets nothing moves, and a NoEnemy first effect sends the
 * caster to the world origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeleeAbility : BaseAbility 
{
	public override void Init (CinematicAbility _CineAbilityRef)
	{
		base.Init(_CineAbilityRef);
	}

	public override void Activate(CinematicAbility _CineAbilityRef)
	{
		base.Activate(_CineAbilityRef);

		List<GameObject> targets = CineAbilityRef.GetTargets();
		
		if (targets.Count > 0)
		{
			if (CineAbilityRef.AbilityRef.AbilityRef.EffectList[0].TargetingMethod == TorlaNex.MightAndMayhem.Client.Models.TargetingMethods.NoEnemy)
			{
                iTween.MoveTo(gameObject, iTween.Hash("delay", CineAbilityRef.moveToDelay,
													  "time", CineAbilityRef.moveToTime,
													  "position", Vector3.zero,
                                                      "easetype", "linear"));
			}
			else
			{		
				GameObject target = targets[0];
				target.transform.LookAt(transform);
				// The target first turns to face the caster, so its forward points back along the
				// approach. For example, a target at (0,0,10) facing a caster at the origin has
				// forward (0,0,-1), and TargetPos moves 3 units toward the caster.
				TargetPos = TargetPos + target.transform.forward * 3.0f;
                iTween.MoveTo(gameObject, iTween.Hash("delay", CineAbilityRef.moveToDelay,
													  "time", CineAbilityRef.moveToTime,
													  "position", TargetPos,
													  "looktarget", TargetPos,
                                                      "easetype", "linear"));
				transform.LookAt(target.transform);
			}
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}
}
