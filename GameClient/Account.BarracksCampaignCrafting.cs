/// <summary>
/// Account.cs
/// Summary: Class to store player account and character data.
/// </summary>

using TorlaNex.MightAndMayhem.Client.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Account
{
    // Character skins
	public static bool PurchaseSkinPackage (int packageId, int characterId)
	{
        // Verify character is in the list of available heroes
		if (!Account.HasCharacter(characterId))
		{
			// Rejects a character id the account does not own before anything else runs, so
			// nothing is spent and no event or server request follows.
			UnityEngine.Debug.LogError("Unable to activate skin for unowned character [" + characterId + "]");
			return false;
		}

        // Verify character does not already own the skin
		var hero = GetCharacterInBarracks(characterId);
		// A package the hero already holds stops the purchase here, before the gem balance is
		// checked or touched.
		if (hero.OwnedSkinPackages.Contains(packageId))
		{
			UnityEngine.Debug.LogError("Character [" + hero.GetName() + "] already owns the skin package with Id [" + packageId + "]");
			return false;
		}

        // Verify skin exists in metadata
		if (!GameMetadata.SkinPackages.ContainsKey(packageId))
		{
			// The package must exist in metadata, because its PurchaseCost is needed for both the
			// affordability check and the deduction below.
			UnityEngine.Debug.LogError("No skin package exist in GameMetadata with Id [" + packageId + "]");
			return false;
		}
		// Only reached once ContainsKey has confirmed the id, so the indexer cannot throw here.
		var package = GameMetadata.SkinPackages[packageId];

        // Verify character can afford skin
		if (!Account.ins.CanPurchase(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems, package.PurchaseCost))
		{
			// When gems fall short, the gem-purchase modal opens for the full package cost with no
			// callback, so this call returns false and the skin is not bought afterwards by this
			// method.
			DisplayUtils.LogWarning("Account.PurchaseSkinPackage : Not enough Currency.");
            PurchaseGemsModal.Show(package.PurchaseCost);
			return false;
		}

        // Purchase skin
        Account.ins.Purchase(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems, package.PurchaseCost);

        // Add skin to character
		hero.OwnedSkinPackages.Add(packageId);
		// The new package becomes active at once. Gems, the owned list and the active skin all
		// change locally before the server request is sent, so the client shows the result without
		// waiting for a reply.
		hero.ActiveSkinPackage = packageId;
		if (CharacterSkinModified != null)
		{
			CharacterSkinModified(hero.CharacterID);
		}

        // Notify server of sakin purchase
        GameOperations.RequestPurchaseSkinPackage(characterId, packageId);
        // By this point ActiveSkinPackage equals packageId, so the analytics event records the
        // package just bought together with the hero's name.
        ApmetrixCustom.logEvent(
                2,
                new string[] {
                "Purchased_Skin",
                hero.ActiveSkinPackage.ToString(),
                hero.GetName() });

        return true;
	}

    /// <summary>
    /// Returns false in two cases: the character is not owned (which is also logged) or the
    /// character does not hold the package.
    /// </summary>
    public static bool HasSkinPackage(int packageId, int characterId)
    {
        bool retVal = false;

        // Verify character is in the list of available heroes
        if (!Account.HasCharacter(characterId))
        {
            UnityEngine.Debug.LogError("Unable to activate skin for unowned character [" + characterId + "]");
        }
        else
        {
            CharacterData character = Account.GetCharacterInBarracks(characterId);

            retVal = character.OwnedSkinPackages.Contains(packageId);
        }

        return retVal;
    }

    public static SkinPackage GetSkinPackage(int id)
    {
        // An unknown id is logged and gives null, so callers must check the result before using
        // it.
        if (!GameMetadata.SkinPackages.ContainsKey(id))
        {
            DisplayUtils.LogError ("Account.GetSkinPackage : Invalid Skin ID [" + id + "] - Account contains no Skin with this ID.");
            return null;
        }
        // Casts the metadata entry to SkinPackage; the lookup above guarantees the key exists.
        return (SkinPackage)GameMetadata.SkinPackages[id];
    }

    /// <summary>
    /// Builds a new list with deployable characters first and undeployable characters after, each
    /// group ordered from highest to lowest level. For example, deployable levels 3 and 7 plus an
    /// undeployable level 9 give the order 7, 3, 9.
    /// </summary>
    public static List<CharacterData> GetSortedCharacters()
    {
        // Create new list of characters
        List<CharacterData> newSortedCharList = new List<CharacterData>();

        List<CharacterData> deployedList   = new List<CharacterData>();
        List<CharacterData> undeployedList = new List<CharacterData>();

        // Every character in our account gets placed into two different lists
        foreach (var character in Account.Characters.Values)
        {
            // IsDeployable alone decides the group, whatever the level, so a high-level
            // undeployable character still sorts after every deployable one.
            if (character.IsDeployable)
            {
                deployedList.Add(character);
            } else
            {
                undeployedList.Add(character);
            }
        }

        // Each list is sorted by their levels
        deployedList   = deployedList.OrderBy(o => o.Level).ToList();
        // OrderBy is a stable ascending sort. After the Reverse below, characters of equal level
        // come out in the reverse of the dictionary's enumeration order.
        undeployedList = undeployedList.OrderBy(o => o.Level).ToList();

        // Each list is then reversed
        deployedList.Reverse();
        // Reverse works in place on each list, turning the ascending order into descending.
        undeployedList.Reverse();

        // Add deployed characters to our new list
        foreach (var character in deployedList)
        {
            newSortedCharList.Add(character);
        }

        // Then add undeployed characters to our new list
        foreach (var character in undeployedList)
        {
            newSortedCharList.Add(character);
        }

        return newSortedCharList;
    }

    /// <summary>
    /// Raised with the character's guid once DestroyCharacter has removed it.
    /// </summary>
    public static event Action<Guid> CharacterDestroyed;

    /// <summary>
    /// The owned character with this guid, or null.
    /// </summary>
    public static CharacterData GetCharacterByGuid(Guid characterGuid)
    {
        // Linear scan over all owned characters; gives null when no guid matches and the first
        // match if several do.
        return Characters.Values.FirstOrDefault(c => c.CharacterGuid == characterGuid);
    }

    public static bool HasCharacter(Guid characterGuid)
    {
        // True exactly when the guid lookup finds an owned character.
        return GetCharacterByGuid(characterGuid) != null;
    }

    /// <summary>
    /// TrainFighter for the owned character with this guid; false when there is none.
    /// </summary>
    public static bool TrainFighter(Guid characterGuid)
    {
        CharacterData cData = GetCharacterByGuid(characterGuid);
        // The && short-circuits, so the id overload is only called once the guid has resolved to
        // an owned character.
        return cData != null && TrainFighter(cData.CharacterID);
    }

    /// <summary>
    /// ReviveCharacter for the owned character with this guid; false when there is none.
    /// </summary>
    public static bool ReviveCharacter(Guid characterGuid)
    {
        CharacterData cData = GetCharacterByGuid(characterGuid);
        // Same guid-to-id forwarding as TrainFighter: an unknown guid gives false without calling
        // the id overload.
        return cData != null && ReviveCharacter(cData.CharacterID);
    }

    /// <summary>
    /// FinishTraining for the owned character with this guid; source names the screen asking.
    /// </summary>
    public static bool FinishTraining(Guid characterGuid, string source)
    {
        CharacterData cData = GetCharacterByGuid(characterGuid);
        // Forwards to the id overload once the guid resolves to an owned character.
        return cData != null && FinishTraining(cData.CharacterID);
    }

    /// <summary>
    /// The owned characters of one character id (at most one: characters are kept by id).
    /// </summary>
    public static List<CharacterData> GetCharactersById(int characterId)
    {
        // Filters every owned character by id and always returns a new list, which is empty when
        // nothing matches.
        return Characters.Values.Where(c => c.CharacterID == characterId).ToList();
    }

    /// <summary>
    /// The highest level among the owned characters (0 with none).
    /// </summary>
    public static int MaxLevel()
    {
        // Enumerable.Max throws on an empty sequence, so the Count check is what makes the
        // no-character case return 0.
        return Characters.Count == 0 ? 0 : Characters.Values.Max(c => c.Level);
    }

    /// <summary>
    /// Ids of the characters a crate can give at this castle level (poolId) and rarity.
    /// </summary>
    public static List<int> GetCharacterPool(int rarity, int poolId)
    {
        // Reads the metadata catalogue, not the account's owned characters. Only crate-available
        // entries whose Rarity and StartingLevel both match are kept, and the result is empty when
        // none do.
        return GameMetadata.Characters.Values
            .Where(c => c.IsAvailableInCrates && c.Rarity == rarity && c.StartingLevel == poolId)
            .Select(c => c.CharacterID).ToList();
    }

    public static bool DestroyCharacter(Guid characterGuid)
    {
        // An unknown guid is logged and returns false before anything is removed or sent.
        CharacterData cData = GetCharacterByGuid(characterGuid);
        if (cData == null)
        {
            DisplayUtils.LogError("Account.DestroyCharacter : Invalid Character Guid [" + characterGuid + "] - Barracks contains no character with this guid.");
            return false;
        }

        // Removes the character locally by its id before the server request, so listeners of the
        // two events below already see the barracks without it.
        Characters.Remove(cData.CharacterID);
        GameOperations.RequestDestroyCharacter(cData.CharacterID);

        // BarracksModified fires before CharacterDestroyed, so barracks-wide views refresh before
        // per-character listeners get the guid.
        if (BarracksModified != null)
            BarracksModified();
        if (CharacterDestroyed != null)
            CharacterDestroyed(characterGuid);
        return true;
    }

    /// <summary>
    /// Applies boost the server has already granted (battle experience): no orbs are spent and
    /// no request is sent. Each full level requirement raises the level by one, up to the cap.
    /// </summary>
    public static void BoostCharacter_Local(Guid characterGuid, int amount)
    {
        CharacterData cData = GetCharacterByGuid(characterGuid);
        // An unknown guid or a zero or negative amount leaves the character untouched and raises
        // no events.
        if (cData == null || amount <= 0)
            return;

        cData.Boost += amount;
        // Each pass spends the requirement for the current level and gains one level. With assumed
        // requirements of 100 at level 1 and 150 at level 2, level 1 with 0 boost and amount 300
        // goes to level 2 with 200, then to level 3 with 50. At CharacterLevelCap the loop stops
        // and the leftover boost stays stored.
        while (cData.Level < CharacterLevelCap && cData.Boost >= CharacterData.GetBoostRequirementForLevel(cData.Level))
        {
            // The requirement is read for the level before the increment below, so each level
            // costs its own requirement.
            cData.Boost -= CharacterData.GetBoostRequirementForLevel(cData.Level);
            cData.Level++;
            // CharacterLevelModified fires once for every level gained, so a large boost can raise
            // it several times in a single call.
            if (CharacterLevelModified != null)
                CharacterLevelModified(cData.CharacterID);
        }

        // CharacterModified fires once at the end, even when no level was gained.
        if (CharacterModified != null)
            CharacterModified(cData.CharacterID);
    }

    /// <summary>
    /// Relays the server-side barracks change to BarracksModified listeners; the character id
    /// itself is not passed on.
    /// </summary>
    private void OnCharacterAddedToBarracks(int characterId)
    {
        if (BarracksModified != null)
            BarracksModified();
    }
    /// <summary>
    /// Same relay as the add handler: listeners only learn that the barracks changed, not which
    /// character left.
    /// </summary>
    private void OnCharacterRemovedFromBarracks(int characterId)
    {
        if (BarracksModified != null)
            BarracksModified();
    }
    /// <summary>
    /// Forwards the server's character id unchanged to the static CharacterModified event.
    /// </summary>
    private void OnCharacterModified(int characterId)
    {
        if (CharacterModified != null)
        {
           CharacterModified (characterId);
        }
    }
    private void OnUpgradeBarracksSuccess(int newLevel)
    {
        // Stores the server-reported level directly in the account data before notifying
        // listeners.
        Account.account.BarracksLevel = newLevel;
        if (BarracksModified != null)
            BarracksModified();
    }

    /// <summary>
    /// Expects args[0] to hold a boxed int character id. A null or empty args returns silently, and
    /// a non-int first element makes the cast throw.
    /// </summary>
    private void TrainingCompleted(object[] args = null)
    {
        if (args == null)
            return;
        if (args.Length == 0)
            return;

        int characterId = (int)args[0];
        // Ids missing from metadata are ignored, so neither CharacterModified fires nor
        // TrainingLog changes.
        if (!GameMetadata.Characters.ContainsKey(characterId))
            return;

        if (CharacterModified != null)
            CharacterModified((int)args[0]);

        // Clears the finished character's entry from TrainingLog after listeners have been
        // notified.
        if (Account.ins.TrainingLog.ContainsKey(characterId))
            Account.ins.TrainingLog.Remove(characterId);
    }

    private void Init_Barracks()
    {
        // Every handler added here is removed in Reset_Barracks. Calling Init twice without a
        // Reset in between would subscribe twice and raise each event twice.
        GameOperations.OnCharacterAddedToBarracks += OnCharacterAddedToBarracks;
        GameOperations.OnCharacterRemovedFromBarracks += OnCharacterRemovedFromBarracks;
        GameOperations.OnUpgradeBarracksSuccess += OnUpgradeBarracksSuccess;
        GameOperations.OnCharacterModified += OnCharacterModified;
    }
    private void Reset_Barracks()
    {
        GameOperations.OnCharacterAddedToBarracks -= OnCharacterAddedToBarracks;
        GameOperations.OnCharacterRemovedFromBarracks -= OnCharacterRemovedFromBarracks;
        GameOperations.OnUpgradeBarracksSuccess -= OnUpgradeBarracksSuccess;
        GameOperations.OnCharacterModified -= OnCharacterModified;
    }

    public enum MapModes
    {
        WORLD,
        ZONE        
    }

    // Map Modes
    public static MapModes CurrentMapMode
    {
        get 
        {
            // Only a stored "w" gives WORLD; any other stored value, or none, gives ZONE.
            switch(PlayerPrefs.GetString("map_t"))
            {
                case ("w"):
                    return MapModes.WORLD;
                default:
                    return MapModes.ZONE;
            }
        }
        set
        {
            // Every non-WORLD value is stored as "z", which the getter reads back as ZONE.
            if (value == MapModes.WORLD)
            {
                PlayerPrefs.SetString("map_t","w");    
            } else
            {
                PlayerPrefs.SetString("map_t","z");
            }
        }
    }

    // Last Selected Zone
    public static int CurrentZone
    {
        get 
        {
            int retVal = 1;
            // TryParse writes 0 into retVal when it fails, so the explicit return of 1 below is
            // what makes a missing or unparsable value mean zone 1.
            if (Int32.TryParse(PlayerPrefs.GetString("map_cz"), out retVal))
                return retVal;
            return 1;
        }
        set 
        {
            // Stores any int without checking it against the zones, unlike the CurrentMission
            // setter.
            PlayerPrefs.SetString("map_cz",value.ToString());
        }
    }

    // Locales
    public static Zone GetZone(int id)
    {
        // An unknown zone id is logged and gives null.
        if (!GameMetadata.Zones.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.GetZone : Invalid Zone ID[" + id + "] - No Zone exists with this ID in GameMetadata.");
            return null;
        }
        return GameMetadata.Zones[id];
    }

    // Locales
    public static List<Zone> GetAllZones()
    {
        // Returns a new list each call, so changing it does not change the metadata dictionary.
        return GameMetadata.Zones.Values.ToList();
    }

    // Missions
    public static Dictionary<int, Mission> Missions {
        // Exposes the metadata dictionary itself, not a copy, so changes made through it change
        // GameMetadata.Missions.
        get { return GameMetadata.Missions; }
    }

    // Last Selected Mission
    public static int CurrentMission
    {
        get 
        {
            int retVal = 1;
            // Same parse-with-fallback rule as CurrentZone: a missing or unparsable value gives
            // mission 1.
            if (Int32.TryParse(PlayerPrefs.GetString("map_cm"), out retVal))
                return retVal;
            return 1;
        }
        set 
        {
            // Ids that are not in Missions are logged and the previously stored value is kept.
            if (!Missions.ContainsKey(value))
            {
                DisplayUtils.LogError("Account.CurrentMission : No Mission exists in GameMetaData with ID [" + value + "]");
                return;
            }
            PlayerPrefs.SetString("map_cm",value.ToString());
        }
    }

    // Mission Data
    public static Mission GetMission(int id)
    {
        if (!Missions.ContainsKey(id))
        {
            DisplayUtils.LogError ("Account.GetMission : Invalid Mission ID[" + id + "] - No Mission exists with this ID in GameMetadata.");
            return null;
        }
        return Missions[id];
    }

    public static List<Mission> GetAllMissionsForZone(int id)
    {
        // An unknown zone gives null instead of an empty list, so callers must tell the two apart.
        Zone data = GetZone(id);
        if (data == null)
            return null;
        List<Mission> missions = new List<Mission>();

        foreach(int missionId in data.MissionIDs)
        {
            // Zone mission ids with no metadata entry are skipped; each is logged by GetMission,
            // and the rest are still returned in zone order.
            Mission mission = GetMission(missionId);
            if (mission == null)
                continue;

            missions.Add(mission);
        }
        return missions;
    }

    public static void OpenMapChest(bool isLocked)
    {
        // While the cooldown is running (NextMapChest later than server time) the call returns
        // silently.
        if (account.NextMapChest > ServerTime.Now)
            return;

        // A locked chest only opens the confirmation dialog; the cooldown is not started until
        // ConfirmOpeningLockedChest runs.
        if (isLocked)
        {
            OpenLockedChestConfirmation.Show();
            return;
        }
        // Starts a four-hour cooldown locally before asking the server, so a second call in that
        // window stops at the check above.
        account.NextMapChest = ServerTime.Now.AddHours(4);
        GameOperations.RequestOpenMapChest(false);
    }

    public static void ConfirmOpeningLockedChest()
    {
        // Opening a locked chest costs 100 gems.
        int cost = 100;

        if (!Account.ins.CanPurchase(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems, cost))
        {
            // Each of the three modal outcomes reopens the locked-chest confirmation, which
            // returns the player to this choice after buying, failing or cancelling.
            PurchaseGemsModal.Show(cost, ReConfirmOpeningLockedChest_PurchaseSuccess, ReConfirmOpeningLockedChest_PurchaseFailed, ReConfirmOpeningLockedChest_PurchaseCanceled);
            return;
        }

        // Assume gem cost
        Account.ins.Purchase(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems, cost);

        // Gems are deducted and the four-hour cooldown set before the server request.
        account.NextMapChest = ServerTime.Now.AddHours(4);
        GameOperations.RequestOpenMapChest(true);
    }

    /// <summary>
    /// Success, failure and cancel all reopen the confirmation; the order status and the failure
    /// value are not read.
    /// </summary>
    public static void ReConfirmOpeningLockedChest_PurchaseSuccess(OrderStatus order)
    {
        OpenLockedChestConfirmation.Show();
    }
    public static void ReConfirmOpeningLockedChest_PurchaseFailed(int val)
    {
        OpenLockedChestConfirmation.Show();
    }
    public static void ReConfirmOpeningLockedChest_PurchaseCanceled()
    {
        OpenLockedChestConfirmation.Show();
    }

    public static bool StartMission(int missionId, int difficulty, int boostId, List<CharacterData> team)
    {
        // An unknown mission id gives null through the ternary instead of throwing, and is
        // rejected below.
        Mission data = GameMetadata.Missions.ContainsKey(missionId) ? GameMetadata.Missions[missionId] : null;
        if (data == null)
        {
            DisplayUtils.LogError("Account.StartMission : Invalid Mission ID [" + missionId + "] - No Mission exists with this ID.");
            return false;
        }
        // The whole team is checked before any id is collected, so one null or undeployable member
        // rejects the mission and no request is sent. An empty team passes these checks.
        foreach (var character in team)
        {
            if (character == null)
            {
                DisplayUtils.LogError("Account.StartMission : Invalid Character - Character is null.");
                return false;
            }
            if (!character.IsDeployable)
            {
                DisplayUtils.LogError("Account.StartMission : Invalid Character [" + character.GetName() + "] - Character is not deployable.");
                return false;
            }
        }

        // Only character ids are sent; the client changes no local state when starting a mission.
        List<int> teamIds = new List<int>();
        foreach (CharacterData character in team)
            teamIds.Add(character.CharacterID);

        // Team ids are sent in the same order as the team list.
        GameOperations.RequestStartMission(missionId, difficulty, boostId, teamIds);

        return true;
    }

    private void Init_Campaign()
    {
        // Rebuilds both state maps from metadata: a mission is true when its ID appears in
        // CompletedMissions, and a zone takes the result of IsUnlocked at the moment Init runs.
        MissionStates = new Dictionary<int, bool>();
        ZoneStates = new Dictionary<int, bool>();

        foreach( Mission mission in GameMetadata.Missions.Values)
        {
            // Dictionary.Add throws if two missions share an ID.
            MissionStates.Add(mission.ID, Account.account.CompletedMissions.ContainsKey(mission.ID));
        }

        foreach(Zone zone in GameMetadata.Zones.Values)
        {
            ZoneStates.Add(zone.ID, zone.IsUnlocked());
        }
    }
    private void Reset_Campaign()
    {
        // Needs Init_Campaign to have run first, since the dictionaries are only created there.
        MissionStates.Clear();
        ZoneStates.Clear();
    }

    // Items
    public static Dictionary<int, ItemData> Items {
        // Returns the account's own dictionary, so additions and removals through Items change the
        // account data directly.
        get { return Account.account.Items; }
    }

    // Adds item to account
    public static bool AddItem(int itemId)
    {
        // The item id must exist in metadata before anything in the inventory changes.
        if (!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("Account.UpdateItem : Invalid Item ID [" + itemId + "] - No Item exists with this ID.");
            return false;
        }
        if (!Items.ContainsKey(itemId))
        {
            // A first copy is created with the current server time as its completion time. A
            // further copy only increments Quantity and leaves the existing completion time as it
            // is.
            Items.Add(itemId,new ItemData(itemId,ServerTime.Now));
        } else {
            Items[itemId].Quantity ++;
        }
        if (ItemAdded != null)
            ItemAdded(itemId);

        return true;
    }

    // Adds item to account
    public static bool AddItem(int itemId, DateTime completionTime)
    {
        if (!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("Account.UpdateItem : Invalid Item ID [" + itemId + "] - No Item exists with this ID.");
            return false;
        }
        if (!Items.ContainsKey(itemId))
        {
            // For an existing entry this overload overwrites CompletionTime for the whole entry
            // and adds one to Quantity. UpgradeItem relies on this to store a crafting item whose
            // time lies in the future.
            Items.Add(itemId,new ItemData(itemId,completionTime));
        } else {
            Items[itemId].CompletionTime = completionTime;
            Items[itemId].Quantity ++;
        }
        if (ItemAdded != null)
            ItemAdded(itemId);

        return true;
    }

    // Removes the specified item
    public static bool RemoveItem(int itemId)
    {
        if (!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("Account.UpdateItem : Invalid Item ID [" + itemId + "] - No Item exists with this ID.");
            return false;
        }
        if (!Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError(string.Format("Account does not own the specified Item Id[{0}]", itemId));
            return false;
        }
        ItemData item = Items [itemId];

        // An entry whose NumberOwned is zero is refused, so a copy that is still crafting cannot
        // be removed this way.
        if (item.NumberOwned == 0)
        {
            DisplayUtils.LogError(string.Format("The specified Item Id[{0}] has not yet completed crafting.", itemId));
            return false;
        }

        // Remove item
        if (item.Quantity == 1)
        {
            Items.Remove(itemId);
        } else {
            item.Quantity --;
        }        
        if (ItemRemoved != null)
            ItemRemoved(itemId);

        return true;
    }

    public static bool RemoveItemAll(int itemId)
    {
        if (!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("Account.UpdateItem : Invalid Item ID [" + itemId + "] - No Item exists with this ID.");
            return false;
        }
        if (!Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError(string.Format("Account does not own the specified Item Id[{0}]", itemId));
            return false;
        }
        ItemData item = Items [itemId];

        if (item.NumberOwned == 0)
        {
            DisplayUtils.LogError(string.Format("The specified Item Id[{0}] has not yet completed crafting.", itemId));
            return false;
        }

        // Remove item
        if(item.Quantity == 1)
        {
            Items.Remove(itemId);
        } else {
            // Decrements Quantity one step at a time until NumberOwned reports zero; the entry
            // itself is kept.
            while (item.NumberOwned > 0)
            {
                item.Quantity--;
            }
        }
        if (ItemRemoved != null)
            ItemRemoved(itemId);

        return true;
    }

    // Checks if the account owns the specified item
    public static bool OwnsItem(int itemId)
    {
        if (!Items.ContainsKey(itemId))
            return false;
        
        // A missing entry and an entry with no owned copies both count as not owned.
        if (Items[itemId].NumberOwned > 0)
            return true;
        return false;
    }

    // Checks if we're crafting the currently crafting the specified item
    public static bool IsCraftingItem(int itemId)
    {
        if (!Items.ContainsKey(itemId))
            return false;
        
        // True only when an entry exists and reports at least one copy being crafted.
        if (Items[itemId].NumberCrafting > 0)
            return true;
        return false;
    }

    // Gets the item's data
    public static bool HasItem(int itemId)
    {
        return OwnsItem(itemId);
    }

    public static bool HasItem(Guid itemGuid)
    {
        ItemData item = GetItem(itemGuid);
        // Resolves the guid to its item id, then applies the owned-copy check for that id.
        return item != null && OwnsItem(item.ItemId);
    }

    /// <summary>
    /// The owned item with this guid, or null.
    /// </summary>
    public static ItemData GetItem(Guid itemGuid)
    {
        // Linear scan over the inventory; gives null when no guid matches.
        return Items.Values.FirstOrDefault(i => i.ItemGuid == itemGuid);
    }

    /// <summary>
    /// Sells each item named by guid (through SellItem, by its item id). True when all sold.
    /// </summary>
    public static bool MassSellItem(List<Guid> itemGuids)
    {
        // Keeps going after a failure, so the items that can be sold are still sold. An empty list
        // returns true, and a guid listed twice sells a copy of that item twice.
        bool allSold = true;
        foreach (Guid guid in itemGuids)
        {
            ItemData item = GetItem(guid);
            if (item == null || !SellItem(item.ItemId))
                allSold = false;
        }
        return allSold;
    }

    public static ItemData GetItemData(int itemId)
    {
        // Gives null instead of throwing when the account has no entry for the id.
        if (Items.ContainsKey(itemId))
            return Items[itemId];
        return null;
    }

    // Upgrades the specified item for this account.
    public static bool UpgradeItem(int itemId)
    {
        if (!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("Account.CraftMaterial : Invalid Item ID [" + itemId + "] - No Item exists with this ID.");
            return false;
        }

        // Only an owned, finished copy can be upgraded.
        if (!OwnsItem(itemId))
        {
            DisplayUtils.LogError("Account.CraftMaterial : Account does not own Item [" + itemId + "].");
            return false;
        }

        Item targetItem = GameMetadata.Items[itemId];

        // Make sure the item has an upgrade path
        if (!GameMetadata.Items.ContainsKey(targetItem.UpgradeItem))
        {
            DisplayUtils.LogError("Account.CraftMaterial : The specified item cannot be upgraded [" + itemId + "].");
            return false;
        };
        Item upgradeItem = GameMetadata.Items[targetItem.UpgradeItem];

        // Prevent overcrafting
        if (Items.ContainsKey(targetItem.UpgradeItem))
        {
            if (Items[targetItem.UpgradeItem].NumberCrafting > 0)
            {
                iAlert.ShowAlert("Hold up!", "You are already crafting a " + upgradeItem.Name + "! You can only craft one of each item at a time.", "Okay");
                DisplayUtils.LogError("Account.CraftMaterial : Cannot craft more than one of the same Item simultaneously.");
                return false;
            }
        }
        // Verify the player can afford the upgrade
        if (Account.Dust < upgradeItem.UpgradeCost)
        {
            iPushAlert.ShowAlert("Not enough "+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.CraftingDust)+".");
            return false;
        }

        // Pay for the upgrade
        Account.Dust -= upgradeItem.UpgradeCost;
        // Remove the item being upgraded
        RemoveItem(itemId);
        // Store the item as a material for now, it gets moved to the correct location once it finishes crafting
        Account.AddItem(upgradeItem.ID, ServerTime.Now.AddSeconds(upgradeItem.CraftingTimeCost));
        // Initiate crafting event
        ins.CraftingEvents.Add(upgradeItem.ID, AlertManager.RegisterEvent(upgradeItem.CraftingTimeCost, upgradeItem.Name + " has completed crafting!", ins.ItemCrafted, upgradeItem.ID));
        // At this point dust has been paid, one source copy removed, and the result stored with
        // completion time now plus CraftingTimeCost seconds (for example 3600 gives one hour). An
        // alert event keyed by the result id will call ItemCrafted, and Dictionary.Add there
        // throws if that key is already present.
        if (OnItemUpgraded != null)
            OnItemUpgraded(upgradeItem.ID);

        // Notify the server of our purchase
        GameOperations.RequestUpgradeItem(itemId);
        ApmetrixCustom.virtualItem(
                                  "Item_Upgraded",
                                  1,
                                  targetItem.Name,
                                  "Workshop",
                                  upgradeItem.UpgradeCost,
                                  0,
                                  0);

        return true;
    }

    // Finishes crafting a specified item (by spending resources)
    public static bool FinishCraftingItem(int id)
    {
        if (!GameMetadata.Items.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.CraftMaterial : Invalid Item ID [" + id + "] - No Item exists with this ID.");
            return false;
        }

        // Only an entry with at least one copy crafting can be finished early.
        if (!IsCraftingItem(id))
        {
            DisplayUtils.LogError("Account.CraftMaterial : No item with given Id is currently being crafted.");
            return false;
        }
        ItemData item = Items[id];

        // The gem price is read from the item's own FinishCraftingCost.
        int cost = item.FinishCraftingCost;

        // Short of gems, the purchase modal opens for the full cost and nothing changes.
        if (Account.Gems < cost)
        {
            PurchaseGemsModal.Show(cost);
            return false;
        }


        // Notify the server of our purchase
        Account.Gems -= cost;

        // Moves completion to the present, then fires the registered alert event at once, which
        // runs ItemCrafted for this id.
        item.CompletionTime = ServerTime.Now;
        if (ins.CraftingEvents.ContainsKey(id))
            AlertManager.TriggerEvent(ins.CraftingEvents[id]);



        GameOperations.RequestFinishCraftingItem(id);
        ApmetrixCustom.virtualItem(
                                  "Finished_Crafting",
                                  1,
                                  GameMetadata.Items[id].Name, 
                                  "Workshop",
                                  cost,
                                  0,
                                  0);
        return true;
    }

    // Sells the specified item
    public static bool SellItem(int id)
    {
        // The item must exist in metadata before ownership is checked.
        if (!GameMetadata.Items.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.SellItem : Invalid Item ID [" + id + "] - No Item exists with this ID.");
            return false;
        }
        Item item = GameMetadata.Items[id];

        // OwnsItem guarantees an entry with at least one owned copy, so the RemoveItem call below
        // passes its own checks.
        if (!OwnsItem(id))
        {
            DisplayUtils.LogError("Account.SellItem : Account does not own Item["+item.Name+"].");
            return false;
        }

        // Adds one copy's DustValue before the copy is removed from the inventory.
        Account.Dust += item.DustValue;
        RemoveItem(id);
        GameOperations.RequestSellItem(id);
        return true;
    }

    // Sells all owned copies of the specified item
    public static bool SellItemAll(int id)
    {
        if (!GameMetadata.Items.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.SellItemAll : Invalid Item ID [" + id + "] - No Item exists with this ID.");
            return false;
        }
        Item item = GameMetadata.Items[id];

        if (!OwnsItem(id))
        {
            DisplayUtils.LogError("Account.SellItemAll : Account does not own Item["+item.Name+"].");
            return false;
        }

        // Check if this item exists in our list of items in inventory
        if (!Account.Items.ContainsKey(id))
        {
            DisplayUtils.LogError("ModalUpgradeItem.Init: Account does not contain Item");
        }
        // Get the current item data
        ItemData newItem = Account.Items[id];

        // Credits DustValue times the owned count, read before the copies are removed; for example
        // a DustValue of 5 with 3 owned gives 15 dust.
        Account.Dust += (item.DustValue*newItem.NumberOwned);
        // Removes every owned copy through RemoveItemAll before the server is told.
        RemoveItemAll(id);
        GameOperations.RequestSellItemAll(id);
        return true;
    }

    // Equips an item onto a character
    public static void EquipItem(int itemId, int characterId, int itemSlot)
    {
        if (!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("Account.EquipItem : Invalid Item ID [" + itemId + "] - No Item exists with this ID.");
            return;
        }
        Item item = GameMetadata.Items[itemId];

        // Only an owned, finished copy can be equipped.
        if (!OwnsItem(itemId))
        {
            DisplayUtils.LogError("Account.EquipItem : Account does not own Item["+item.Name+"].");
            return;
        }

        if (!HasCharacter(characterId))
        {
            DisplayUtils.LogError("Account.EquipItem : Invalid Character ID [" + characterId + "] - Account does not own a Character with this ID.");
            return;
        }
        // HasCharacter has confirmed the id, so the Characters indexer finds the entry.
        CharacterData character = Characters[characterId];

        if (character.EquippedItems == null)
        {
            // Equipment is padded to three entries, with -1 marking an empty slot, so the slot
            // index below can be read safely.
            character.EquippedItems = new List<int>();
        }
        while (character.EquippedItems.Count < 3)
        {
            character.EquippedItems.Add(-1);
        }

        // Slots above 2, or beyond the character's ItemSlots count, are rejected.
        if (itemSlot > 2 || itemSlot >= character.ItemSlots())
        {
            DisplayUtils.LogError("Account.EquipItem : Invalid Item Slot [" + itemSlot + "].");
            return;
        }

        // Do not allow equipping two of the same item on one character
        if(character.EquippedItems.Contains(itemId))
        {
            iAlert.ShowAlert("Unable to Equip.","You may not equip more than one item with the same name on a character.","Okay");
            return;
        }

        // Save the equip info for confirmation
        confirmEquip_CharacterId = characterId;
        confirmEquip_ItemId = itemId;
        confirmEquip_ItemSlot = itemSlot;

        // Confirm all equip actions
        if (GameMetadata.Items.ContainsKey(character.EquippedItems[itemSlot]))
        {
            Item otherItem = GameMetadata.Items[character.EquippedItems[itemSlot]];
            Dictionary<string,Action> choices = new Dictionary<string, Action>();
            choices.Add("Equip It!",ConfirmEquipItem);
            // Cancel maps to a null action, so nothing changes and the pending fields simply stay
            // set.
            choices.Add("Cancel",null);
            iAlert.ShowAlert("Equip New Item?","This slot is currently bound to "+otherItem.Name+".\n\nEquipping "+item.Name+" will replace "+otherItem.Name+" and destroy it forever. Continue equipping "+item.Name+"?",choices);
        } else 
        {
            Dictionary<string,Action> choices = new Dictionary<string, Action>();
            choices.Add("Equip It!",ConfirmEquipItem);
            choices.Add("Cancel",null);
            iAlert.ShowAlert("Confirm Equipping Item?","Equipping "+item.Name+" will bind it to this character, permanently removing it from your inventory.\n\nDo you want to continue equipping "+item.Name+"?",choices);
        }
    }

    // Confirmed Equip Item
    public static void ConfirmEquipItem()
    {
        // Remove the item from our inventory
        RemoveItem(confirmEquip_ItemId);
        // Set the character item slot to the item id
        Characters[confirmEquip_CharacterId].EquippedItems[confirmEquip_ItemSlot] = confirmEquip_ItemId;
        // Signal character equipment modified
        if (CharacterEquipmentModified != null)
        {
            // The slot is overwritten with the new id and the previous item is not added back to
            // the inventory. Listeners are told before the server request is sent.
            CharacterEquipmentModified(confirmEquip_CharacterId);
        }
        // Notify Server of Equip
        GameOperations.RequestEquipItem(confirmEquip_ItemId,confirmEquip_CharacterId,confirmEquip_ItemSlot);
    }

    // Attempts to purchase a standard crate
	public static bool PurchaseWorkshopStandardCrate()
	{
		// A standard workshop crate costs 25 gems, deducted locally before the server request.
		int cost = 25;

		if (Account.Gems < cost)
		{
			// Short of gems, the purchase modal opens with no callback, so the crate is not bought
			// afterwards by this call.
			PurchaseGemsModal.Show(cost);
			return false;
		}
		
		// Notify the server of our purchase
		Account.Gems -= cost;
		
		GameOperations.RequestPurchaseWorkshopStandardCrate();

        ApmetrixCustom.virtualItem(
                                  "Purchased",
                                  1,
                                  "Standard Crate",
                                  "Workshop",
                                  cost,
                                  0,
                                  0);
		return true;
	}
	
    // Attempts to purchase a premium crate
	public static bool PurchaseWorkshopPremiumCrate()
	{
		// A premium workshop crate costs 200 gems, paid the same way as the standard crate.
		int cost = 200;
		if (Account.Gems < cost)
		{
			PurchaseGemsModal.Show(cost);
			return false;
		}

		
		// Notify the server of our purchase
		Account.Gems -= cost;
		
		GameOperations.RequestPurchaseWorkshopPremiumCrate();

        ApmetrixCustom.virtualItem(
                                  "Purchased",
                                  1,
                                  "Premium Crate",
                                  "Workshop",
                                  cost,
                                  0,
                                  0);
		return true;
	}	

    // Attempts to purchase a standard crate
	public static bool PurchaseTokenStandardCrate()
	{
		// Event-shop crates are paid in Tokens; a shortfall only shows a toast, with no purchase
		// modal.
		int cost = 25;

		if (Account.Tokens < cost)
		{
			iPushAlert.ShowAlert("Not enough "+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.EventCurrency)+".");
			return false;
		}
		
		// Notify the server of our purchase
		Account.Tokens -= cost;
		
		GameOperations.RequestPurchaseTokenStandardCrate();

        ApmetrixCustom.virtualItem(
                                  "Purchased",
                                  1,
                                  "Standard Crate",
                                  "Event Shop",
                                  cost,
                                  0,
                                  0);
		return true;
	}

    // Attempts to purchase a premium crate
	public static bool PurchaseTokenPremiumCrate()
	{
		// A premium event-shop crate costs 250 tokens.
		int cost = 250;
		if (Account.Tokens < cost)
		{
			iPushAlert.ShowAlert("Not enough "+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.EventCurrency)+".");
			return false;
		}
		
		
		// Notify the server of our purchase
		Account.Tokens -= cost;
		
		GameOperations.RequestPurchaseTokenPremiumCrate();

        ApmetrixCustom.virtualItem(
                                  "Purchased",
                                  1,
                                  "Premium Crate",
                                  "Event Shop",
                                  cost,
                                  0,
                                  0);
		return true;
	}	

    /// <summary>
    /// Called through AlertManager with the crafted item id as args[0], as registered in
    /// UpgradeItem. A null or empty args returns silently.
    /// </summary>
    private void ItemCrafted(object[] args = null)
    {
        if (args == null)
            return;
        if (args.Length == 0)
            return;

        int itemId = (int)args[0];
        // Ids missing from metadata are ignored, and their CraftingEvents entry is left in place.
        if (!GameMetadata.Items.ContainsKey(itemId))
            return;

        // Signal item crafted
        if (OnItemCrafted != null)
            OnItemCrafted((int)args[0]);

        // Removing the entry lets a later upgrade to the same item register a new event without
        // Dictionary.Add throwing.
        if (ins.CraftingEvents.ContainsKey(itemId))
            ins.CraftingEvents.Remove(itemId);
    }

    private void Init_Crafting()
    {
    }
    private void Reset_Crafting()
    {
    }

    public static int Gold {
        get { return Account.account.Gold; }
        set { 
            // Gold is capped by the castle's gold cap for the current castle level; for example,
            // with a cap of 1000, setting 1200 stores 1000.
            value = Math.Min(DataUtils.GetCastleGoldCap(Account.CastleLevel), value);
            Account.account.Gold = value;
            if (GoldModified != null)
                GoldModified();
        }
    }
    public static int Orbs {
        get { return Account.account.Orbs; }
        set { 
            // Orbs, gems and dust are stored as given, without any cap.
            Account.account.Orbs = value;
            if (OrbsModified != null)
                OrbsModified();
        }
    }
    public static int Gems {
        get { return Account.account.Gems; }
        set { 
            Account.account.Gems = value;
            if (GemsModified != null)
                GemsModified();
        }
    }
    public static int Dust {
        get { return Account.account.Dust; }
        set { 
            Account.account.Dust = value;
            if (DustModified != null)
                DustModified();
        }
    }

    private void OnGemsModified(int newValue)
    {
        // The server sends the new total. A toast shows the gain only when it is higher than the
        // current value. The setter then raises GemsModified, and the explicit call below raises
        // it again, so listeners hear twice per update.
        if (Gems < newValue)
            iPushAlert.ShowAlert("Received "+(newValue-Gems).ToString()+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gems));
        Gems = newValue;
        if (GemsModified != null)
            GemsModified();
    }
    private void OnGoldModified(int newValue)
    {
        // The gain in the toast is computed from the server total, while the Gold setter may store
        // less because of the castle cap.
        if (Gold < newValue)
            iPushAlert.ShowAlert("Received "+(newValue-Gold).ToString()+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Gold));
        Gold = newValue;
        if (GoldModified != null)
            GoldModified();
    }
    private void OnOrbsModified(int newValue)
    {
        // Same pattern as gems: a toast on increase, then the setter's notification followed by a
        // second one here.
        if (Orbs < newValue)
            iPushAlert.ShowAlert("Received "+(newValue-Orbs).ToString()+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.Orbs));
        Orbs = newValue;
        if (OrbsModified != null)
            OrbsModified();
    }
    private void OnCraftingDustModified(int newValue)
    {
        // Dust follows the same pattern: a toast on increase, and two DustModified notifications
        // per server update.
        if (Dust < newValue)
            iPushAlert.ShowAlert("Received "+(newValue-Dust).ToString()+DisplayUtils.GetCurrencyIcon(TorlaNex.MightAndMayhem.Client.Models.CurrencyTypes.CraftingDust));
        Dust = newValue;
        if (DustModified != null)
            DustModified();
    }

    private void Init_CurrencyTransactions()
    {
        // The server's OnDustModified is handled by OnCraftingDustModified.
        // Reset_CurrencyTransactions removes these same four handlers.
        GameOperations.OnGemsModified += OnGemsModified;
        GameOperations.OnGoldModified += OnGoldModified;
        GameOperations.OnOrbsModified += OnOrbsModified;
        GameOperations.OnDustModified += OnCraftingDustModified;
  
    }

    private void Reset_CurrencyTransactions()
    {
        GameOperations.OnGemsModified -= OnGemsModified;
        GameOperations.OnGoldModified -= OnGoldModified;
        GameOperations.OnOrbsModified -= OnOrbsModified;
        GameOperations.OnDustModified -= OnCraftingDustModified;
  
    }
}
