// Stand-in for the game's server: the game data it serves, read from the data file it ships
// (gamedata.json) and built into the GameStruct the client loads (protobuf through MnMSerializer,
// then BZip2, hashed with SHA1 over the compressed bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using ICSharpCode.SharpZipLib.BZip2;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;
using TorlaNex.Social.Models;

namespace GameServer
{
	/// <summary>
	/// The data file as written: each table a list of the client's own model objects, the strings
	/// of each language, and what a new account starts with.
	/// </summary>
	public sealed class GameDataFile
	{
		public int Version { get; set; }
		public List<Character> Characters { get; set; }
		public List<Ability> Abilities { get; set; }
		public List<AbilityEffect> AbilityEffects { get; set; }
		public List<TargetingMethod> TargetingMethods { get; set; }
		public List<Region> Regions { get; set; }
		public List<Zone> Zones { get; set; }
		public List<Mission> Missions { get; set; }
		public List<Item> Items { get; set; }
		/// <summary>
		/// The asset bundle of each character model (Character.AssetId) and item model (Item.AssetBundleId).
		/// </summary>
		public List<GameAssetInfo> AssetManifest { get; set; }
		public List<BattleBoost> BattleBoosts { get; set; }
		public List<BattleFlag> BattleFlags { get; set; }
		public List<CurrencyTypeModel> Currencies { get; set; }
		public List<ShopProduct> ShopProducts { get; set; }
		public List<Achievement> Achievements { get; set; }
		public List<DailyReward> DailyRewards { get; set; }
		public List<DailyQuest> DailyQuests { get; set; }
		public List<WorldEvent> WorldEvents { get; set; }
		public List<SkinPackage> SkinPackages { get; set; }
		public List<AllianceAchievement> AllianceAchievements { get; set; }
		public List<AllianceBoost> AllianceBoosts { get; set; }
		public List<AllianceFlagIcon> AllianceFlagIcons { get; set; }
		public List<AllianceRaid> AllianceRaids { get; set; }
		public List<AllianceRaidEncounter> AllianceRaidEncounters { get; set; }
		public List<ShopBundle> ShopBundles { get; set; }
		/// <summary>
		/// What each bundle holds, by BundleType; the server's own, not part of the GameStruct.
		/// </summary>
		public List<ShopBundleData> ShopBundleContents { get; set; }
		public CountsFile Counts { get; set; }
		public List<ChestFile> Chests { get; set; }
		public List<LanguageFile> Languages { get; set; }
		public NewAccountFile NewAccount { get; set; }
		public SystemAnnouncement Announcement { get; set; }
		public GameMessage WelcomeMessage { get; set; }
	}

	public sealed class LanguageFile
	{
		public int Id { get; set; }
		public string LocalizedName { get; set; }
		public Dictionary<int, string> Strings { get; set; }
	}

	/// <summary>
	/// What the server counts for each achievement, daily quest and alliance achievement (the
	/// client's models do not say): a name of the server's own, such as "BattlesWon" or
	/// "EnemiesDefeated", by id.
	/// </summary>
	public sealed class CountsFile
	{
		public Dictionary<int, string> Achievements { get; set; }
		public Dictionary<int, string> DailyQuests { get; set; }
		public Dictionary<int, string> AllianceAchievements { get; set; }
	}

	/// <summary>
	/// What a chest of a type holds: gold and orbs per chest level, gems, whether an item (of at
	/// least MinQuality) comes with it, and the gem price of one bought as a crate.
	/// </summary>
	public sealed class ChestFile
	{
		public ChestTypes ChestType { get; set; }
		public int GoldPerLevel { get; set; }
		public int OrbsPerLevel { get; set; }
		public int Gems { get; set; }
		public bool Item { get; set; }
		public int MinQuality { get; set; }
		public int Cost { get; set; }
	}

