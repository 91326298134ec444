using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Marks an attacker from the other team, then weakens it once its ability finishes.
/// </summary>
public class BattleAbilityEffect_Backlash: BattleAbilityEffect {

	CharacterManager target;
	
	public BattleAbilityEffect_Backlash()
	{
	}
	
	public override void Init (CharacterManager src, BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
		bm.OnAbilityComplete += OnAbilityComplete;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float amount)
	{
		if (src == null)
			return;
		
		// We arent the target of the attack
		if (targ != Source)
			return;
		
		// We are already dead, This assumes that eff are applied before characters become ded
		if (targ.Defense <= 0)
			return;

		if (Source.Disrupted())
			return;
		
		if (Source.Stunned())
			return;
		
		// Attacker is on our team, ignore it this is also our self check since you cant attack our own team
		if (src.SameTeam(targ))
			return;
		
		// The roll ignores NoChance, so this chance is never forced.
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		if (cachedRand <= _Chance)
		{
			// Make sure the attacker isnt dead
			if (!src.isDead)
			{
				// Only one attacker is held; a later hit in the same window replaces it.
				target = src;
			}
		}
	}
	
	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		// The mark is cleared after use, so each hit weakens at most once.
		if (target != null && src == target)
		{
			src.ApplyEffect(Source, this, AbilityRef, "Weaken");
			target = null;
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnAbilityComplete -= OnAbilityComplete;
	}
}
