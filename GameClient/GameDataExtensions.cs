using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// The display texts the screens read from the game data: each is the current language's string
/// for the id the data carries (NameId, DescriptionId, TitleId...). Also the lookups the screens
/// call on the data (a shop bundle by type, the active raid's level).
/// </summary>
public static class GameDataExtensions
{
	extension(Ability ability)
	{
		public string Name { get { return Localization.GetString(ability.NameId); } }
		public string Description { get { return Localization.GetString(ability.DescriptionId); } }
	}

	extension(BattleFlag flag)
	{
		public string Name { get { return Localization.GetString(flag.NameId); } }
		public string Description { get { return Localization.GetString(flag.DescriptionId); } }
	}

	extension(BattleBoost boost)
	{
		public string Description { get { return Localization.GetString(boost.DescriptionId); } }
	}

	extension(ShopProduct product)
	{
		public string Title { get { return Localization.GetString(product.TitleId); } }
		public string Description { get { return Localization.GetString(product.DescriptionId); } }
	}

	extension(ShopBundle bundle)
	{
		public string Name { get { return Localization.GetString(bundle.NameId); } }
		public string Description { get { return Localization.GetString(bundle.DescriptionId); } }
	}

	extension(ShopBundle)
	{
		/// <summary>
		/// The bundle of this type in the game data, or null.
		/// </summary>
		public static ShopBundle GetBundleInfo(ShopBundleTypes type)
		{
			if (GameMetadata.ShopBundles == null || !GameMetadata.ShopBundles.ContainsKey((int)type))
				return null;
			return GameMetadata.ShopBundles[(int)type];
		}
	}

	extension(Zone zone)
	{
		public string Name { get { return Localization.GetString(zone.NameId); } }
		public string Description { get { return Localization.GetString(zone.DescriptionId); } }
	}

	extension(Achievement achievement)
	{
		public string Name { get { return Localization.GetString(achievement.NameId); } }
		/// <summary>
		/// The first description id's text; the screen puts the rank's target in its "[x]".
		/// </summary>
		public string Description
		{
			get
			{
				if (achievement.Descriptions == null || achievement.Descriptions.Length == 0)
					return string.Empty;
				return Localization.GetString(achievement.Descriptions[0]);
			}
		}
	}

	extension(AllianceBoost boost)
	{
		public string Name { get { return Localization.GetString(boost.NameId); } }
		public string Description { get { return Localization.GetString(boost.DescriptionId); } }
	}

	extension(AllianceRaid raid)
	{
		public string Description { get { return Localization.GetString(raid.DescriptionId); } }
	}

	/// <summary>
	/// The active raid's level at its difficulty.
	/// </summary>
	public static int GetRaidLevel(this AllianceRaidData raidData)
	{
		if (!GameMetadata.AllianceRaids.ContainsKey(raidData.Id))
			return 0;
		return GameMetadata.AllianceRaids[raidData.Id].GetRaidLevel(raidData.Difficulty);
	}

	extension(AllianceRaidEncounter encounter)
	{
		public string Description { get { return Localization.GetString(encounter.DescriptionId); } }
		public string Objective { get { return Localization.GetString(encounter.ObjectiveId); } }
		public string ProgressPrefix { get { return Localization.GetString(encounter.ProgressPrefixId); } }
	}
}