	public sealed class NewAccountFile
	{
		public int Gold { get; set; }
		public int Gems { get; set; }
		public int Orbs { get; set; }
		public List<int> Characters { get; set; }
		public int CharacterLevel { get; set; }
		/// <summary>
		/// A starting character's own level, in place of CharacterLevel.
		/// </summary>
		public Dictionary<int, int> CharacterLevels { get; set; }
		/// <summary>
		/// Starting characters that are down (CompletionTime at DataUtils.MaxValue) until trained.
		/// </summary>
		public List<int> Defeated { get; set; }
		/// <summary>
		/// The battle flag a new account owns and flies; 0 for none.
		/// </summary>
		public int BattleFlag { get; set; }
	}

	public sealed partial class GameData
	{
		GameDataFile file;

		/// <summary>
		/// BZip2 of the serialized GameStruct: the GameMetadataLoad payload.
		/// </summary>
		public byte[] Compressed { get; private set; }

		/// <summary>
		/// SHA1 of Compressed, as GameMetadata.LoadGameData checks its cached copy.
		/// </summary>
		public byte[] Hash { get; private set; }

		public int Version { get { return file.Version; } }
		public SystemAnnouncement Announcement { get { return file.Announcement; } }
		/// <summary>
		/// The system message a new account finds in its mailbox; none if the data has none.
		/// </summary>
		public GameMessage WelcomeMessage { get { return file.WelcomeMessage; } }

		public bool HasCharacter(int characterId)
		{
			return file.Characters != null && file.Characters.Any(c => c.CharacterID == characterId);
		}

		/// <summary>
		/// The characters the barracks lists (no NPC): what the console's addallcharacters adds.
		/// </summary>
		public IEnumerable<int> BarracksCharacterIds
		{
			get { return (file.Characters ?? new List<Character>()).Where(c => !c.IsNPC).Select(c => c.CharacterID); }
		}

		public static GameData Load(string path)
		{
			var options = new JsonSerializerOptions {
				ReadCommentHandling = JsonCommentHandling.Skip,
				AllowTrailingCommas = true,
				IncludeFields = true,
				Converters = { new JsonStringEnumConverter() }
			};
			var data = new GameData { file = JsonSerializer.Deserialize<GameDataFile>(File.ReadAllText(path), options) };
			data.Compressed = Compress(Serialize(data.BuildGameStruct()));
			data.Hash = SHA1.HashData(data.Compressed);
			return data;
		}

		GameStruct BuildGameStruct()
		{
			return new GameStruct {
				Version = file.Version,
				_Characters = ById(file.Characters, c => c.CharacterID),
				_Abilities = ById(file.Abilities, a => a.ID),
				_AbilityEffects = ById(file.AbilityEffects, e => e.EffectID),
				_TargetingMethods = ById(file.TargetingMethods, t => t.MethodID),
				_Regions = ById(file.Regions, r => r.RegionID),
				_Zones = ById(file.Zones, z => z.ID),
				_Missions = ById(file.Missions, m => m.ID),
				_Items = ById(file.Items, i => i.ID),
				_AssetManifest = ById(file.AssetManifest, a => a.AssetID),
				_BattleBoosts = ById(file.BattleBoosts, b => b.ID),
				_BattleFlags = ById(file.BattleFlags, f => f.BattleFlagID),
				_Currencies = ById(file.Currencies, c => c.CurrencyType),
				_ShopProducts = ById(file.ShopProducts, p => p.ProductID),
				_Achievements = ById(file.Achievements, a => a.AchievementID),
				_DailyRewards = ById(file.DailyRewards, d => d.DailyRewardID),
				_DailyQuests = ById(file.DailyQuests, q => q.ID),
				_WorldEvents = ById(file.WorldEvents, w => w.EventID),
				_SkinPackages = ById(file.SkinPackages, p => p.SkinPackageID),
				_AllianceAchievements = ById(file.AllianceAchievements, a => a.Id),
				_AllianceBoosts = ById(file.AllianceBoosts, b => b.Id),
				_AllianceFlagIcons = ById(file.AllianceFlagIcons, i => i.Id),
				_AllianceRaids = ById(file.AllianceRaids, r => r.Id),
				_AllianceRaidEncounters = ById(file.AllianceRaidEncounters, e => e.Id),
				_ShopBundles = ById(file.ShopBundles, b => b.BundleType),
				_Languages = ById(file.Languages, l => l.Id).ToDictionary(p => p.Key, p => new Language { LocalizedName = p.Value.LocalizedName }),
			};
		}

