/*
 * Banks action points for its source: while its own ability runs, each passing roll with a
 * non-evading first target adds one to amps, and at the start of the source account's round the
 * total is added to bm.AP and cleared.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Amp : BattleAbilityEffect
{
	public int amps = 0;

	// Use this for initialization
	public BattleAbilityEffect_Amp() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnRoundStartIn += OnRoundStartIn;
	}
	
	public override void PerformLogic(CharacterManager src, BattleAbility ability)
	{
		base.PerformLogic (src, ability);
		
		if (Source != src)
			return;
		
		if (Source.Defense <= 0)
			return;
		
		if (ability != AbilityRef)
			return;
		
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		// NoChance forces the roll to -1, which passes any _Chance of -1 or more.
		if (BattleManager.NoChance)
			cachedRand = -1;
		
		if (cachedRand <= _Chance)
		{
			if (cachedTargets.Count == 0)
				return;
			
			if (cachedTargets[0].Evading)
				return;
			
			amps ++;
		}
	}
	
	public override void AffectTarget (CharacterManager src, BattleAbility ability)
	{
		// Reuses the roll left by PerformLogic; the offset grows 0.40 per earlier sprite, so
		// floatingSprites 2 gives 0.80 and leaves 3.
		if (cachedRand <= _Chance)
			BattleText.FloatingSprite(Source, "1ap", Source.floatingSprites ++ * 0.40f);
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
		bm.OnRoundStartIn -= OnRoundStartIn;
	}
}
