/*
 * Adds evolution helpers to GameCharacter: one binds abilities on each evolution, and the others
 * find the next evolution and its level.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;

#region __LIST_EXTENSIONS__
public static class GameCharacterExtensions 
{
	#region _BIND_EXTENSIONS_
	public static GameCharacter BindEvolutionAbilities (this GameCharacter aChar)
	{
		foreach (var evo in aChar.Evolutions.Values)
		{
			evo.SetAbilities();
		}
		
		return aChar;
	}
	#endregion
	
	#region _GET_EVOLUTION_
	public static Evolution GetNextEvolution (this GameCharacter gc)
	{
		// Uses key EvolutionNum+1 while EvolutionNum is below the evolution count. Otherwise it
		// falls back to the linked elite character's current evolution if that character is in
		// metadata, and else returns null.
		if (gc.EvolutionNum < gc.Evolutions.Count)
			return gc.Evolutions[gc.EvolutionNum+1];
		
		if (gc.LinkedEliteID > 0 && GameMetadata.Characters.ContainsKey(gc.LinkedEliteID))
			return GameMetadata.Characters[gc.LinkedEliteID].CurrentEvolution;
		
		return null;
	}
	
	public static int GetNextEvolutionLevel (this GameCharacter gc)
	{
		if (!gc.CanEvolve) return 0;
		return gc.GetNextEvolution().EvolutionLevel;
	}
	#endregion
}
#endregion
