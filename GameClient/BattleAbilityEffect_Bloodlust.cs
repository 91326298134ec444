/*
 * When its source's damage leaves an enemy's Defense at or below zero the effect is flagged, and
 * on the source's arrival back it applies its status to the source once and refreshes the status
 * UI.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Bloodlust : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Bloodlust() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnTargetedDamageApplied += OnTargetedDamageApplied;
		bm.OnCharacterArriveBack += OnCharacterArriveBack;
	}
	
	public void OnTargetedDamageApplied(CharacterManager targ, CharacterManager src, BattleAbility ability, float value)
	{
		if (Source.Disrupted())
			return;
		
		// Several such hits in one attack still lead to a single application.
		if (Source == src && targ.Defense <= 0 && !targ.SameTeam(Source) && !Source.isDead)
        {
			happened = true;
        }	
	}
	
	public void OnCharacterArriveBack(CharacterManager src, BattleAbility ability)
	{
		if (Source == src && happened == true)
		{
			Source.ApplyEffect(Source, this, this.AbilityRef);
			// Cleared so the next arrival needs a fresh qualifying hit.
			happened = false;
			Source.UIBattleCharacterNode.UpdateStatusEffect();
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedDamageApplied -= OnTargetedDamageApplied;
		bm.OnCharacterArriveBack -= OnCharacterArriveBack;
	}
}
