/*
 * Loads the server account payload into static state on Account, and exposes the currency,
 * profile, PvP, mailbox and shop operations built on it. LoadAccountData replaces any loaded data,
 * derives a server time offset, registers alerts for training, crafting and castle timers that are
 * still running, fills missing daily timestamps, and then raises AccountDataChanged. The shop
 * methods check requirements and funds with CanPurchase and deduct with Purchase. They then update
 * the account's boosts, flags or gold, raise events, and only at the end send the matching
 * GameOperations request. Leaderboard getters return cached lists and request data while a cache
 * is empty; OnLeaderboardDataReceived later replaces that cache. Network handlers are subscribed
 * in Init_ methods and removed in ResetAccountSingleton and Reset_PvP.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using System.Linq;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;
using TorlaNex.AppUtilities;

public partial class Account
{
	/// <summary>
	/// Returns _singleton, which is null until LoadAccountData creates it and again after
	/// ResetAccountSingleton. Static members that dereference ins without a null check
	/// (ProfileDump, the leaderboard getters, the chat and gift accessors) therefore need loaded
	/// data.
	/// </summary>
	public static Account ins
	{
		get { return _singleton; }
	}

	public static AccountData account
	{
		get { return _acctData; }
		set { _acctData = value; }
	}

	/// <summary>
	/// Stored in ticks. It is 0 when the server timestamp is DateTime.MaxValue or
	/// DateTime.MinValue; otherwise it is ServerTime.Now minus the server stamp.
	/// </summary>
	public static long ServerTimeOffset { get; private set; }

	/// <summary>
	/// The order matters: data and the singleton are set first, then the time offset, then timers
	/// that compare against ServerTime.Now, and last the change event.
	/// </summary>
	public static void LoadAccountData(FullAccountData acctData)
	{
		// A null payload or null account leaves the current state untouched and only logs.
		if(acctData == null || acctData.account == null)
		{
			SystemLogger.LogError("LoadAccountData called with no data to load","ACCOUNT");
			return;
		}


		// Reset runs only when an account was already loaded, before its data is replaced.
		if(_acctData != null) Reset();

		// Seeds the "tip" preference with 0 only when it is absent, so a stored value survives
		// reloads.
		if(PlayerPrefs.HasKey("tip") == false) PlayerPrefs.SetInt("tip",(0));

		_acctData = acctData.account;
		_acctData.ProfileData = acctData.profile;
		// Null stats become an empty dictionary, so later stat lookups always have a collection to
		// read.
		_acctData.AccountStats = ((acctData.stats != null) ? acctData.stats : new Dictionary<AccountStatistics, int>());

		// The timer registrations below use ins, so they attach to this new instance.
		_singleton = new Account();

		// The identifier is sent to both analytics calls only for a positive AccountID.
		if (AccountID > 0)
		{
			ApmetrixStatic.setCustomerID(AccountID.ToString());
			Fiksu.SetClientID(AccountID.ToString());
		}

		DateTime serverTime = _acctData.AccountTimestamp;
	    // A missing (MinValue) server timestamp is replaced by the client's UtcNow before the
	    // offset is computed.
	    if (_acctData.AccountTimestamp == DateTime.MinValue)
	    {
            DisplayUtils.Log("Setting _acctData.AccountTimestamp to DateTime.UtcNow");
	        _acctData.AccountTimestamp = DateTime.UtcNow;
	    }

        serverTime = _acctData.AccountTimestamp;
	    if (serverTime == DateTime.MaxValue)
	    {
            DisplayUtils.LogError("Server Error: TimeStamp not set properly. Currently DateTime.MaxValue.");
            ServerTimeOffset = 0;
	    }
        else if (serverTime == DateTime.MinValue)
	    {
            DisplayUtils.LogError("Server Error: TimeStamp not set properly. Currently DateTime.MinValue.");
            ServerTimeOffset = 0;
        }
	    else
	    {
            DisplayUtils.Log("Setting Server time offset:\nNow:" + DateTime.UtcNow.ToShortTimeString() + "\nServer:" + serverTime.ToShortTimeString());
            // For example, if ServerTime.Now reads 12:00:05 and the server stamped 12:00:00, the
            // offset is 5 s, which is 50,000,000 ticks of 100 ns. A positive value means the local
            // clock reads ahead of the server.
            ServerTimeOffset = (ServerTime.Now - serverTime).Ticks;
        }
        DisplayUtils.Log("Server time offset: " + ServerTimeOffset);
        // The remaining-time checks below run after this call, so they compare against
        // ServerTime.Now with the offset already handed over.
        ServerTime.SetServerTimeOffset(ServerTimeOffset);

		foreach (CharacterData character in _acctData._characterData.Values)
		{
			// MinValue and DataUtils.MaxValue both mark a character with no training timer.
			if (character.CompletionTime != DateTime.MinValue && character.CompletionTime != DataUtils.MaxValue)
			{
				// Only completions more than one second ahead get an alert. For example, a timer
				// that ends in 0.5 s, or has already passed, is not registered.
				if((character.CompletionTime-ServerTime.Now).TotalSeconds > 1)
				{
					// The returned event id is stored under CharacterID in TrainingLog, so
					// TrainingCompleted can be matched to the character.
					ins.TrainingLog.Add(character.CharacterID, AlertManager.RegisterEvent(character.CompletionTime, character.GetName()+" has completed training!", new System.Action<object[]>(ins.TrainingCompleted), character.CharacterID)); 
				}
			}
		}
		foreach (ItemData item in Items.Values)
		{
			if (item.CompletionTime != DateTime.MinValue && item.CompletionTime != DataUtils.MaxValue)
			{
				// Items without metadata are skipped, because the alert text needs the item's Name
				// from GameMetadata.
				if(!GameMetadata.Items.ContainsKey(item.ID)) { continue; }
				Item info = GameMetadata.Items[item.ID];
				if ((item.CompletionTime - ServerTime.Now).TotalSeconds > 1) 
				{
					// Crafting alerts are keyed by item.ID in CraftingEvents and call ItemCrafted
					// when they fire.
					ins.CraftingEvents.Add(item.ID, AlertManager.RegisterEvent(item.CompletionTime, info.Name+" has completed crafting!", new System.Action<object[]>(ins.ItemCrafted), item.ID)); 
				}
			}
		}
        // Castle Stuff
        if (account.CastleUpgrading)
        {
            // The event id is kept in _cachedCastleUpgradeEventId so the castle timer can be
            // referenced later.
            ins._cachedCastleUpgradeEventId = AlertManager.RegisterEvent(account.CastleCompletionTime, new System.Action<object[]>(ins.CastleUpgradeCompleted));
        }

        // Daily Stuff
        if(account.LastDailyQuest == DateTime.MinValue)
        {
            // A daily timestamp that was never set (MinValue) starts at login time, so daily
            // cycles count from this session.
            account.LastDailyQuest = ServerTime.Now;
        }
		if(account.LastDailyReward == DateTime.MinValue)
		{
			account.LastDailyReward = ServerTime.Now;
		}
		if(account.NextMapChest == DateTime.MinValue)
		{
			// Unlike the daily timestamps, an unset map chest is scheduled four hours after login.
			account.NextMapChest = ServerTime.Now.AddHours(4);
		}
		if(account.LastDailyGiftSent == DateTime.MinValue)
		{
			account.LastDailyGiftSent = ServerTime.Now;
		}

	    // AccountDataChanged fires only after every field above is set, so listeners see complete
	    // data.
	    StartupScreen.targetValue = 1;
		if (AccountDataChanged != null) AccountDataChanged();
	}

	/// <summary>
	/// Forwards to account.ProfileData, so the instance view and the static AccountData share one
	/// dictionary.
	/// </summary>
	private Dictionary<string, string> accountProfile
	{
		get { return account.ProfileData; }
		set { account.ProfileData = value; }
	}

	/// <summary>
	/// When the key is missing locally, the server delete request is still sent. When ins or the
	/// profile is null, nothing is sent.
	/// </summary>
	public static void DeleteProfileItem(string key)
	{
		if(ins == null) { return; }
		if (ins.accountProfile == null) { return; }
		if(ins.accountProfile.ContainsKey(key))
		{
			ins.accountProfile.Remove(key);
		}
		GameOperations.DeleteProfileItem(key);
	}

	/// <summary>
	/// Returns string.Empty for a missing key, a missing profile or no instance. Use HasProfileItem
	/// to tell an absent key from a stored empty value.
	/// </summary>
	public static string GetProfileItem(string key)
	{
		if(ins == null) { return string.Empty; }
		if (ins.accountProfile == null) { return string.Empty; }
		if(ins.accountProfile.ContainsKey(key))
		{
			return ins.accountProfile[key];
		}
		return string.Empty;
	}

	public static bool HasProfileItem(string key)
	{
		if(ins == null) { return false; }
		if (ins.accountProfile == null) { return false; }
		return ins.accountProfile.ContainsKey(key);
	}

	/// <summary>
	/// Needs ins and its profile to be non-null. Each entry adds one indented "[key] : value" line
	/// to the logged text.
	/// </summary>
	public static void ProfileDump()
	{
		string result = "\nProfile:\n";
		foreach (KeyValuePair<string, string> kvp in ins.accountProfile)
		{
			result += "   [" + kvp.Key + "] : " + kvp.Value + "\n";
		}
		DisplayUtils.Log(result);
	}

	/// <summary>
	/// Always shows MainMenu; no earlier menu is looked up.
	/// </summary>
	public static void LoadLastMenu()
	{
		MainMenu.Show();
	}

	private void OnEmailVerified()
	{
		if(AccountEmailVerified != null) { AccountEmailVerified(); }
	}

	private void OnChangeEmailSuccess()
	{
		if(AccountEmailChanged != null) { AccountEmailChanged(); }
	}

	private void OnForcedDisconnect()
	{
	}

	private void OnConnectToFacebookSuccess()
	{
		if(AccountConnectedToFacebook != null) { AccountConnectedToFacebook(); }
	}

	private void OnSetDisplayNameCompleted(string newName)
	{
	}

	/// <summary>
	/// Saves, unhooks and clears. The save to persistentDataPath/AccountData.bin happens first,
	/// while _acctData is still set.
	/// </summary>
	private void ResetAccountSingleton()
	{
		// Save Account Data
		if (_acctData != null)
		{
			// Serialization or write failures are only logged, so the reset continues without a
			// saved file.
			try
			{
				byte[] bytes = OpSerializer<AccountData>.Serialize(_acctData);
				File.WriteAllBytes(Application.persistentDataPath + "/" + "AccountData.bin", bytes);
			}
			catch (Exception e)
			{
				SystemLogger.LogException(e);
			}
		}

		// Clear Account Data
		DisplayUtils.LogWarning("Resetting Account Data.");
		// These are instance-method delegates, so removal matches only this instance's handlers.
		// If they stayed attached, a discarded Account would keep reacting to GameOperations
		// events after a new one is created.
		GameOperations.OnAnnouncementReceived -= OnAnnouncementReceived;
		GameOperations.OnSystemMessageReceived -= OnSystemMessageReceived;
		GameOperations.OnSystemMailboxReceived -= OnSystemMailboxReceived;
		GameOperations.OnSystemMessageOpened -= OnSystemMessageOpened;
		GameOperations.OnAdBannerReceived -= OnAdBannerReceived;
		GameOperations.OnEmailVerified -= OnEmailVerified;
		GameOperations.OnChangeEmailSuccess -= OnChangeEmailSuccess;
		GameOperations.OnForcedDisconnect -= OnForcedDisconnect;
		GameOperations.OnConnectToFacebookSuccess -= OnConnectToFacebookSuccess;
		GameOperations.OnSetDisplayNameCompleted -= OnSetDisplayNameCompleted;
		Reset_Achievements();
		Reset_Alerts();
		Reset_Analytics();
		Reset_Barracks();
		Reset_Campaign();
		Reset_Crafting();
		Reset_CurrencyTransactions();
		Reset_Dialogues();
		Reset_PvP();
		Reset_Shop();
		Reset_Social();
		Reset_Tutorial();
		Reset_WorldEvents();
		Reset_DailyQuests();
		Reset_Alliances();
		Reset_EliteTournament();
		// Pending delayed alert messages are dropped along with the account.
		iPushAlert.delayedMessages.Clear();
		// After this, ins returns null until the next LoadAccountData.
		_singleton = null;
	}

	/// <summary>
	/// Compares the current balance with amount for the five known currencies. Any other currency
	/// returns false, and a zero amount passes for any non-negative balance.
	/// </summary>
	public bool CanPurchase(CurrencyTypes currencyType, int amount)
	{
			switch (currencyType)
			{
				case CurrencyTypes.Orbs:
					return (Orbs >= amount);
				case CurrencyTypes.Gold:
					return (Gold >= amount);
				case CurrencyTypes.Gems:
					return (Gems >= amount);
				case CurrencyTypes.Dust:
					return (Dust >= amount);
				case CurrencyTypes.Tokens:
					return (Tokens >= amount);
				default:
					return false;
			}
	}

	/// <summary>
	/// Deducts only after CanPurchase passes. For example, Gold 100 with amount 30 becomes 70 and
	/// returns true, while Gold 20 with amount 30 returns false and leaves Gold unchanged. The
	/// balance is changed locally only; no server request is made here.
	/// </summary>
	public bool Purchase(CurrencyTypes currencyType, int amount)
	{
		if (CanPurchase(currencyType, amount))
		{
			switch(currencyType)
			{
				case CurrencyTypes.Orbs:
					int dif = Orbs - amount;
					Orbs = dif;
					return (dif >= 0);
				case CurrencyTypes.Gold:
					int dif2 = Gold - amount;
					Gold = dif2;
					return (dif2 >= 0);
				case CurrencyTypes.Gems:
					int dif3 = Gems - amount;
					Gems = dif3;
					return (dif3 >= 0);
				case CurrencyTypes.Dust:
					int dif4 = Dust - amount;
					Dust = dif4;
					return (dif4 >= 0);
				case CurrencyTypes.Tokens:
					int dif5 = Tokens - amount;
					Tokens = dif5;
					return (dif5 >= 0);
			}
		
		}
		return false;


	}

    #region Account Stuff

    /// <summary>
    /// Keeps the latest announcement and notifies listeners on every receipt, even when it is
    /// unchanged.
    /// </summary>
    private void OnAnnouncementReceived(SystemAnnouncement announcement)
    {
        currentSystemAnnouncement = announcement;
        if(SystemAnnouncementUpdated != null) { SystemAnnouncementUpdated(); }
    }

    /// <summary>
    /// Upserts by MessageId, so a message delivered again replaces the stored copy instead of
    /// failing on Add.
    /// </summary>
    private void OnSystemMessageReceived(TorlaNex.Social.Models.GameMessage message)
    {
        if(systemMailbox.ContainsKey(message.MessageId))
        {
            systemMailbox[message.MessageId] = message;
        }
        else
        {
            systemMailbox.Add(message.MessageId, message);
        }

        if(SystemMailboxUpdated != null) { SystemMailboxUpdated(); }
    }

    /// <summary>
    /// Treats the list as the full mailbox: earlier entries are discarded before the new ones are
    /// added.
    /// </summary>
    private void OnSystemMailboxReceived(List<TorlaNex.Social.Models.GameMessage> messages)
    {
        systemMailbox.Clear();
        foreach (var message in messages)
        {
            systemMailbox.Add(message.MessageId, message);
        }

        if(SystemMailboxUpdated != null) { SystemMailboxUpdated(); }
    }

    /// <summary>
    /// An id that is not held locally is logged and returns without raising SystemMailboxUpdated.
    /// </summary>
    private void OnSystemMessageOpened(string messageId)
    {
        if(!systemMailbox.ContainsKey(messageId))
        {
            DisplayUtils.LogError("Account.OnSystemMessageOpened : Client and Server out of sync.");
            return;
        }

        systemMailbox.Remove(messageId);

        if(SystemMailboxUpdated != null) { SystemMailboxUpdated(); }
    }

    /// <summary>
    /// Only adURL is compared and stored; listeners are notified only when it differs from the
    /// current banner.
    /// </summary>
    private void OnAdBannerReceived(string adURL, string linkURL)
    {
        if (currentAdBannerUrl != adURL)
        {
            currentAdBannerUrl = adURL;

            if(AdBannerUpdated != null) { AdBannerUpdated(); }
        }
    }

    #endregion

    #region PvP

    /// <summary>
    /// The setter clamps at zero, so setting -5 stores 0. It raises TrophiesModified on every set.
    /// </summary>
    public static int Trophies
    {
        get { return account.Trophies; }
        set
        {
            account.Trophies = Math.Max(0, value);
            if(TrophiesModified != null) { TrophiesModified(); }

        }
    }

    /// <summary>
    /// An unknown type returns null. Known types may return an empty list while a request is in
    /// flight.
    /// </summary>
    public static List<LeaderboardAccountDataModel> GetLeaderboardData(LeaderboardTypes type)
    {
        UnityEngine.Debug.Log("Account.GetLeaderboardData");
        switch (type)
        {
            case LeaderboardTypes.Local_Player:
                return GetLeaderboardData_LocalPlayer();
            case LeaderboardTypes.Global_Player:
                return GetLeaderboardData_GlobalPlayer();
            case LeaderboardTypes.Local_Alliance:
                return GetLeaderboardData_LocalAlliance();
            case LeaderboardTypes.Global_Alliance:
                return GetLeaderboardData_GlobalAlliance();
            default:
                return null;
        }
    }

    /// <summary>
    /// Creates the cache on first use and requests data while it is empty.
    /// OnLeaderboardDataReceived assigns a new list, so a list returned earlier stays empty.
    /// Callers should call again after LeaderboardsUpdated.
    /// </summary>
    private static List<LeaderboardAccountDataModel> GetLeaderboardData_LocalPlayer()
    {
        UnityEngine.Debug.Log("Account.GetLeaderboardData_LocalPlayer");
        if (ins.cachedLeaderboardData_LocalPlayer == null)
        {
            ins.cachedLeaderboardData_LocalPlayer = new List<LeaderboardAccountDataModel>();
        }

        // An empty cache, including one filled by an empty server response, sends a new request on
        // every call.
        if (ins.cachedLeaderboardData_LocalPlayer.Count == 0)
        {
            // Request Leaderboard Data
            GameOperations.RequestLeaderboardData(LeaderboardTypes.Local_Player);
        }

        return ins.cachedLeaderboardData_LocalPlayer;
    }

    /// <summary>
    /// Same lazy create-and-request pattern as the local player board, for the global player cache.
    /// </summary>
    private static List<LeaderboardAccountDataModel> GetLeaderboardData_GlobalPlayer()
    {
        if (ins.cachedLeaderboardData_GlobalPlayer == null)
        {
            ins.cachedLeaderboardData_GlobalPlayer = new List<LeaderboardAccountDataModel>();
        }

        if (ins.cachedLeaderboardData_GlobalPlayer.Count == 0)
        {
            // Request Leaderboard Data
            GameOperations.RequestLeaderboardData(LeaderboardTypes.Global_Player);
        }

        return ins.cachedLeaderboardData_GlobalPlayer;
    }

    /// <summary>
    /// Same pattern, for the local alliance cache.
    /// </summary>
    private static List<LeaderboardAccountDataModel> GetLeaderboardData_LocalAlliance()
    {
        if (ins.cachedLeaderboardData_LocalAlliance == null)
        {
            ins.cachedLeaderboardData_LocalAlliance = new List<LeaderboardAccountDataModel>();
        }

        if(ins.cachedLeaderboardData_LocalAlliance.Count == 0)
        {
            // Request Leaderboard Data
            GameOperations.RequestLeaderboardData(LeaderboardTypes.Local_Alliance);
        }
        
        return ins.cachedLeaderboardData_LocalAlliance;
    }

    /// <summary>
    /// Same pattern, for the global alliance cache.
    /// </summary>
    private static List<LeaderboardAccountDataModel> GetLeaderboardData_GlobalAlliance()
    {
        if (ins.cachedLeaderboardData_GlobalAlliance == null)
        {
            ins.cachedLeaderboardData_GlobalAlliance = new List<LeaderboardAccountDataModel>();
        }

        if(ins.cachedLeaderboardData_GlobalAlliance.Count == 0)
        {
            // Request Leaderboard Data
            GameOperations.RequestLeaderboardData(LeaderboardTypes.Global_Alliance);
        }
        
        return ins.cachedLeaderboardData_GlobalAlliance;
    }

    /// <summary>
    /// A server-sent value is stored as given, without the zero clamp the Trophies setter applies.
    /// </summary>
    private void OnTrophiesModified(int newValue)
    {
        account.Trophies = newValue;
        if(TrophiesModified != null) { TrophiesModified(); }
    }

    /// <summary>
    /// Replaces the matching cache with a copy of the received accounts. An unmatched type changes
    /// no cache but still raises LeaderboardsUpdated.
    /// </summary>
    private void OnLeaderboardDataReceived(LeaderboardDataModel data)
    {
        switch (data.LeaderboardType)
        {
            case LeaderboardTypes.Local_Player:
                ins.cachedLeaderboardData_LocalPlayer = data.LeaderboardAccounts.ToList();
                break;
            case LeaderboardTypes.Global_Player:
                ins.cachedLeaderboardData_GlobalPlayer = data.LeaderboardAccounts.ToList();
                break;
            case LeaderboardTypes.Local_Alliance:
                ins.cachedLeaderboardData_LocalAlliance = data.LeaderboardAccounts.ToList();
                break;
            case LeaderboardTypes.Global_Alliance:
                ins.cachedLeaderboardData_GlobalAlliance = data.LeaderboardAccounts.ToList();
                break;
        }

        if(LeaderboardsUpdated != null) { LeaderboardsUpdated(); }
    }

    /// <summary>
    /// Paired with Reset_PvP, which removes these same two handlers.
    /// </summary>
    private void Init_PvP()
    {
        GameOperations.OnTrophiesModified += OnTrophiesModified;
        GameOperations.OnLeaderboardDataReceived += OnLeaderboardDataReceived;
    }

    private void Reset_PvP()
    {
        GameOperations.OnTrophiesModified -= OnTrophiesModified;
        GameOperations.OnLeaderboardDataReceived -= OnLeaderboardDataReceived;
    }

    #endregion

    #region Social

    /// <summary>
    /// Feeds a message straight into the instance's receive handler as if it came from the network;
    /// ins must exist.
    /// </summary>
    public static void SimulateLocalChatMessageReceived(ChatMessage message)
    {
        ins.OnChatMessageReceived(message);
    }

    public static void SimulatePrivateMessageReceived(TorlaNex.Social.Models.GameMessage message)
    {
        ins.OnPrivateMessageReceived(message);
    }

    #endregion

    #region Shop

    /// <summary>
    /// Maps a boost id to the count owned. ConsumeBattleBoost removes an entry when its count
    /// reaches zero.
    /// </summary>
    public static Dictionary<int, int> BattleBoosts
    {
        get { return account.BattleBoosts; }
    }

    /// <summary>
    /// PurchaseBattleBoost, then onSuccess or onFailed by its result; source names the screen.
    /// </summary>
    public static bool PurchaseBattleBoost(int id, int amount, string source, Action onSuccess, Action onFailed)
    {
        // The callbacks are invoked synchronously, based only on the local result, before any
        // server reply.
        bool purchased = PurchaseBattleBoost(id, amount);
        if (purchased && onSuccess != null)
            onSuccess();
        else if (!purchased && onFailed != null)
            onFailed();
        return purchased;
    }

    /// <summary>
    /// Checks in order: a known id, the castle level, the trophies, then funds. Each failure shows
    /// an alert (except the unknown id, which only logs) and changes nothing.
    /// </summary>
    public static bool PurchaseBattleBoost(int id, int amount)
    {
        if(!GameMetadata.BattleBoosts.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.PurchaseBattleBoost : Invalid BattleBoost ID [" + id + "]");
            return false;
        }
        BattleBoost item = GameMetadata.BattleBoosts[id];
        if(CastleLevel < item.LevelRequirement)
        {
            iPushAlert.ShowAlert("Requires Castle Level " + item.LevelRequirement + ".");
            return false;
        }
        if(Trophies < item.TrophyRequirement)
        {
            iPushAlert.ShowAlert("Requires ₉" + item.TrophyRequirement + ".");
            return false;
        }
        // Buying 5 costs the price of 4. With PurchaseCost 10, an amount of 5 costs 40 and an
        // amount of 3 costs 30.
        int cost = item.PurchaseCost*(amount == 5 ? 4 : amount);
        if (!(Account.ins.CanPurchase(item.PurchaseCurrencyType, cost)))
        {
            // A gem shortage also opens the gem purchase modal with the full cost.
            iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(item.PurchaseCurrencyType) + ".");
            if (item.PurchaseCurrencyType == CurrencyTypes.Gems)
            {
                PurchaseGemsModal.Show(cost, null, null, null);
            }
	        return false;
        }
        // The Purchase result is not checked, because CanPurchase just passed for the same
        // currency and cost.
        Account.ins.Purchase(item.PurchaseCurrencyType, cost);
        AddBattleBoost(id, amount);
        iPushAlert.ShowAlert(amount + " " + item.Name + " purchased for " + cost + DisplayUtils.GetCurrencyIcon(item.PurchaseCurrencyType) + "!");

        // The server is told only after the local balance and boost count are already updated.
        GameOperations.RequestPurchaseBattleBoost(item.ID, amount);
        return true;
    }

    /// <summary>
    /// Grants boosts without a charge. An existing count is increased; otherwise a new entry is
    /// created. BattleBoostAdded fires in both cases.
    /// </summary>
    public static bool AddBattleBoost(int id, int amount)
    {
        if (!GameMetadata.BattleBoosts.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.PurchaseBattleBoost : Invalid BattleBoost ID [" + id + "]");
            return false;
        }

        if (account.BattleBoosts.ContainsKey(id))
        {
            account.BattleBoosts[id] += amount;
        }
        else
        {
            account.BattleBoosts.Add(id, amount);
        }

        if(BattleBoostAdded != null) { BattleBoostAdded(id); }
        return true;
    }

    /// <summary>
    /// An id that is missing logs a different error depending on whether the boost exists in
    /// metadata at all.
    /// </summary>
    public static bool ConsumeBattleBoost(int id)
    {
        if(!BattleBoosts.ContainsKey(id))
        {
            if(!GameMetadata.BattleBoosts.ContainsKey(id))
            {
                DisplayUtils.LogError("Account.ConsumeBattleBoost : Invalid Battle Boost ID [" + id + "] - No Battle Boost exists with this ID.");
                return false;
            }
            DisplayUtils.LogError("Account.ConsumeBattleBoost : Account does not own the specified Battle Boost.");
            return false;
        }
        if(BattleBoosts[id] <= 0)
        {
            DisplayUtils.LogError("Account.ConsumeBattleBoost : Account does not own the specified Battle Boost.");
            return false;
        }

        // For example, a count of 2 becomes 1 and raises BattleBoostModified, while a count of 1
        // becomes 0, removes the key and raises BattleBoostRemoved.
        BattleBoosts[id]--;
        if(BattleBoosts[id] == 0)
        {
            BattleBoosts.Remove(id);
            if(BattleBoostRemoved != null) { BattleBoostRemoved(id); }
        }
        else
        {
            if(BattleBoostModified != null) { BattleBoostModified(id); }
        }
        return true;
    }

    /// <summary>
    /// An id missing from metadata logs an error. Otherwise, true only when the boost is owned with
    /// a count above zero.
    /// </summary>
    public static bool HasBattleBoost(int id)
    {
        if (!GameMetadata.BattleBoosts.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.HasBattleBoost : Invalid Battle Boost ID [" + id + "] - No Battle Boost exists with this ID.");
            return false;
        }

        if (!BattleBoosts.ContainsKey(id)) { return false; }
          
        if (BattleBoosts[id] <= 0) { return false; }
        
        return true;
    }
    
    public static List<int> BattleFlags
    {
        get { return account.BattleFlags; }
    }

    /// <summary>
    /// Checks ownership only, against the account's owned flag list.
    /// </summary>
    public static bool HasBattleFlag(int id)
    {
        return (account.BattleFlags.Contains(id));
    }

    /// <summary>
    /// If the id is already active, it returns true with no events or request. A value of -1 or
    /// less for ActiveBattleFlagID means no flag is active.
    /// </summary>
    public static bool ActivateBattleFlag(int id)
    {
        TorlaNex.MightAndMayhem.Client.Data.BattleFlag flagData = GetBattleFlag(id);
        if(flagData == null)
        {
            DisplayUtils.LogError("Account.ActivateBattleFlag : Invalid Battle Flag ID[" + id + "] - Account contains no Battle Flag with this ID.");
            return false;
        }

        if(account.ActiveBattleFlagID == id) { return true; }

        if(account.ActiveBattleFlagID > -1 && BattleFlagDeactivated != null) { BattleFlagDeactivated(); }

        if(!account.BattleFlags.Contains(id)) { return false; }

        // Listeners receive BattleFlagActivated only after ActiveBattleFlagID holds the new id,
        // and the server request follows.
        account.ActiveBattleFlagID = id;

        if(BattleFlagActivated != null) { BattleFlagActivated(); }

        GameOperations.RequestActivateBattleFlag(id);
        return true;
    }

    /// <summary>
    /// Null when the active id is not in the owned list, including the -1 case where no flag is
    /// active.
    /// </summary>
    public static TorlaNex.MightAndMayhem.Client.Data.BattleFlag ActiveBattleFlag
    {
        get
        {
            if(!HasBattleFlag(account.ActiveBattleFlagID)) { return null; }
            else
            {
                return GetBattleFlag(account.ActiveBattleFlagID);
            }
        }
    }

    /// <summary>
    /// Resolves from GameMetadata only; ownership is checked separately with HasBattleFlag.
    /// </summary>
    public static TorlaNex.MightAndMayhem.Client.Data.BattleFlag GetBattleFlag(int flagId)
    {
        if(!GameMetadata.BattleFlags.ContainsKey(flagId))
        {
            DisplayUtils.LogError("Account.GetBattleFlag : Invalid Battle Flag ID[" + flagId + "] - Account contains no Battle Flag with this ID.");
            return null;
        }
        return (GameMetadata.BattleFlags[flagId]);
    }

    /// <summary>
    /// Checks run in order: a known id, the castle level, the trophies, then whether the flag is
    /// already owned. Nothing is charged when any check fails.
    /// </summary>
    public static bool PurchaseBattleFlag(int id)
    {
        if(!GameMetadata.BattleFlags.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.PurchaseBattleFlag : Invalid BattleFlag ID [" + id + "]");
            return false;
        }
        TorlaNex.MightAndMayhem.Client.Data.BattleFlag item = GameMetadata.BattleFlags[id];
        if(CastleLevel < item.LevelRequirement)
        {
            iPushAlert.ShowAlert("Requires Castle Level " + item.LevelRequirement + ".");
            return false;
        }
        if(Trophies < item.TrophyRequirement)
        {
            iPushAlert.ShowAlert("Requires ₉" + item.TrophyRequirement + ".");
            return false;
        }
        if(BattleFlags.Contains(id))
        {
            iPushAlert.ShowAlert("You already own the " + item.Name + ".");
            return false;
        }
        // A PurchaseCost of zero or less skips the funds check and the charge, so the flag is
        // granted for free.
        if (item.PurchaseCost > 0){
            if (!(Account.ins.CanPurchase(item.CurrencyTypeID, item.PurchaseCost)))
            {
                iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(item.CurrencyTypeID) + ".");
                if (item.CurrencyTypeID == CurrencyTypes.Gems)
                {
                    PurchaseGemsModal.Show(item.PurchaseCost, null, null, null);
                }
		        return false;
            }
            Account.ins.Purchase(item.CurrencyTypeID, item.PurchaseCost);
        }
        // The metadata's BattleFlagID is stored, not the lookup key.
        account.BattleFlags.Add(item.BattleFlagID);

        if(BattleFlagAdded != null) { BattleFlagAdded(item.BattleFlagID); }

        iPushAlert.ShowAlert(item.Name + " purchased for " + item.PurchaseCost + DisplayUtils.GetCurrencyIcon(item.CurrencyTypeID) + "!");

        GameOperations.RequestPurchaseBattleFlag(item.BattleFlagID);

        // The new flag becomes active at once. This raises BattleFlagDeactivated when another flag
        // was active and sends a second request, for activation.
        ActivateBattleFlag(item.BattleFlagID);
        return true;
    }

    /// <summary>
    /// Grants a flag without requirements, cost, a server request or activation. A flag that is
    /// already owned returns false without an alert.
    /// </summary>
    public static bool AddBattleFlag(int id)
    {
        if (!GameMetadata.BattleFlags.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.PurchaseBattleFlag : Invalid BattleFlag ID [" + id + "]");
            return false;
        }
        TorlaNex.MightAndMayhem.Client.Data.BattleFlag item = GameMetadata.BattleFlags[id];
        if (BattleFlags.Contains(id))
        {
            return false;
        }

        account.BattleFlags.Add(item.BattleFlagID);

        if(BattleFlagAdded != null) { BattleFlagAdded(item.BattleFlagID); }

        iPushAlert.ShowAlert("You received the " + item.Name + " Battle Flag!");
        return true;
    }

	/// <summary>
	/// The gold amount comes from GetGoldStorageAmount(ratio) and is converted to a gem cost. A
	/// cost of zero skips the gem check and the charge. A gem shortage opens the gem modal and adds
	/// no gold.
	/// </summary>
	public static bool PurchaseGold(float ratio)
	{
		int amount = account.GetGoldStorageAmount(ratio);
		int gemCost = DataUtils.ConvertGoldToGems(amount);
        if(gemCost > 0)
        {
            if(!Account.ins.CanPurchase(CurrencyTypes.Gems, gemCost))
            {
                iPushAlert.ShowAlert("Not enough " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + ".");
                PurchaseGemsModal.Show(gemCost, null, null, null);
                return false;
            }
            Account.ins.Purchase(CurrencyTypes.Gems, gemCost);
        }
        UnityEngine.Debug.Log("Purchasing Gold Pack Amount [" + amount + "] Ratio[" + ratio + "] for " + gemCost + " Gems");

		// Gold is added locally before the server is told. The request carries only the ratio, not
		// the computed amount or cost.
		Gold += amount;

		// Notify Server
        GameOperations.RequestPurchaseGold(ratio);

        ApmetrixCustom.virtualItem("Gold_Purchased", amount, "Gold_" + ratio.ToString(), "Shop", gemCost, 0, 0);
	    return true;
    }

    /// <summary>
    /// Restores the saved active flag when it is owned; otherwise it tries flag id 1.
    /// ActivateBattleFlag returns false if flag 1 is not owned either.
    /// </summary>
    private void Init_Shop()
    {
        // Equip Active Battle Flag
        if(HasBattleFlag(account.ActiveBattleFlagID)) { ActivateBattleFlag(account.ActiveBattleFlagID); }
        else
        {
            ActivateBattleFlag(1);
        }
    }

    private void Reset_Shop()
    {
    }

    #endregion

    #region Chat

    /// <summary>
    /// Returns the instance's chat dictionaries directly, so changes made by callers affect the
    /// shared state.
    /// </summary>
    public static Dictionary<long, ChatMessage> ChatLog
    {
        get { return ins.chatLog; }
    }

    public static Dictionary<string, TorlaNex.Social.Models.GameMessage> ChatInbox
    {
        get { return ins.chatInbox; }
    }

    /// <summary>
    /// An empty message is dropped. Otherwise the text is censored and stamped with the sender and
    /// ServerTime.Now, then sent. Nothing is added to ChatLog here.
    /// </summary>
    public static void SubmitChatMessage(string message)
    {
        if (message.Length == 0) { return; }
        GameOperations.RequestSendChatMessage(
            new ChatMessage
            {
                Message = DisplayUtils.CensorMessage(message),
                SourceId = AccountID,
                SourceName = DisplayName,
                Timestamp = ServerTime.Now
            });
    }

    #endregion

    #region Gifting

    /// <summary>
    /// Exposes the instance's gift chest dictionary; ins must be set.
    /// </summary>
    public static Dictionary<long, DailyGiftItem> GiftChests
    {
        get { return ins.giftChests; }
    }

    #endregion

	#region Friends

	/// <summary>
	/// The setter replaces the whole friend dictionary on the current instance.
	/// </summary>
	public static Dictionary<int, Friendship> FriendList
	{
		get { return ins.friendList; }
		set { ins.friendList = value; }
	}
	#endregion
}
