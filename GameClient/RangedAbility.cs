/*
 * Turns the caster to face the first target on activation. GetTargets must return at least one
 * entry, since the first element is read without a count check.
 */
using System.Collections.Generic;
using UnityEngine;

public class RangedAbility : BaseAbility
{
	public override void Init (CinematicAbility _CineAbilityRef)
	{
		base.Init(_CineAbilityRef);
	}
	
	public override void Activate(CinematicAbility _CineAbilityRef)
	{
		base.Activate(_CineAbilityRef);
	
		List<GameObject> Targets = CineAbilityRef.GetTargets();
		GameObject Target;
		
		Target = Targets[0];
		if (Target != null)
			transform.LookAt(Target.transform);
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}
}
