/*
 * Holds the game's definition tables, such as characters, items, abilities, sales and world
 * events, inside one GameStruct and exposes each table as a static property. Data arrives as
 * BZip2-compressed bytes. LoadGameStruct decompresses and deserializes them, binds character
 * evolution abilities and ability effects, sets GameMetadataLoaded and raises OnGameDataLoaded.
 * Save writes the compressed bytes to a cache file, and LoadGameData reloads that file only when
 * its SHA-1 matches GameOperations.ExpectedMetadataHash. Most table properties dereference
 * gameStruct directly, so they throw until a struct is loaded; Assets and GetSaleForSaleType check
 * for null first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.BZip2;
using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public static class GameMetadata
{
    /// <summary>
    /// Null until LoadGameStruct assigns it. ForceReset does not clear it.
    /// </summary>
    private static GameStruct gameStruct;
    private static bool _gameDataDirty = false;
    /// <summary>
    /// Set to true at the end of LoadGameStruct and back to false by ForceReset.
    /// </summary>
    public static bool GameMetadataLoaded = false;
    /// <summary>
    /// The cache file for the compressed struct, inside Unity's per-platform writable folder. The
    /// path is built once, when the class is first used.
    /// </summary>
    private static string filePath = Application.persistentDataPath + "/" + "GameStruct" + ".selrolin";
    /// <summary>
    /// Raised after each completed LoadGameStruct. Handlers run synchronously inside that call.
    /// </summary>
    public static event Action OnGameDataLoaded;


    #region Properties

    /// <summary>
    /// These setters are private, and only ForceReset, which sets both to null, assigns them in
    /// this class.
    /// </summary>
    public static GameDataModel GameData { get; private set; }
    public static GameDataModel GameDataPatch { get; private set; }
    /// <summary>
    /// Each property reads and writes straight through to the matching gameStruct field. From
    /// WorldEvents onward the setters are public, so outside code can replace those tables inside
    /// the loaded struct.
    /// </summary>
    public static Int32 Version { get { return gameStruct.Version; } private set { gameStruct.Version = value; } }
    public static Dictionary<int, DailyReward> DailyRewards { get { return gameStruct._DailyRewards; } private set { gameStruct._DailyRewards = value; } }
    public static Dictionary<int, Achievement> Achievements { get { return gameStruct._Achievements; } private set { gameStruct._Achievements = value; } }
    public static Dictionary<int, AnalyticData> Analytics { get { return gameStruct._Analytics; } private set { gameStruct._Analytics = value; } }
    public static Dictionary<int, Character> Characters { get { return gameStruct._Characters; } private set { gameStruct._Characters = value; } }
    public static Dictionary<int, BattleBoost> BattleBoosts { get { return gameStruct._BattleBoosts; } private set { gameStruct._BattleBoosts = value; } }
    public static Dictionary<int, BattleFlag> BattleFlags { get { return gameStruct._BattleFlags; } private set { gameStruct._BattleFlags = value; } }
    public static Dictionary<int, Item> Items { get { return gameStruct._Items; } private set { gameStruct._Items = value; } }
    public static Dictionary<int, Region> Regions { get { return gameStruct._Regions; } private set { gameStruct._Regions = value; } }
    public static Dictionary<int, Mission> Missions { get { return gameStruct._Missions; } private set { gameStruct._Missions = value; } }
    public static Dictionary<int, Zone> Zones { get { return gameStruct._Zones; } private set { gameStruct._Zones = value; } }
    public static Dictionary<int, Ability> Abilities { get { return gameStruct._Abilities; } private set { gameStruct._Abilities = value; } }
    public static Dictionary<int, AbilityEffect> AbilityEffects { get { return gameStruct._AbilityEffects; } private set { gameStruct._AbilityEffects = value; } }
    public static Dictionary<TargetingMethods, TargetingMethod> TargetingMethods { get { return gameStruct._TargetingMethods; } private set { gameStruct._TargetingMethods = value; } }
    /// <summary>
    /// Returns null before any struct is loaded, where the neighbouring properties would throw.
    /// </summary>
    public static Dictionary<int, GameAssetInfo> Assets
    {
        get
        {
            if (gameStruct == null)
                return null;
            return gameStruct._AssetManifest;
        }
        private set
        {
            gameStruct._AssetManifest = value;
        }
    }
    public static Dictionary<CurrencyTypes, CurrencyTypeModel> Currencies { get { return gameStruct._Currencies; } private set { gameStruct._Currencies = value; } }
    public static Dictionary<int, ShopProduct> ShopProducts { get { return gameStruct._ShopProducts; } private set { gameStruct._ShopProducts = value; } }
    public static Dictionary<int, EmotePackage> EmotePackages { get { return gameStruct._EmotePackages; } private set { gameStruct._EmotePackages = value; } }
    public static Dictionary<int, SkinPackage> SkinPackages { get { return gameStruct._SkinPackages; } private set { gameStruct._SkinPackages = value; } }
    public static Dictionary<int, WorldEvent> WorldEvents { get { return gameStruct._WorldEvents; } set { gameStruct._WorldEvents = value; } }
    public static Dictionary<int, DailyQuest> DailyQuests { get { return gameStruct._DailyQuests; } set { gameStruct._DailyQuests = value; } }
    public static Dictionary<int, AllianceAchievement> AllianceAchievements { get { return gameStruct._AllianceAchievements; } set { gameStruct._AllianceAchievements = value; } }
    public static Dictionary<int, AllianceBoost> AllianceBoosts { get { return gameStruct._AllianceBoosts; } set { gameStruct._AllianceBoosts = value; } }
    public static Dictionary<int, AllianceRaid> AllianceRaids { get { return gameStruct._AllianceRaids; } set { gameStruct._AllianceRaids = value; } }
    public static Dictionary<int, AllianceRaidEncounter> AllianceRaidEncounters { get { return gameStruct._AllianceRaidEncounters; } set { gameStruct._AllianceRaidEncounters = value; } }
    public static Dictionary<int, AllianceFlagIcon> AllianceFlagIcons { get { return gameStruct._AllianceFlagIcons; } set { gameStruct._AllianceFlagIcons = value; } }
    public static Dictionary<int, Sale> Sales { get { return gameStruct._Sales; } set { gameStruct._Sales = value; } }
    public static Dictionary<int, Language> Languages { get { return gameStruct._Languages; } set { gameStruct._Languages = value; } }
    public static Dictionary<int, ShopBundle> ShopBundles { get { return gameStruct._ShopBundles; } set { gameStruct._ShopBundles = value; } }
    #endregion

    #region Accessors
    /// <summary>
    /// The sale running now for this sale type and item id (0 for a sale on the whole type), or
    /// null.
    /// </summary>
    public static Sale GetSaleForSaleType(SaleTypes type, int typeId = 0)
    {
        if (gameStruct == null || Sales == null)
            return null;

        // The sale window includes StartDate and excludes EndDate. If several sales match,
        // FirstOrDefault returns whichever one the enumeration reaches first.
        DateTime now = ServerTime.Now;
        return Sales.Values.FirstOrDefault(s => s.Type == type && s.TypeId == typeId && s.StartDate <= now && now < s.EndDate);
    }

    /// <summary>
    /// The cost with the running sale applied: multiplied by its CostMultiplier (0 means not set)
    /// plus its CostAdjustment, never below 0. Without a sale the cost is returned unchanged.
    /// </summary>
    public static int GetCostAdjustmentForSaleType(SaleTypes type, int cost, int typeId = 0)
    {
        Sale sale = GetSaleForSaleType(type, typeId);
        if (sale == null)
            return cost;

        // Example: cost 100, multiplier 0.75, adjustment -10 gives 75 - 10 = 65. With multiplier 0
        // the result is 100 - 10 = 90, and an adjustment of -150 clamps to 0. Mathf.RoundToInt
        // rounds .5 to the even number, so 5 × 0.5 = 2.5 becomes 2.
        float multiplier = sale.CostMultiplier > 0 ? sale.CostMultiplier : 1f;
        return Math.Max(0, Mathf.RoundToInt(cost * multiplier) + sale.CostAdjustment);
    }

    /// <summary>
    /// Rotates through the world events by server time. Each event owns a slot of
    /// WorldEventDowntimeDuration, and the cycle is count × duration long. Returns 0 whenever it
    /// cannot pick an event.
    /// </summary>
    public static int CurrentWorldEventId
    {
        get
        {
            if (WorldEvents == null)
            {
                SystemLogger.LogError("Accessor for CurrentWorldEventId failed. GameMetadata.WorldEvents is null.", "ACCOUNT");
                return 0;
            }
            if (WorldEvents.Count == 0)
            {
                SystemLogger.LogError("Accessor for CurrentWorldEventId failed. GameMetadata.WorldEvents is empty.", "ACCOUNT");
                return 0;
            }
            // Example with 3 events and a one-hour duration: at 4.5 h of ticks, 4.5 h mod 3 h =
            // 1.5 h, and dividing by 1 h gives position 1. The multiplication is done in long.
            int eventPosition = Convert.ToInt32(((ServerTime.Now.Ticks % (WorldEvents.Count * WorldEvent.WorldEventDowntimeDuration.Ticks)) / WorldEvent.WorldEventDowntimeDuration.Ticks));
            if (eventPosition >= WorldEvents.Count || eventPosition < 0)
            {
                SystemLogger.LogError(String.Format("Invalid eventPosition [{0}] in accessor for CurrentWorldEventId", eventPosition), "ACCOUNT");
                return 0;
            }
            // The position indexes the dictionary's key enumeration order, so which id owns each
            // slot depends on that order.
            return WorldEvents.Keys.ToList()[eventPosition];
        }
    }
    #endregion
    /// <summary>
    /// Reading Version dereferences gameStruct, so call this only after a struct has been loaded.
    /// </summary>
    public static void Init()
    {
        DisplayUtils.Log("Game Metadata handler startup with version " + Version.ToString());
    }

    private static byte[] DecompressMetadata(byte[] compOpData)
    {
        using (MemoryStream compressed = new MemoryStream(compOpData))
        using (MemoryStream decompressed = new MemoryStream())
        {
            // Passing false as isStreamOwner leaves the streams open, so the using blocks are what
            // dispose them.
            BZip2.Decompress(compressed, decompressed, false);
            return decompressed.ToArray();
        }
    }

    /// <summary>
    /// Any exception from decompression or deserialization reaches the caller. LoadGameData catches
    /// it and returns false.
    /// </summary>
    public static void LoadGameStruct(byte[] compGameStruct)
    {
        byte[] decompGameStruct = DecompressMetadata(compGameStruct);
        GameStruct loadedGameStruct = OpSerializer<GameStruct>.Deserialize(decompGameStruct);
        LoadGameStruct(loadedGameStruct);
    }

    public static void LoadGameStruct(GameStruct newGameStruct)
    {
        // The struct is assigned before binding starts. If a bind call throws, the new struct
        // stays in place, but GameMetadataLoaded is not set and OnGameDataLoaded is not raised.
        gameStruct = newGameStruct;
        foreach (Character character in Characters.Values)
        {
            character.BindEvolutionAbilities();
        }

        foreach (Ability ability in Abilities.Values)
        {
            ability.BindEffects();
        }
        GameMetadataLoaded = true;
        if (OnGameDataLoaded != null)
            OnGameDataLoaded();
    }

    /// <summary>
    /// Stores the compressed bytes exactly as received, so LoadGameData hashes the same form. Write
    /// failures are logged and not rethrown.
    /// </summary>
    public static void Save(byte[] compStruct)
    {
        DisplayUtils.Log("Saving game metadata structures to: " + filePath);
        try
        {
            File.WriteAllBytes(filePath, compStruct);
        }
        catch (Exception ex)
        {
            DisplayUtils.LogError("Failed to write game metadata structure file");
            DisplayUtils.LogException(ex);
        }
    }

    public static bool LoadGameData()
    {
        try
        {
            // Returns false when the file is missing, when ExpectedMetadataHash is null, when the
            // hashes differ, or when anything throws.
            if (File.Exists(filePath))
            {
                byte[] compStruct = File.ReadAllBytes(filePath);

                if (GameOperations.ExpectedMetadataHash != null)
                {
                    // The SHA-1 is computed over the compressed file bytes, and SequenceEqual
                    // compares byte by byte. ExpectedMetadataHash therefore has to be the 20-byte
                    // digest of that same compressed form.
                    SHA1 sha1 = SHA1.Create();
                    byte[] shaResult = sha1.ComputeHash(compStruct);
                    DisplayUtils.Log(String.Format("Cache metadata signature {0}", BitConverter.ToString(shaResult)));

                    // The startup progress target is set before the comparison, so it moves to 0.9
                    // even when the hashes do not match.
                    StartupScreen.targetValue = 0.9f;
                    if (shaResult.SequenceEqual(GameOperations.ExpectedMetadataHash))
                    {
                        DisplayUtils.Log("Loaded game metadata from cache");
                        LoadGameStruct(compStruct);
                        return true;
                    }
                    else
                    {
                        DisplayUtils.LogWarning("Computed metadata hash does not match hash of cached data");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DisplayUtils.LogException(ex);
        }
        return false;
    }

    /// <summary>
    /// gameStruct is left as it is, so the table properties keep returning the previously loaded
    /// data even though GameMetadataLoaded is now false.
    /// </summary>
    public static void ForceReset()
    {
        GameMetadataLoaded = false;
        _gameDataDirty = false;
        GameData = null;
        GameDataPatch = null;
    }
}
