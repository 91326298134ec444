/*
 * A delayed swap effect that applies LycanthropyInstant to the target when its time runs out. This
 * happens only if the target is alive, is not polymorphed and the battle is still in progress.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

public class StatusEffect_Bitten : StatusEffect_DelayedSwapTarg
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
		Name = "Bitten";
    }

	public override void Activate ()
	{
		// A target with no Defense left is not activated.
		if(Target.Defense<=0)
			return;

		base.Activate ();
	}

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
	}

	public override void CompleteEffect ()
	{
        if (!Target.isDead && !Target.Polymorphed() && bm.InProgress)
		{
			// Going by the argument order CounterSlow uses for ApplyEffect, this gives a duration
			// of 999 with a multiplier and potency of 1.
			Target.ApplyEffect (Source, AbilityRef, "LycanthropyInstant", 999, 1, 1);
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();
	}

	public override bool PreApply (CharacterManager target)
	{
		// Do not apply to Already Infected Characters.
		if (Target.HasStatusEffect (EffectTypes.Bitten) || Target.HasStatusEffect (EffectTypes.Lycanthropy))
			return false;

		return true;
	}

    public override string GetIconId()
    {
        return "iS1_32";
    }
}
