/*
 * Adds no behaviour: each override only calls its BaseAbility counterpart.
 */
using UnityEngine;

public class SelfAbility : BaseAbility 
{
	public override void Init (CinematicAbility _CineAbilityRef)
	{
		base.Init(_CineAbilityRef);
	}

	public override void Activate(CinematicAbility _CineAbilityRef)
	{
		base.Activate(_CineAbilityRef);
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}
}
