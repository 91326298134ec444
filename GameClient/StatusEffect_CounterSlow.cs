using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Remembers the last enemy that damaged the target. When that enemy arrives back, it applies Slow
/// to the enemy with this effect's Duration, Multiplier and Potency, naming the target as the
/// source. Events are hooked in Init and unhooked in Deactivate, which also runs on destroy.
/// </summary>
public class StatusEffect_CounterSlow : StatusEffect_Timed_EveryRound 
{
	private CharacterManager Sender;

	public override void Init ()
	{
		base.Init ();
		Negative = false;
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
		bm.OnCharacterArriveBack += OnCharacterArriveBack;
	}
	
	public override void Activate ()
	{
		if(Target==null)
			return;
		
		base.Activate ();
		Name = "Trap";
		IncreaseEffect ();
	}

	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float value)
	{
		if(targ == Target && !src.SameTeam(Target))
		{
			// The Sender is defined to be the character who initiated the inital Oversight/Block.
			Sender = src;
		}
	}

	public override void OnObjectDestroy ()
	{
		base.OnObjectDestroy ();
		Deactivate ();
	}

	public override void Deactivate ()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnCharacterArriveBack-= OnCharacterArriveBack;
		base.Deactivate ();
	}

	public void OnCharacterArriveBack (CharacterManager src, BattleAbility ability)
	{
		// Sender is cleared after the slow, so each recorded hit gives at most one Slow; an enemy
		// that hits later, before the first one returns, replaces it.
		if(src==Sender)
		{
			Sender.ApplyEffect(Target, AbilityRef, "Slow", Duration, Multiplier, Potency);
			Sender.UIBattleCharacterNode.UpdateStatusEffect();
			Sender=null;
		}
	}

    public override string GetIconId()
    {
        return "iS1_33";
    }
}
