/*
 * At the start of its living source account's round, rolls once and on a pass adds 1 to bm.AP with
 * a "1ap" sprite.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Battery : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Battery() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnRoundStartIn += OnRoundStartIn;
	}
	
	public void OnRoundStartIn(int AccountRefID)
	{
		if (Source.CachedAccount.ID == AccountRefID && !Source.isDead)
		{
			cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
				
			if (BattleManager.NoChance)
				cachedRand = -1;
				
			if (cachedRand <= _Chance)
			{
				// _BaseValue is overwritten before use, so each pass grants exactly 1 whatever it
				// held.
				_BaseValue = 1;
				bm.AP += (int)_BaseValue;
				BattleText.FloatingSprite(Source, "1ap", Source.floatingSprites ++ * 0.40f);
			}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnRoundStartIn -= OnRoundStartIn;
	}
}
