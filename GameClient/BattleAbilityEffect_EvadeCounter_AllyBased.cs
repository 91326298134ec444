using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives its character an evade chance that shrinks by BaseValue for each connected player of
/// another alliance; on an evade, it deals Potency to every character on other teams.
/// </summary>
public class BattleAbilityEffect_EvadeCounter_AllyBased : BattleAbilityEffect
{
	private bool ignoreFloatingText = false;

	public override void Init(BattleAbility ability, TorlaNex.MightAndMayhem.Client.Data.AbilityEffect abilityEffect)
	{
		base.Init(ability, abilityEffect);

		// Reset data
		ignoreFloatingText = false;

		// Register battle listeners
		BattleEvents.OnCharacterLoaded += OnCharacterLoaded;
		BattleEvents.OnRemotePlayerEnteredBattle += OnRemotePlayerEnteredBattle;
		BattleEvents.OnRemotePlayerLeftBattle += OnRemotePlayerLeftBattle;
		BattleEvents.OnVisualImpact += OnVisualImpact;
		BattleEvents.OnAbilityActivated += OnAbilityActivated;
		BattleEvents.OnAbilityAnimationComplete += OnAbilityAnimationComplete;
	}

	public override void Remove()
	{
		base.Remove();

		// Clear data
		ignoreFloatingText = false;

		// Clean up battle listeners
		BattleEvents.OnCharacterLoaded -= OnCharacterLoaded;
		BattleEvents.OnRemotePlayerEnteredBattle -= OnRemotePlayerEnteredBattle;
		BattleEvents.OnRemotePlayerLeftBattle -= OnRemotePlayerLeftBattle;
		BattleEvents.OnVisualImpact -= OnVisualImpact;
		BattleEvents.OnAbilityActivated -= OnAbilityActivated;
		BattleEvents.OnAbilityAnimationComplete -= OnAbilityAnimationComplete;
	}

	#region Private Methods
	void ReapplyStatusEffect()
	{
		if(SourceCharacter == null)
			return;

		// Count the number of other teams people in the battle
		int stackValue = 0;
		// The count covers only connected remote accounts outside this character's alliance; with
		// no remote data it stays 0.
		if(BattleManager.RemoteAccountData != null)
		{
			foreach(RemoteAccountStatusModel account in BattleManager.RemoteAccountData.Values)
			{
				if(account.IsConnected == false)
					continue;

				if(account.AccountData.AllyId == SourceCharacter.CachedAccount.AllyId)
					continue;

				stackValue++;
			}
		}

		// Create and apply the status effect
		Debug.Log("Applying Bat Swarm Status Effect");
		// Reapplied on load and whenever a remote player joins or leaves, so the stack count
		// follows the current player count.
		SourceCharacter.ApplyEffect(this, EffectTypes.EvadeCounter_AllyBased, 5107, stackValue, BaseValue, false, false, true);
	}
	#endregion

	#region Event Handlers
	void OnCharacterLoaded(CharacterManager source)
	{
		// Make sure our source character exists
		if(SourceCharacter != source)
			return;

		// Check for other players in the battle
		ReapplyStatusEffect();
	}

	void OnRemotePlayerEnteredBattle(RemoteAccountStatusModel data)
	{
		// Check for other players joining
		ReapplyStatusEffect();
	}

