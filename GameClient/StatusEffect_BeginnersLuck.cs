/*
 * While active, cuts each damage amount aimed at the target to a quarter, but only if the target
 * belongs to the player account in the cached battle data. Activate hooks both the targeted and
 * the untargeted allocation events. Deactivate unhooks them, runs on destroy and removes the
 * effect from the target.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class StatusEffect_BeginnersLuck : StatusEffect_Stacked 
{
	public override void Init ()
	{
		base.Init ();
		Negative = false;
	}

	public override void Activate ()
	{
		IncreaseEffect ();
		Name = "Beginner's Luck";

        bm.OnDamageAllocation += OnDamageAllocation;
        bm.OnTargetedDamageAllocation += OnTargetedDamageAllocation;
    }

	public override void IncreaseEffect ()
	{
		base.IncreaseEffect ();
	}

	public override void Deactivate ()
	{
        bm.OnDamageAllocation -= OnDamageAllocation;
        bm.OnTargetedDamageAllocation -= OnTargetedDamageAllocation;
        Target.RemoveEffect (this);
	
    }

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
	}

    // Subtract Damage.
	public void OnTargetedDamageAllocation (CharacterManager target, CharacterManager source, BattleAbility ability, ref float damage)
	{
		if (target.CachedAccount.ID == bm.CachedBattleData.GetPlayerAccount().ID)
		{
			if (Target == target)
			{
				// Damage is passed by reference, so the caller sees the new amount: 80 becomes 20.
				damage = damage * 0.25f;
			}
		}
	}

	public void OnDamageAllocation (CharacterManager target, BattleAbility ability, ref float damage)
	{
		if (target.CachedAccount.ID == bm.CachedBattleData.GetPlayerAccount().ID)
		{
			if (Target == target)
			{
				damage = damage * 0.25f;
			}
		}
	}

    public override string GetIconId()
    {
        return "iS1_14";
    }
}