		static Dictionary<TKey, T> ById<TKey, T>(List<T> list, Func<T, TKey> key)
		{
			return (list ?? new List<T>()).ToDictionary(key);
		}

		static byte[] Serialize(GameStruct gameStruct)
		{
			using (var ms = new MemoryStream())
			{
				new MnMSerializer().Serialize(ms, gameStruct);
				return ms.ToArray();
			}
		}

		static byte[] Compress(byte[] raw)
		{
			using (var input = new MemoryStream(raw))
			using (var output = new MemoryStream())
			{
				BZip2.Compress(input, output, false, 9);
				return output.ToArray();
			}
		}

		/// <summary>
		/// The strings of a language; a language the data does not have comes back with none.
		/// </summary>
		public LanguageData Strings(int languageId)
		{
			LanguageFile language = (file.Languages ?? new List<LanguageFile>()).FirstOrDefault(l => l.Id == languageId);
			return new LanguageData {
				LanguageId = languageId,
				Strings = language == null || language.Strings == null ? new List<TranslatedStringModel>()
					: language.Strings.Select(s => new TranslatedStringModel { Id = s.Key, Text = s.Value }).ToList()
			};
		}

		/// <summary>
		/// A new account's data: the starting currencies, the starting characters at their level, the
		/// battle flag it flies and every statistic at 0.
		/// </summary>
		public FullAccountData NewAccountData(Guid accountGuid, int accountId, string displayName)
		{
			NewAccountFile start = file.NewAccount ?? new NewAccountFile();
			var data = new FullAccountData();
			data.account.AccountGuid = accountGuid;
			data.account.AccountID = accountId;
			data.account.DisplayName = displayName;
			data.account.Gold = start.Gold;
			data.account.Gems = start.Gems;
			data.account.Orbs = start.Orbs;
			data.account.AccountCreationTimestamp = DateTime.UtcNow;
			// A day back, so the first day's daily reward is due (the client asks once per day).
			data.account.LastDailyReward = DateTime.UtcNow.AddDays(-1);
			// Every statistic counts from 0, as the account's screens and the console read each one.
			foreach (AccountStatistics stat in Enum.GetValues<AccountStatistics>())
				data.stats[stat] = 0;
			if (start.BattleFlag != 0)
			{
				data.account.BattleFlags.Add(start.BattleFlag);
				data.account.ActiveBattleFlagID = start.BattleFlag;
			}
			foreach (int characterId in start.Characters ?? new List<int>())
			{
				int level;
				if (start.CharacterLevels == null || !start.CharacterLevels.TryGetValue(characterId, out level))
					level = Math.Max(1, start.CharacterLevel);
				if (file.Characters.Any(c => c.CharacterID == characterId))
					data.account._characterData[characterId] = new CharacterData(characterId, level) {
						EquippedItems = new List<int>(),
						CompletionTime = start.Defeated != null && start.Defeated.Contains(characterId) ? DataUtils.MaxValue : DateTime.MinValue
					};
			}
			// The missions that need no other are open: a record not yet won (MissionExtensions.IsUnlocked).
			foreach (Mission mission in (file.Missions ?? new List<Mission>()).Where(m => m.PrereqMissionIDs == null || m.PrereqMissionIDs.Count == 0))
				data.account.CompletedMissions[mission.ID] = new CompletedMission { MissionID = mission.ID, StarsEarned = new List<int> { 0, 0, 0 } };
			return data;
		}
	}
}
