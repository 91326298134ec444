/*
 * Gives the target extra Offense equal to Potency and takes it away once the target fights. That
 * happens when the target deals damage, is hit without evading, is among the targets of a damage
 * ability's first effect, or completes an ability. Each allowed increase hooks three battle
 * events, and the added flag records whether the bonus is in place.
 */
using UnityEngine;

public class StatusEffect_Ambush : StatusEffect_Stacked 
{
	private bool added;

	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}

	public override void Activate ()
	{
		Name = "Ambush";
		IncreaseEffect ();
    }

	public override void IncreaseEffect ()
	{
		base.IncreaseEffect ();

		// This check runs after the stacked base increase and lets Charges equal ChargeLimit.
		if(Charges <= ChargeLimit)	
		{
			bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
			bm.OnDamageApplied += OnDamageApplied;
			bm.OnAbilityComplete += OnAbilityComplete;
			added = true;
			// Each charge is its own effect, so Remove or Deactivate subtracts its Potency once.
			Target.Offense += Potency;
		}
	}

	public override void Deactivate ()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnDamageApplied -= OnDamageApplied;
		bm.OnAbilityComplete -= OnAbilityComplete;
		// The added flag stops Offense from being lowered a second time after Remove has already
		// taken the bonus back.
		if (added)
		{
			Target.Offense -= Potency;
			added = false;
		}
		base.Deactivate ();
	}

	private void Remove()
	{
		Target.Offense -= Potency;
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnDamageApplied -= OnDamageApplied;
		Target.RemoveEffect (this);
		// Because added is cleared before Destroy, the Deactivate that runs on destroy unhooks
		// events but leaves Offense alone.
		added = false;
		Destroy (this);
	}

	// Target has attacked, remove buff.
	public void OnTargetedDamageApplied (CharacterManager targ, CharacterManager src, BattleAbility ability, float damage)
	{
		// This fires both when Target is hit without evading and when Target is the attacker.
		if((targ == Target && !targ.Evading) || (src == Target))
		{
			if (added)
				Remove ();
		}
	}

	public void OnDamageApplied (CharacterManager src, BattleAbility ability, float damage)
	{
		if(src==Target && src.Evading)
			return;

		// Remove on Self-Targeted Damage Abilities.
        if (!ability.BattleAbilityEffects[0].cachedTargets.Contains(Target))
			return;

		if (added)
			Remove ();
	}

	public void OnAbilityComplete (CharacterManager src, BattleAbility ability)
	{
		// Remove if cinematic was used.
		if (src == Target)
		{
			if (added)
				Remove ();
		}
	}

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
	}

    public override string GetIconId()
    {
        return "iS1_8";
    }
}
