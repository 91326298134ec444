/*
 * Extension methods on character metadata that build each evolution stage's ability array, find
 * the next evolution stage (possibly on a linked elite character), and collect the abilities
 * granted by equipped items.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections.Generic;

public static class CharacterExtensions {
	public static Character BindEvolutionAbilities (this Character aChar) {
		// Each stage's ability array is built, and the same character is returned for chaining.
		foreach (Evolution e in aChar.Evolutions.Values) {
			e.SetAbilities();
		}
		return aChar;
	}

    public static Evolution GetNextEvolution(this Character character, int evolutionNum)
    {
        // While the number is below the stage count, this looks up key evolutionNum + 1. With 3
        // stages, 2 gives stage 3, while 3 falls through to the linked elite's stage 1 if
        // LinkedEliteID is positive and known.
        if (evolutionNum < character.Evolutions.Count)
        {
            return character.Evolutions[evolutionNum + 1];
        } 
        else if (character.LinkedEliteID > 0 && GameMetadata.Characters.ContainsKey(character.LinkedEliteID))
        {
            return GameMetadata.Characters[character.LinkedEliteID].GetEvolution(1);
        }

        return null;
    }

	public static int GetNextEvolutionLevel (this Character gc, int evolutionNum) {
		if (!gc.CanEvolve(evolutionNum)) {
			return 0;
		}

		return gc.GetNextEvolution(evolutionNum).EvolutionLevel;
	}

	public static List<Ability> GetEquippedItemAbilityRefs(this Character character, CharacterData characterData){
		var abilities = new List<Ability>();
		if (characterData.EquippedItems != null){
			// Items or abilities missing from metadata are skipped, and a repeated item ID adds
			// its ability again.
			foreach (var itemId in characterData.EquippedItems){
				if (!GameMetadata.Items.ContainsKey(itemId))
					continue;

				var item = GameMetadata.Items[itemId];
				if (!GameMetadata.Abilities.ContainsKey(item.AbilityId))
					continue;
				
				abilities.Add(GameMetadata.Abilities[item.AbilityId]);
			}
		}

		return abilities;
	}
}
