/*
 * Finds the character evolutions that still need this item as material, using the game metadata
 * catalog and the player's owned characters. Each character contributes at most one evolution: the
 * lowest-numbered one not yet reached.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections.Generic;

public static class ItemExtensions
{
    public static List<Evolution> GetDependentCharacterEvolutions(this Item item)
    {
        // Maps character ID to the evolution number currently kept for it in the result.
        var alreadyClaimed = new Dictionary<int, int>();
        var evolutions = new List<Evolution>();
        foreach (var charMeta in GameMetadata.Characters.Values)
        {
            foreach (var evoMeta in charMeta.Evolutions.Values)
            {
                if (evoMeta.EvolutionMats.Contains(item.ID))
                {
                    if (Account.Characters.ContainsKey(evoMeta.CharacterID))
                    {
                        //We only want the evolutions where we have not yet fulfilled it
                        var charData = Account.Characters[evoMeta.CharacterID];
                        if (charData.Evolution >= evoMeta.EvolutionNumber)
                            continue;
                    }
                    else
                    {
                        // For characters the player doesn't own, owning the linked elite or
                        // fighter counterpart rules the evolution out.
                        if (!charMeta.IsElite && Account.Characters.ContainsKey(charMeta.LinkedEliteID))
                            continue;//Skip if has elite
                        else if (charMeta.IsElite && Account.Characters.ContainsKey(charMeta.LinkedFighterId))
                            continue;//Skip if has fighter
                    }

                    //Check to see if we already claimed a lower evolution
                    if (alreadyClaimed.ContainsKey(evoMeta.CharacterID) && alreadyClaimed[evoMeta.CharacterID] < evoMeta.EvolutionNumber)
                        continue;

                    // Replaces any kept evolution for this character, so the lower number wins:
                    // with 3 kept, an arriving 2 removes 3 and keeps 2. An equal number also
                    // replaces.
                    evolutions.RemoveAll(e => e.CharacterID == evoMeta.CharacterID);
                    alreadyClaimed[evoMeta.CharacterID] = evoMeta.EvolutionNumber;
                    evolutions.Add(evoMeta);
                }
            }
        }
        return evolutions;
    }
}
