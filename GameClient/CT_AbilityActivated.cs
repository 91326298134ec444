/*
 * A cinematic trigger that fires when the source character activates the ability whose ID matches
 * AbilityId. It passes along the distinct characters targeted by all of that ability's effects. It
 * subscribes in OnLoad and unsubscribes in OnUnload, which CinematicModule calls on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CT_AbilityActivated : CT_BaseTrigger
{
	public int AbilityId = 0;

	public override void OnLoad()
	{
		base.OnLoad();

		TriggerType = CineModTrigger.AbilityActivated;

		BattleEvents.OnAbilityActivated += OnAbilityActivated;
	}

	public override void OnUnload()
	{
		base.OnUnload();

		BattleEvents.OnAbilityActivated -= OnAbilityActivated;
	}

	private void OnAbilityActivated(BattleAbility ability, CharacterManager target, ref bool value)
	{
		if (Source == null)
			return;
		if (ability == null)
			return;
		if (Source != ability.SourceCharacter)
			return;
		if (AbilityId != ability.AbilityData.ID)
			return;

	    List<CharacterManager> charManagers = null;

		charManagers = new List<CharacterManager>();

	    // Merges cachedTargets across all effects without duplicates, so a character hit by
	    // several effects appears once.
	    foreach (var effect in ability.BattleAbilityEffects)
		{
			foreach (var charManager in effect.cachedTargets)
			{
				if (!charManagers.Contains(charManager))
					charManagers.Add(charManager);
			}
		}

        Debug.Log(string.Format("Triggering Ability [{0}] for Character [{1}].", ability.AbilityData.NameId.GetString(), ability.CachedCharacter == null ? "Battle Boost" : ability.CachedCharacter.GetName()));   
        Trigger(charManagers);
     }
}