	void OnRemotePlayerLeftBattle(RemoteAccountStatusModel data)
	{
		// Check for other players leaving
		ReapplyStatusEffect();
	}
	void OnVisualImpact(BattleAbility ability, CharacterManager target)
	{
		// Make sure source character exists
		if(SourceCharacter == null)
			return;

		// Make sure our character was the target
		if(target != SourceCharacter)
			return;

		// Make sure the evasion has already triggered
		if(happened == false)
			return;

		// The evade visuals are skipped when the ability already ignored effects before this
		// handler set them off; the flag resets after each impact.
		if(ignoreFloatingText == false)
		{
			// Create a text effect that shows the evade
			BattleHUD.ShowFloatingText(SourceCharacter, Localization.GetString(4829), QueuedTextTriggers.Immediate);

			// Create an FX that pops and shows that the character evaded the attack
			GameObject blockFX = (GameObject)Resources.Load(string.Format("Cinematic/Prefabs/EvadeFX"));
			if(blockFX != null)
				Object.Instantiate(blockFX, SourceCharacter.GetWorldObject().transform.position, blockFX.transform.rotation);

			// Play an animation to show the action
			GameObject world = SourceCharacter.GetWorldObject();
			if(world != null)
			{
				Animator animator = world.GetComponent<Animator>();
				// An animator at near-zero speed is treated as paused, and the trigger is not set.
				if(animator != null && animator.speed > 0.01f)
					animator.SetTrigger("Evade");
			}
		}
		ignoreFloatingText = false;
	}

	void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool ignoreEffects)
	{
		// Make sure the ability is not null
		if(ability == null)
			return;

		// Make sure the source character exists
		if(SourceCharacter == null)
			return;

		// Make sure our source character was targeted
		if(SourceCharacter != target)
			return;

		// Ignore abilities from the same team
		if(SourceCharacter.TeamId == ability.TeamId)
			return;

		// Ignore battle boosts
		if(ability.IsBattleBoost)
			return;

		// Ignore non-single target attacks
		if(ability.IsSingleTarget == false)
			return;

		// Ignore counter attacks
		if(ability.Type == AbilityTypes.CounterAttack)
			return;

		// Check if the source is silenced
		if(SourceCharacter.HasStatusEffect(EffectTypes.Silence))
			return;

		// Abilities from characters with an effect trigger chain can't be evaded unless that character is silenced
		if(ability.SourceCharacter != null && ability.SourceCharacter.HasAbilityWithEffect(EffectTypes.EffectTriggerChain) && ability.SourceCharacter.HasStatusEffect(EffectTypes.Silence) == false)
			return;

		// Count the number of other teams people in the battle
		float teamCount = 0;
		if(BattleManager.RemoteAccountData != null)
		{
			foreach(RemoteAccountStatusModel account in BattleManager.RemoteAccountData.Values)
			{
				if(account.IsConnected == false)
					continue;

				if(account.AccountData.AllyId == SourceCharacter.CachedAccount.AllyId)
					continue;

				teamCount++;
			}
		}

		// Decide if the effect happens based on character chance
		float rand = BattleManager.Instance.GetRandomFloat();
		// Each enemy player lowers the chance: base chance 0.6, BaseValue 0.1 and 3 players give
		// 0.3; at 0 or below it can't evade except on a roll of exactly 0.
		float evadeChance = GetChance(target) - (BaseValue * teamCount);
		if(rand > evadeChance)
			return;
		happened = true;
		// happened marks the evade so the impact visuals and the retaliation after the animation
		// run.
		Debug.Log(string.Format("Ability [{0}] was Evaded by [{1}] Guid [{2}]!", Localization.GetString(ability.AbilityData.NameId), target.CachedCharacter.GetName(), target.BattleCharacterGuid.ToString()));

		// Check if we should ignore this effect and show floating text when it hits
		if(ignoreEffects == true)
			ignoreFloatingText = true;
		else
			ignoreEffects = true;
	}

	void OnAbilityAnimationComplete(BattleAbility ability)
	{
		// Handle remote enemy retaliation
		if(happened == false)
			return;
		// Cleared first so the retaliation runs once per evade.
		happened = false;
		
		// Make sure the battle manager exists
		if(BattleManager.Instance == null)
			return;

		// Apply the damage with no text
		foreach(CharacterManager character in BattleManager.Instance.CharacterManagers)
		{
			// Make sure the character exists
			if(character == null)
				continue;
			
			// Only apply counter attacks to remote enemies
			if(character.TeamId == TeamId)
				continue;
			
			// Hits every character on another team, not just the attacker.
			character.ApplyDamage(this, Potency, QueuedTextTriggers.Immediate);
		}
	}
	#endregion
}
