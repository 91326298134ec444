/*
 * Makes an ability free for one use: when its undisrupted source, Defense above zero, activates a
 * non-reactive ability that costs AP, a passing roll sets happened, shows a "burst" sprite and
 * rewrites APCost, and OnAbilityComplete restores the cost from the ability data.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;

public class BattleAbilityEffect_Burst : BattleAbilityEffect
{
	// Use this for initialization
	public BattleAbilityEffect_Burst() {}

	public override void Init(CharacterManager src, BattleAbility ability, AbilityEffect abilityEffect)
	{
		base.Init (src, ability, abilityEffect);
		
		bm.OnTargetedAbilityActivated += OnTargetedAbilityActivated;
		bm.OnAbilityActivated += OnAbilityActivated;
		bm.OnAbilityComplete += OnAbilityComplete;
	}
	
	public void OnAbilityActivated(CharacterManager src, BattleAbility ability)
	{
		if (Source != src)
			return;
		
		if (Source.Defense <= 0)
			return;
		
		if (ability.AbilityRef.AbilityType == AbilityTypes.Reactive)
			return;
		
		if (Source.Disrupted() == true)
			return;
		
		cachedRand = (float)BattleManager.Instance.Rng.NextDouble();
		
		if (BattleManager.NoChance)
			cachedRand = -1;
		
		// With APCostMod 0 or more, a second activation before completion fails the APCost > 0
		// test.
		if (cachedRand <= _Chance && ability.APCost > 0)
		{
			happened = true;
			BattleText.FloatingSprite(Source, "burst", Source.floatingSprites ++ * 0.40f);
			// APCost becomes the negative of APCostMod: APCostMod 1 gives -1, APCostMod 0 gives 0.
			ability.APCost = 0 - ability.APCostMod;
			
			// Tutorial step only for the player's own account from mission 3 on.
			if (Account.CurrentMission >= 3 && src.CachedAccount.ID == bm.CachedBattleData.GetPlayerAccount().ID)
			{
				TutorialManager.Instance.BattleHUD_ThirdBattle_Guardian();
			}
		}
	}
	
	public void OnTargetedAbilityActivated(CharacterManager targ, CharacterManager src, BattleAbility ability)
	{
		OnAbilityActivated(src, ability);
	}
	
	public void OnAbilityComplete(CharacterManager src, BattleAbility ability)
	{
		if (Source == src)
		{
				if (happened == true)
				{
					happened = false;
					// Restores from the ability data, not from the cost held before Burst.
					ability.APCost = ability.AbilityRef.APCost;
				}
		}
	}
	
	public void OnDestroy()
	{
		bm.OnTargetedAbilityActivated -= OnTargetedAbilityActivated;
		bm.OnAbilityActivated -= OnAbilityActivated;
		bm.OnAbilityComplete -= OnAbilityComplete;
	}
}
