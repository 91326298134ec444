using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections.Generic;
using System.Linq;

public static class AbilityExtensions
{
	public static string GetDescription(this Ability ability, float offense, float defense)
	{
		var retVal = string.Empty;
		var l = ability.EffectList.ToList();
		for (var x = 0; x < l.Count; ++x)
		{
			var e = l[x];
			var eDesc = e.GetDescription(offense, defense);
			if (eDesc.Length == 0)
				continue;

			// Only the last of several effects gets the " Also " prefix with its first letter
			// lowered; a blank effect in last place leaves no "Also" at all.
			if (l.Count > 1 && x > 0 && x == l.Count - 1)
				retVal += " Also " + eDesc.Substring(0, 1).ToLower() + eDesc.Substring(1, eDesc.Length - 1);
			else if (x == 0)
				retVal += eDesc;
			else
				retVal += " " + eDesc;
		}

		// When every effect gives an empty text, the ability's own Description is used instead.
		if (retVal.Length > 0)
			return retVal;

		return ability.Description;
	}

	/// <summary>
	/// The description for a caster of this potency (its offense), as the tooltips show it; effects
	/// scaled by defense read a defense of 0.
	/// </summary>
	public static string GetDescription(this Ability ability, float potency)
	{
		return ability.GetDescription(potency, 0f);
	}

	public static void BindEffects (this Ability ability)
	{
		var effectsToAdd = new List<AbilityEffect>();
		// Effect IDs missing from metadata are skipped without error, so the bound list can be
		// shorter than Effects.
		foreach (var effectId in ability.Effects)
		{
			if (GameMetadata.AbilityEffects.ContainsKey(effectId))
			{
				effectsToAdd.Add(GameMetadata.AbilityEffects[effectId]);
			}
		}
		ability.AddEffects(effectsToAdd);
	}
}
