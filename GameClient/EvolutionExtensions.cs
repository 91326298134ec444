/*
 * Builds and logs the ordered ability array of an evolution stage from its ability IDs.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections.Generic;
using System.Linq;

public static class EvolutionExtensions {
	public static void SetAbilities (this Evolution evo) {
		// This runs only while Abilities is null, so an array that is already built is kept.
		if (evo.Abilities == null) {
			var list = new List<Ability>();
			// First load the non-passive abilities
			foreach (int abilityId in evo.AbilityIDs) {
				if (GameMetadata.Abilities[abilityId].AbilityType != AbilityTypes.Passive) {
					list.Add(GameMetadata.Abilities[abilityId]);
				}
			}
			// OrderBy is stable, so non-passives with equal APCost keep their ID order. Passives
			// are then appended in ID order.
			list = list.OrderBy(o=>o.APCost).ToList();
			// Now load the passive abilities apart
			foreach (int abilityId in evo.AbilityIDs) {
				if (GameMetadata.Abilities[abilityId].AbilityType == AbilityTypes.Passive) {
					list.Add (GameMetadata.Abilities[abilityId]);
				}
			}
			evo.Abilities = list.ToArray();
		}
    }

    public static void LogAbilities(this Evolution evo)
    {
        string line = "Evolution #" + evo.EvolutionNumber.ToString() + "  Abilities [";
        // Abilities must already be built, for example by SetAbilities. Every entry, passive or
        // not, is followed by a comma, so the text ends with one before the bracket.
        foreach (var passive in evo.Abilities)
        {
            line += passive.Name + ",";
        }
        line += "]";
        DisplayUtils.Log(line);
    }
}
