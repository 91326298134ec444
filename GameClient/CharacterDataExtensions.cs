/*
 * Extension methods that turn a character's saved data into display and progression values by
 * looking up its entry in GameMetadata.Characters by CharacterID. Most lookups return null, an
 * empty string, zero or false when the ID has no metadata entry, so callers get a blank value
 * instead of an error. Level projection and boost figures rely on
 * CharacterData.GetBoostRequirementForLevel. The two evolution-material methods also read owned
 * characters and items from Account, and EvolveLocally changes the data in place.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public static class CharacterDataExtensions {
	public static Character GetMetadata(this CharacterData data){
		if (!GameMetadata.Characters.ContainsKey(data.CharacterID)) {
			return null;
		}
		return GameMetadata.Characters[data.CharacterID];
	}

	public static Evolution GetEvolution(this CharacterData data){
		if (!GameMetadata.Characters.ContainsKey(data.CharacterID)) {
			return null;
		}
		// The stored Evolution number picks which stage of the character's metadata is returned.
		return GameMetadata.Characters[data.CharacterID].GetEvolution(data.Evolution);
	}

    public static Ability[] GetAbilities(this CharacterData data)
    {
        if (!GameMetadata.Characters.ContainsKey(data.CharacterID))
        {
            return null;
        }
        return GameMetadata.Characters[data.CharacterID].GetAbilities(data.Evolution);
    }

	public static string GetName(this CharacterData data){
		if (!GameMetadata.Characters.ContainsKey(data.CharacterID)) {
			return string.Empty;
		}
		// The metadata gives a value for the current evolution, and Localization.GetString turns
		// it into display text.
		return Localization.GetString(GameMetadata.Characters[data.CharacterID].GetName(data.Evolution));
    }

	public static string GetFlavor (this CharacterData data) {
		if (!GameMetadata.Characters.ContainsKey (data.CharacterID)) {
			return string.Empty;
		}
		return Localization.GetString(GameMetadata.Characters[data.CharacterID].GetFlavor(data.Evolution));
	}

	public static float GetOffense(this CharacterData data){
		if (!GameMetadata.Characters.ContainsKey(data.CharacterID)) {
			return 0f;
		}
		// Offense depends on both level and evolution, so raising either can change the result,
		// and GetPower returns this same value.
		return GameMetadata.Characters[data.CharacterID].GetOffense(data.Level, data.Evolution);
	}

	/// <summary>
	/// The health a screen shows for the character: its defense stat.
	/// </summary>
	public static float GetHealth(this CharacterData data){
		return data.GetDefense();
	}

	/// <summary>
	/// The power a screen shows for the character: its offense stat.
	/// </summary>
	public static float GetPower(this CharacterData data){
		return data.GetOffense();
	}

	public static float GetDefense(this CharacterData data){
		if (!GameMetadata.Characters.ContainsKey (data.CharacterID)) {
			return 0f;
		}
		return GameMetadata.Characters[data.CharacterID].GetDefense(data.Level, data.Evolution);
	}

	public static float GetBoostToNextLevel(this CharacterData data) {
		// This is the boost still missing at the current level: a requirement of 100 with 70 boost
		// gives 30.
		return CharacterData.GetBoostRequirementForLevel(data.Level) - data.Boost;
	}

	public static float GetBoostRatioToNextLevel (this CharacterData data) {
		// Both operands are cast to float so the division is done in floating point: 70 of 100
		// gives 0.7.
		return (float)data.Boost / (float)CharacterData.GetBoostRequirementForLevel(data.Level);
	}

	public static int GetProjectedLevelForBoostAdjustment(this CharacterData data, int addedBoost) {
		// A character at the account-wide level cap never projects past its current level.
		if (data.Level >= Account.CharacterLevelCap) {
			return data.Level;
		}

		// The projection rises by at most one level, even when the added boost covers several
		// requirements: with a requirement of 100 and 70 boost, adding 30 gives Level + 1 and
		// adding 29 keeps Level.
		if (data.Boost + addedBoost < CharacterData.GetBoostRequirementForLevel(data.Level)) {
			return data.Level;
		}

		return data.Level + 1;
    }

    public static int GetNextEvolutionCost(this CharacterData data)
    {
		// The evolution number is read from the owned character in Account.Characters with this
		// ID, not from this data's own Evolution field.
		int characterId = data.CharacterID;
		if (!Account.Characters.ContainsKey (characterId)) {
			return 0;
		}
		var myCharacter = Account.Characters[characterId];
		if (myCharacter == null) return 0;
		if (!GameMetadata.Characters.ContainsKey (characterId)) {
			return 0;
		}
		var character = GameMetadata.Characters[characterId];

		var nextEvolution = character.GetNextEvolution(myCharacter.Evolution);

		// This returns 0 both when the character cannot evolve and when no next stage exists.
		if (!character.CanEvolve(myCharacter.Evolution) || nextEvolution == null) {
			return 0;
		}

		var value = 0;
		// The loop sums the BuyValue of each material not owned. A material ID listed twice is
		// charged twice, and materials without item metadata add nothing. For mats [5, 7] with
		// only 5 owned, the cost is item 7's BuyValue.
		for (var i = 0; i < nextEvolution.EvolutionMats.Count; i++) {
			var has = false;
			int evoItemId = nextEvolution.EvolutionMats[i];
			if (Account.Items.ContainsKey(evoItemId) && Account.Items[evoItemId].NumberOwned>0) {
				has = true;
			}
			if (!has && GameMetadata.Items.ContainsKey(evoItemId)) {
				value += GameMetadata.Items[evoItemId].BuyValue;
			}
		}
		return value;
	}

    public static int GetEvolutionItemCount(this CharacterData data)
    {
		int characterId = data.CharacterID;
		if (!Account.Characters.ContainsKey (characterId)) {
			return 0;
		}
		var myCharacter = Account.Characters[characterId];
		if (myCharacter == null) return 0;
		if (!GameMetadata.Characters.ContainsKey (characterId)) {
			return 0;
		}
		var character = GameMetadata.Characters[characterId];

		var nextEvolution = character.GetNextEvolution(myCharacter.Evolution);

		if (!character.CanEvolve(myCharacter.Evolution) || nextEvolution == null) {
			return 0;
		}

		var value = 0;
		for (var i = 0; i < nextEvolution.EvolutionMats.Count; i++) {
			var has = false;
			int evoItemId = nextEvolution.EvolutionMats[i];
			if (Account.Items.ContainsKey(evoItemId) && Account.Items[evoItemId].NumberOwned>0) {
				has = true;
			}
			if (!has && GameMetadata.Items.ContainsKey(evoItemId)) {
				value++;
			}
		}
		return value;
	}

	public static int ItemSlots(this CharacterData data){
		if (!GameMetadata.Characters.ContainsKey(data.CharacterID)) {
			return 0;
		}

		return GameMetadata.Characters[data.CharacterID].GetItemSlots(data.Evolution);
	}

    public static bool IsNPC(this CharacterData data)
    {
        if (!GameMetadata.Characters.ContainsKey(data.CharacterID))
        {
            return false;
        }
        return GameMetadata.Characters[data.CharacterID].IsNPC;
    }

    public static bool IsElite(this CharacterData data)
    {
        if (!GameMetadata.Characters.ContainsKey(data.CharacterID))
        {
            return false;
        }
        return GameMetadata.Characters[data.CharacterID].IsElite;
    }


    public static void EvolveLocally(this CharacterData characterData)
    {
        var character = GameMetadata.Characters[characterData.CharacterID];
        var nextEvolution = character.GetNextEvolution(characterData.Evolution);

        // With no next stage, the data is left unchanged.
        if (nextEvolution != null)
        {
            // A next stage of the same character just advances the number. Otherwise it is the
            // linked elite's first stage from GetNextEvolution, so the data switches to that
            // character at evolution 1.
            if (nextEvolution.CharacterID == characterData.CharacterID)
            {
                characterData.Evolution++;
            }
            else
            {
                characterData.CharacterID = nextEvolution.CharacterID;
                characterData.Evolution = 1;
            }
        }
    }

}
