/*
 * Rolls for every non-reactive ability its living source activates, targeted or not, and counts
 * each pass in amps. The latest roll decides whether a "1ap" sprite shows when the animation
 * completes, and amps is added to bm.AP and cleared when the source account's round starts.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_AmpChance : BattleAbilityEffect
{
	public int amps = 0;

	// Use this for initialization
	public BattleAbilityEffect_AmpChance() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
		bm.OnRoundStartIn += OnRoundStartIn;
		bm.OnAbilityActivated += OnAbilityActivated;
		bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
	}
	
	public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
	{
		if (Source != src)
			return;

		if (Source.isDead)
			return;
		
		// Reactive abilities neither roll nor overwrite cachedRand.
		if (ability.AbilityRef.AbilityType == AbilityTypes.Reactive)
			return;
		
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		if (BattleManager.NoChance)
			cachedRand = -1;
		
		if (cachedRand <= _Chance)
			amps ++;
	}
	
	public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		// The target is ignored, so targeted and untargeted activations share one roll path.
		OnAbilityActivated(src, ability);
	}
	
	public void OnAbilityAnimationComplete(CharacterManager src, BattleAbility ability)
	{
		if (Source == src)
		{	
			// Reads whichever roll was made last for this source.
			if (cachedRand <= _Chance)	
				BattleText.FloatingSprite(Source, "1ap", Source.floatingSprites ++ * 0.40f);
		}
	}
	
	public void OnRoundStartIn(int AccountRefID)
	{
		if (Source.CachedAccount.ID == AccountRefID)
		{
			bm.AP += amps;
			amps = 0;
		}
	}

	public void OnDestroy()
	{
		// All four handlers added in Init are removed here.
		bm.OnRoundStartIn -= OnRoundStartIn;
		bm.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
		bm.OnAbilityActivated -= OnAbilityActivated;
		bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
	}
}
