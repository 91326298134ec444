/*
 * Adds Potency to damage dealt to the target in both the targeted and the untargeted allocation
 * events, unless the target is evading; 50 damage with Potency 10 becomes 60.
 */
using UnityEngine;

public class StatusEffect_Exposed : StatusEffect_Timed_EveryRound
{
	public override void Init ()
	{
		base.Init ();
		Negative = true;
	}

	public override void Activate ()
	{
		base.Activate ();
		
		Name = "Exposed";

        bm.OnDamageAllocation += OnDamageAllocation;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
        
    }

    public override void Deactivate()
    {
        base.Deactivate();
        bm.OnDamageAllocation -= OnDamageAllocation;
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
    }

    private void OnTargetedDamageAllocation(CharacterManager targ, CharacterManager src, BattleAbility ability, ref float value)
    {
		if(Target==targ && !targ.Evading)
		{
			value=value+Potency;
		}
    }

    private void OnDamageAllocation(CharacterManager src, BattleAbility ability, ref float value)
    {
		// The first argument is named src here, but BeginnersLuck's handler for the same event
		// treats it as the damaged character, so this tests the target.
		if(Target==src && !src.Evading)
		{
			value=value+Potency;
		}
	}

    public override string GetIconId()
    {
        return "iS1_12";
    }
}
