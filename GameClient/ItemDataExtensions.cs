/*
 * Extension methods that turn an ItemData into display strings by looking up its ItemId in
 * GameMetadata.Items and passing string ids to Localization.GetString. Names and descriptions
 * return an empty string when the item, or for descriptions the linked ability, is missing.
 * Descriptions also fill placeholders with the values of the ability's first effect, each grown by
 * the item's per-level modifier. The level helpers show ItemLevel plus one, so a stored level of 0
 * reads as level 1.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public static class ItemDataExtensions
{
	public static string GetLocalizedName(this ItemData itemData)
	{
		if (itemData == null)
		{
			return string.Empty;
		}
		if (!GameMetadata.Items.ContainsKey(itemData.ItemId))
		{
			return string.Empty;
		}
		Item item = GameMetadata.Items[itemData.ItemId];
		return Localization.GetString(item.NameId);
	}

	public static string GetLocalizedDescription(this ItemData itemData)
	{
		if (itemData == null)
		{
			return string.Empty;
		}
		if (!GameMetadata.Items.ContainsKey(itemData.ItemId))
		{
			return string.Empty;
		}
		Item item = GameMetadata.Items[itemData.ItemId];
		if (!GameMetadata.Abilities.ContainsKey(item.AbilityId))
		{
			return string.Empty;
		}
		Ability ability = GameMetadata.Abilities[item.AbilityId];
		// Any level above 0 counts as upgraded. Only then are the numbers wrapped in
		// highlightColor tags, so a base item shows plain numbers.
		bool isUpgraded = itemData.ItemLevel > 0;
		string highlightColor = "<color=#66ff99>";
		// Branches run from most to fewest modifiers. The first one whose modifiers are all
		// positive decides how many arguments the description string gets, always in the order
		// base value, multiplier, chance. Every branch reads only ability.Effects[0].
		if (item.BaseValueModifier > 0f && item.MultiplierModifier > 0f && item.ChanceModifier > 0f)
		{
			// Multiplier and chance are shown as whole percents. With an effect Multiplier of
			// 0.25, a MultiplierModifier of 0.05 and ItemLevel 3, (0.25 + 0.15) * 100 = 40.
			// FloorToInt drops any fraction, so 0.333 shows as 33. The base value grows the same
			// way but is printed unscaled.
			return Localization.GetString(item.DescriptionId, string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, GameMetadata.AbilityEffects[ability.Effects[0]].BaseValue + item.BaseValueModifier * itemData.ItemLevel, (!isUpgraded) ? string.Empty : "</color>"), string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Multiplier + item.MultiplierModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"), string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Chance + item.ChanceModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"));
		}
		if (item.BaseValueModifier > 0f && item.MultiplierModifier > 0f)
		{
			return Localization.GetString(item.DescriptionId, string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, GameMetadata.AbilityEffects[ability.Effects[0]].BaseValue + item.BaseValueModifier * itemData.ItemLevel, (!isUpgraded) ? string.Empty : "</color>"), string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Multiplier + item.MultiplierModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"));
		}
		if (item.BaseValueModifier > 0f && item.ChanceModifier > 0f)
		{
			return Localization.GetString(item.DescriptionId, string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, GameMetadata.AbilityEffects[ability.Effects[0]].BaseValue + item.BaseValueModifier * itemData.ItemLevel, (!isUpgraded) ? string.Empty : "</color>"), string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Chance + item.ChanceModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"));
		}
		if (item.MultiplierModifier > 0f && item.ChanceModifier > 0f)
		{
			return Localization.GetString(item.DescriptionId, string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Multiplier + item.MultiplierModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"), string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Chance + item.ChanceModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"));
		}
		if (item.BaseValueModifier > 0f)
		{
			// This branch passes the number itself, without the string.Format wrapper, so it
			// carries no highlight tags even when the item is upgraded.
			return Localization.GetString(item.DescriptionId, GameMetadata.AbilityEffects[ability.Effects[0]].BaseValue + item.BaseValueModifier * itemData.ItemLevel);
		}
		if (item.MultiplierModifier > 0f)
		{
			return Localization.GetString(item.DescriptionId, string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Multiplier + item.MultiplierModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"));
		}
		if (item.ChanceModifier > 0f)
		{
			return Localization.GetString(item.DescriptionId, string.Format("{0}{1}{2}", (!isUpgraded) ? string.Empty : highlightColor, Mathf.FloorToInt((GameMetadata.AbilityEffects[ability.Effects[0]].Chance + item.ChanceModifier * itemData.ItemLevel) * 100f), (!isUpgraded) ? string.Empty : "</color>"));
		}
		// With no positive modifier, the description is shown with no arguments.
		return Localization.GetString(item.DescriptionId);
	}

	public static string GetIconDisplayItemLevel(this ItemData itemData)
	{
		if (itemData == null)
		{
			return string.Empty;
		}
		// Level 0 shows no badge and level 3 shows "4". Level 10 or above shows the filled star
		// symbol instead of a number.
		if (itemData.ItemLevel == 0)
		{
			return string.Empty;
		}
		return (itemData.ItemLevel >= 10) ? LogCharacters.StarFilled : (itemData.ItemLevel + 1).ToString();
	}

	public static string GetHeaderDisplayItemLevel(this ItemData itemData)
	{
		if (itemData == null)
		{
			return " ";
		}
		// Level 10 or above, or an item whose Quality is 6, gets fixed string 5178 in place of the
		// level number. Otherwise string 202 is formatted with the one-based level.
		if (itemData.ItemLevel >= 10 || GameMetadata.Items[itemData.ItemId].Quality == 6)
		{
			return Localization.GetString(5178);
		}
		return Localization.GetString(202, itemData.ItemLevel + 1);
	}
}
