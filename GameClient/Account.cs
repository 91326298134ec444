/*
 * Keeps the local player's account state and publishes changes through static events that UI views
 * subscribe to, so views need no reference to an Account instance. Achievement progress is written
 * against the rank thresholds and reward lists in GameMetadata.Achievements, and rewards are
 * granted locally before the server is told through GameOperations. The constructor attaches
 * handlers to GameOperations events, runs the Init_ methods in a fixed order, and then asks for
 * the announcement, ad banner and mailbox. The alert handlers turn friend, message and gift
 * notifications into push alerts. The analytics properties read counters from the account's
 * statistics on each access.
 */
using UnityEngine;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Data;
using System;
using TorlaNex.Social.Models;

/// <summary>
/// This class manages the local account's data, and serves as the model class in the MVC paradigm for 
/// the UI.    
/// </summary>
public partial class Account
{
    #region Public USP Properties & Member Fields
    /// <summary>
    /// Reset_Alliances sets this to null, and HasActiveAllianceBoost treats null as having no
    /// boosts, so readers must allow for null.
    /// </summary>
    public static AllianceData Alliance;
    public static bool isBoosting = false;

    private static int BoostTracker = 0;
    private static int BoostTrackerId = 0;

    public static Dictionary<int, bool> MissionStates;
    public static Dictionary<int, bool> ZoneStates;
    #endregion

    #region Private Member Fields

    private int _cachedCastleUpgradeEventId = -1;

    #endregion

    #region Events
    /// <summary>
    /// These events are static, so any view can subscribe without an Account reference. The ones
    /// raised in this class are null-checked before they are invoked, because invoking an event
    /// with no subscribers would throw.
    /// </summary>
    public static event Action<int> AchievementCompleted;
    public static event Action<int> AchievementUpdated;
    public static event Action<int> AchievementRewarded;
    public static event Action BarracksModified;
    public static event Action<int> CharacterModified;
    public static event Action<int> CharacterBoostModified;
    public static event Action<int> CharacterLevelModified;
    public static event Action<int> CharacterEvolutionModified;
    public static event Action<int> CharacterEquipmentModified;
    public static event Action<int> CharacterSkinModified;
    public static event Action CastleLevelModified;
    public static event Action<int> ItemAdded;
    public static event Action<int> ItemRemoved;
    public static event Action<int> OnItemUpgraded;
    public static event Action<int> OnItemCrafted;
    public static event Action GoldModified;
    public static event Action OrbsModified;
    public static event Action GemsModified;
    public static event Action DustModified;
    public static event Action<int> OnDailyQuestCompleted;
    public static event Action<int> OnDailyQuestUpdated;
    public static event Action<int> OnDailyQuestRewarded;
    public static event Action OnDailyQuestsUpdated;
    public static event Action DisplayNameChanged;
    public static event Action AccountEmailChanged;
    public static event Action AccountEmailVerified;
    public static event Action AccountConnectedToFacebook;
    public static event Action AccountDataChanged;
    public static event Action SystemAnnouncementUpdated;
    public static event Action SystemMailboxUpdated;
    public static event Action AdBannerUpdated;
    public static event Action TrophiesModified;
    public static event Action LeaderboardsUpdated;
    public static event Action<int> BattleBoostModified;
    public static event Action<int> BattleBoostAdded;
    public static event Action<int> BattleBoostRemoved;
    public static event Action<int> BattleFlagAdded;
    public static event Action BattleFlagActivated;
    public static event Action BattleFlagDeactivated;
    public static event Action SocialCreditsModified;
    public static event Action ChatLogReceived;
    public static event Action<ChatMessage> ChatMessageReceived;
    public static event Action ChatInboxReceived;
    public static event Action<GameMessage> PrivateMessageReceived;
    public static event Action PendingGiftChestsReceived;
    public static event Action<DailyGiftItem> PendingGiftChestReceived;
    public static event Action FriendsListModified;
    public static event Action TokensModified;
    #endregion

    #region getters / setters to access protected fields

    /// <summary>
    /// This returns account.Achievements itself rather than a copy, so an entry added through this
    /// property, as GetAchievementData does, lands in the account's own dictionary.
    /// </summary>
    public static Dictionary<int, AchievementData> Achievements { get { return account.Achievements; } }

    /// <summary>
    /// Never returns null. An unseen id gets a zeroed record that is stored and then returned.
    /// Unlike UpdateAchievementProgress, there is no GameMetadata check, so a record is created
    /// even for an id the metadata doesn't know.
    /// </summary>
    public static AchievementData GetAchievementData(int id)
    {
        if(!Achievements.ContainsKey(id))
        {
            AchievementData ach = new AchievementData();
            ach.AcheivementID = id;
            ach.Rank = 0;
            ach.Rewarded = 0;
            ach.Progress = 0;            
            Achievements.Add(id, ach);
        }

        // Reads through account.Achievements, the same dictionary the Achievements property
        // exposes, so the record just added is found.
        return account.Achievements[id];
    }

    #endregion

    #region USP Methods
    /// <summary>
    /// Sets the progress of a player's achievement and attempts to increase rank.
    /// </summary>
    /// <param name="id">Achievement ID Value.</param>
    /// <param name="progress">The player's new progress value.</param>
    public static void UpdateAchievementProgress(int id, int progress)
    {
        // Unknown ids are dropped silently, with no log and no record created.
        // RequestAchievementReward logs an error in the same case instead.
        if(!GameMetadata.Achievements.ContainsKey(id))
        {
            return;
        }

        // This default record matches the one GetAchievementData creates, so both paths start a
        // new achievement at rank 0 with nothing rewarded.
        if(!Achievements.ContainsKey(id))
        {
            AchievementData ach = new AchievementData();
            ach.AcheivementID = id;
            ach.Rank = 0;
            ach.Rewarded = 0;
            ach.Progress = 0;            
            Achievements.Add(id, ach);
        }

        Achievement a = GameMetadata.Achievements[id];
        AchievementData data = Achievements[id];

        // Progress is replaced, not added to, so callers must pass the running total rather than
        // an increment.
        data.Progress = progress;

        // Raised on every valid call, even when the rank does not change, so views can refresh
        // progress bars.
        if (AchievementUpdated != null) AchievementUpdated(id);

        // Ranks holds one threshold per rank, indexed by the current rank, and at most one rank is
        // gained per call. With Ranks {10, 50, 100}, Rank 0 and progress 60, the rank rises only
        // to 1. The next call with 60 raises it to 2. A rank equal to Ranks.Length means every
        // rank is reached, and the length check keeps the index in range.
        if (data.Rank < a.Ranks.Length && data.Progress >= a.Ranks[data.Rank])
        {
            data.Rank++;
            // One alert is shown per rank gained, using the name from the metadata.
            iPushAlert.ShowAlert(a.Name + " Achieved!");
            
            if (AchievementCompleted != null) AchievementCompleted(id);
        }
    }

    /// <summary>
    /// Requests the reward for an achievement.
    /// </summary>
    public static bool RequestAchievementReward(int id)
    {
        // Unknown ids log an error and return false, so callers can tell that nothing was granted.
        if (!GameMetadata.Achievements.ContainsKey(id))
        {
            DisplayUtils.LogError("Account.UpdateAchievement : Invalid Achievement ID[" + id + "] - Account contains no Achievement with this ID.");
            return false;
        }

        // A record created here has Rank 0 and Rewarded 0, so the check below returns false for it
        // straight away.
        if (!account.Achievements.ContainsKey(id))
        {
            AchievementData newRank = new AchievementData();
            newRank.AcheivementID = id;
            newRank.Rank = 0;
            newRank.Rewarded = 0;
            account.Achievements.Add(id, newRank);
        }

        Achievement a = GameMetadata.Achievements[id];
        AchievementData data = account.Achievements[id];

        // Rewarded counts claimed rewards and also indexes Rewards, and only ranks already reached
        // can be claimed, one per call. With Rank 2, Rewarded 0 and Rewards {5, 10, 20}, the first
        // call grants 5 and the second grants 10. The third returns false because 2 <= 2. The
        // length check stops indexing past Rewards once all are claimed.
        if (data.Rank <= data.Rewarded || data.Rewarded >= a.Rewards.Length)
            return false;

        // The gem balance is changed locally first. The server request further down carries only
        // the id.
        Gems += a.Rewards[data.Rewarded];
        ApmetrixCustom.virtualItem("GemsCollected", a.Rewards[data.Rewarded], "Currency", "Achievement", 0, 0, 0);
        
        iPushAlert.ShowAlert("Received " + a.Rewards[data.Rewarded] + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems) + "!");
        // The increment comes after the gem grant, the analytics record and the alert, because all
        // three read Rewards at the index that is being claimed.
        data.Rewarded++;
        
        // Raised after Rewarded has been increased, so handlers see the claim already counted.
        if (AchievementRewarded != null) AchievementRewarded(id);

        // The result of this request is not checked here, so the true returned below reflects only
        // the local grant.
        GameOperations.RequestAchievementReward(id);

        return true;
    }

    #endregion

    #region USP MEMBERs
    #region AChievementsController
    private void Init_Achievements()
    {
    }

    private void Reset_Achievements()
    {
    }
#endregion

    #region AlertsController

    private void OnPrivateMessageReceivedAlert(GameMessage message)
    {
        // Every alert keeps only the text before the first '#' in a name. A name without '#' is
        // shown whole, and Split never returns an empty array, so [0] always exists.
        DisplayUtils.ShowPushAlert(message.SourceName.Split('#')[0] + " sent you a message.");
    }

    private void OnFriendRequestSentAlert(Friendship friend)
    {
        iPushAlert.ShowAlert("Friend request sent to " + friend.DisplayName.Split('#')[0] + "!");
    }

    private void OnFriendRequestFailedAlert(int accountId)
    {
        iPushAlert.ShowAlert("Friend request failed. Invalid friend code.");
    }

    private void OnFriendRequestReceivedAlert(Friendship friend)
    {
        iPushAlert.ShowAlert(friend.DisplayName.Split('#')[0] + " wants to be friends!");
    }

    private void OnFriendRequestAcceptedAlert(Friendship friend)
    {
        iPushAlert.ShowAlert("You are now friends with " + friend.DisplayName.Split('#')[0] + "!");
    }

    private void OnFriendRequestRejectedAlert(int accountId)
    {
        // The name comes from friendList, so a rejection from an account not in the list shows no
        // alert at all.
        if (!friendList.ContainsKey(accountId))
            return;

        iPushAlert.ShowAlert(friendList[accountId].DisplayName.Split('#')[0] + " rejected your friend request.");
    }

    private void OnFriendRequestCanceledAlert(int accountId)
    {
        iPushAlert.ShowAlert("Friend request canceled.");
    }

    private void OnFriendRemovedAlert(int accountId)
    {
        // As with rejections, the alert needs the departing friend's name from friendList. If the
        // entry is already gone when this handler runs, no alert is shown.
        if (!friendList.ContainsKey(accountId))
            return;

        iPushAlert.ShowAlert(friendList[accountId].DisplayName.Split('#')[0] + " removed from Friends.");
    }

    /// <summary>
    /// Online and offline changes are reported only for accounts in friendList. Any other id is
    /// ignored.
    /// </summary>
    private void OnFriendOnlineStatusChangedAlert(int accountId, bool isOnline)
    {
        if (!friendList.ContainsKey(accountId))
            return;

        if (isOnline)
            iPushAlert.ShowAlert(friendList[accountId].DisplayName.Split('#')[0] + " is now online!");
        else
            iPushAlert.ShowAlert(friendList[accountId].DisplayName.Split('#')[0] + " went offline.");
    }

    private void OnFriendIgnoredAlert(Friendship friend)
    {
        iPushAlert.ShowAlert(friend.DisplayName.Split('#')[0] + " is now being ignored.");
    }

    private void OnDailyGiftNotification(DailyGiftItem item)
    {
        iPushAlert.ShowAlert(item.SenderName.Split('#')[0] + " sent you a gift!");
    }

    /// <summary>
    /// These subscriptions must stay paired one for one with Reset_Alerts. Calling this twice
    /// without a reset would attach each handler twice and show every alert twice.
    /// </summary>
    private void Init_Alerts()
    {
        GameOperations.OnPrivateMessageReceived += OnPrivateMessageReceivedAlert;
        GameOperations.OnFriendRequestSent += OnFriendRequestSentAlert;
        GameOperations.OnFriendRequestFailed += OnFriendRequestFailedAlert;
        GameOperations.OnFriendRequestReceived += OnFriendRequestReceivedAlert;
        GameOperations.OnFriendRequestAccepted += OnFriendRequestAcceptedAlert;
        GameOperations.OnFriendRequestRejected += OnFriendRequestRejectedAlert;
        GameOperations.OnFriendRequestCanceled += OnFriendRequestCanceledAlert;
        GameOperations.OnFriendRemoved += OnFriendRemovedAlert;
        GameOperations.OnFriendOnlineStatusChanged += OnFriendOnlineStatusChangedAlert;
        GameOperations.OnFriendIgnored += OnFriendIgnoredAlert;
        GameOperations.OnDailyGiftNotification += OnDailyGiftNotification;
    }

    /// <summary>
    /// Removal works because each handler is an instance method of this same object, so the
    /// delegate equals the one added in Init_Alerts.
    /// </summary>
    private void Reset_Alerts()
    {
        GameOperations.OnPrivateMessageReceived -= OnPrivateMessageReceivedAlert;
        GameOperations.OnFriendRequestSent -= OnFriendRequestSentAlert;
        GameOperations.OnFriendRequestFailed -= OnFriendRequestFailedAlert;
        GameOperations.OnFriendRequestReceived -= OnFriendRequestReceivedAlert;
        GameOperations.OnFriendRequestAccepted -= OnFriendRequestAcceptedAlert;
        GameOperations.OnFriendRequestRejected -= OnFriendRequestRejectedAlert;
        GameOperations.OnFriendRequestCanceled -= OnFriendRequestCanceledAlert;
        GameOperations.OnFriendRemoved -= OnFriendRemovedAlert;
        GameOperations.OnFriendOnlineStatusChanged -= OnFriendOnlineStatusChangedAlert;
        GameOperations.OnFriendIgnored -= OnFriendIgnoredAlert;
        GameOperations.OnDailyGiftNotification -= OnDailyGiftNotification;
    }
#endregion

    #region AllianceController
    private void Init_Alliances()
    {

    }

    /// <summary>
    /// Only Alliance is cleared. The boost checks then report false until Alliance is set again.
    /// </summary>
    private void Reset_Alliances()
    {
        Debug.Log("Resetting Alliance Data");
        Alliance = null;
    }

    /// <summary>
    /// True while the alliance has the boost and its duration (minutes) has not run out.
    /// </summary>
    public static bool HasActiveAllianceBoost(int boostId)
    {
        // The checks run in this order so that a null Alliance or Boosts, or a missing key,
        // returns false before any dictionary is indexed.
        if (Alliance == null || Alliance.Boosts == null || !Alliance.Boosts.ContainsKey(boostId))
            return false;
        // A boost the alliance holds but that has no metadata entry counts as inactive, because
        // its duration is unknown.
        if (!GameMetadata.AllianceBoosts.ContainsKey(boostId))
            return false;
        // The duration is in minutes and the comparison is strict. A boost started at 12:00 with
        // Duration 30 is active until just before 12:30 and inactive at 12:30 exactly. Server time
        // is used rather than the device clock.
        return Alliance.Boosts[boostId].StartTime.AddMinutes(GameMetadata.AllianceBoosts[boostId].Duration) > ServerTime.Now;
    }
    #endregion

    #region AnalyticsController

    #region AnalyticStubs

    /// <summary>
    /// Each of these properties indexes account.AccountStats on every access, with no caching, so
    /// values follow the current statistics.
    /// </summary>
    public static int Analytic_TotalPvpWins { get { return account.AccountStats[AccountStatistics.PvpVictories]; } }
    public static int Analytic_FlawlessPvpVictories { get { return account.AccountStats[AccountStatistics.FlawlessPvpVictories]; } }
    public static int Analytic_TotalPvpBattles { get { return account.AccountStats[AccountStatistics.PvpBattles]; } }
    public static int Analytic_TotalPvpKnockouts { get { return account.AccountStats[AccountStatistics.PvpKnockouts]; } }
    public static int Analytic_TotalPvpTroopsLost { get { return account.AccountStats[AccountStatistics.PvpTroopsLost]; } }
    public static int Analytic_TotalPveKnockouts { get { return account.AccountStats[AccountStatistics.OtherKnockouts]; } }
    public static int Analytic_TotalPveTroopsLost { get { return account.AccountStats[AccountStatistics.PveTroopsLost]; } }
    public static int Analytic_OrbsCollected { get { return account.AccountStats[AccountStatistics.OrbsCollected]; } }
    public static int Analytic_GemsCollected { get { return account.AccountStats[AccountStatistics.GemsCollected]; } }
    public static int Analytic_GoldCollected { get { return account.AccountStats[AccountStatistics.GoldCollected]; } }
    public static int Analytic_GoldSpent { get { return account.AccountStats[AccountStatistics.GoldSpent]; } }
    public static int Analytic_OrbsSpent { get { return account.AccountStats[AccountStatistics.OrbsSpent]; } }
    public static int Analytic_GemsSpent { get { return account.AccountStats[AccountStatistics.GemsSpent]; } }
    public static int Analytic_UpgradePartsFound { get { return account.AccountStats[AccountStatistics.UpgradePartsFound]; } }
    public static int Analytic_BattleBoostsUsed { get { return account.AccountStats[AccountStatistics.BattleBoostsUsed]; } }
    public static int Analytic_LootBagsCollected { get { return account.AccountStats[AccountStatistics.LootBagsCollected]; } }
    public static int Analytic_GoldFromLootBags { get { return account.AccountStats[AccountStatistics.GoldFromLootBags]; } }
    public static int Analytic_ChestsGifted { get { return account.AccountStats[AccountStatistics.ChestsGifted]; } }
    public static int Analytic_ChestsReceived { get { return account.AccountStats[AccountStatistics.ChestsReceived]; } }
    public static int Analytic_HighestTrophyCount { get { return account.AccountStats[AccountStatistics.HigestTrophyCount]; } }
    public static int Analytic_FavoriteFighter
    {
        get
        {
            // Both values start at -1 so that any character with a deployment count of zero or
            // more replaces them on the first pass.
            int MostUsed = -1;
            int SquadMemberID = -1;

            foreach (CharacterData data in account._characterData.Values)
            {
                // The comparison is strict, so a tie goes to the character enumerated first. With
                // counts A=3, B=5 and C=5 in that order, B is returned.
                if (data.DeploymentCount > MostUsed)
                {
                    MostUsed = data.DeploymentCount;
                    SquadMemberID = data.CharacterID;
                }                    
            }
            // Returns -1 when there are no characters or when the highest deployment count is 0,
            // so a roster that has never deployed has no favorite.
            return MostUsed > 0 ? SquadMemberID : -1;
        }
    }
    /// <summary>
    /// This is the number of entries in Characters, not a separate counter.
    /// </summary>
    public static int Analytic_TroopsUnlocked { get { return Characters.Values.Count; } }
    #endregion

    #endregion

    #region BarracksController

    private static int confirmEquip_CharacterId = -1;
    private static int confirmEquip_ItemId = -1;
    private static int confirmEquip_ItemSlot = -1;

    #endregion
    #endregion

    #region MEMBERS
    
    public static bool HasReceivedChatLog;
    public static bool HasReceivedChatInbox;
    public static bool HasReceivedGiftChests;


    public static AccountData _acctData;
    public static Account _singleton;

    private TorlaNex.MightAndMayhem.Client.Models.SystemAnnouncement currentSystemAnnouncement = null;
    private Dictionary<int, int> TrainingLog = new Dictionary<int, int>();
    private Dictionary<int, int> CraftingEvents = new Dictionary<int, int>();

    private string currentAdBannerUrl = null;
    private Dictionary<string, GameMessage> systemMailbox = new Dictionary<string, GameMessage>();

    private List<LeaderboardAccountDataModel> cachedLeaderboardData_LocalPlayer = new List<LeaderboardAccountDataModel>();
    private List<LeaderboardAccountDataModel> cachedLeaderboardData_GlobalPlayer = new List<LeaderboardAccountDataModel>();
    private List<LeaderboardAccountDataModel> cachedLeaderboardData_LocalAlliance = new List<LeaderboardAccountDataModel>();
    private List<LeaderboardAccountDataModel> cachedLeaderboardData_GlobalAlliance = new List<LeaderboardAccountDataModel>();

    private Dictionary<long, ChatMessage> chatLog = new Dictionary<long, ChatMessage>();
    private Dictionary<string, GameMessage> chatInbox = new Dictionary<string, GameMessage>();
    private Dictionary<long, DailyGiftItem> giftChests = new Dictionary<long, DailyGiftItem>();
    /// <summary>
    /// Keyed by account id. The friend alert handlers look up display names here.
    /// </summary>
    private Dictionary<int, Friendship> friendList = new Dictionary<int, Friendship>();

    public static FriendRequestTypes ActiveFriendshipRequestType;
    #endregion

    #region MVC
    /// <summary>
    /// Each construction adds another set of instance handlers to the static GameOperations events,
    /// so a second Account would receive every notification twice.
    /// </summary>
    public Account()
    {
        //root binders
        GameOperations.OnAnnouncementReceived += OnAnnouncementReceived;
        GameOperations.OnSystemMessageReceived += OnSystemMessageReceived;
        GameOperations.OnSystemMailboxReceived += OnSystemMailboxReceived;
        GameOperations.OnSystemMessageOpened += OnSystemMessageOpened;
        GameOperations.OnAdBannerReceived += OnAdBannerReceived;
        GameOperations.OnEmailVerified += OnEmailVerified;
        GameOperations.OnChangeEmailSuccess += OnChangeEmailSuccess;
        GameOperations.OnForcedDisconnect += OnForcedDisconnect;
        GameOperations.OnConnectToFacebookSuccess += OnConnectToFacebookSuccess;
        GameOperations.OnSetDisplayNameCompleted += OnSetDisplayNameCompleted;

        // The Init_ methods run after the root bindings and before the requests below, so every
        // handler is attached before any response can arrive.
        Init_Achievements();
        Init_Analytics();
        Init_Barracks();
        Init_Shop();
        Init_Campaign();
        Init_Crafting();
        Init_CurrencyTransactions();
        Init_PvP();
        Init_Social();
        Init_Tutorial();
        Init_Alerts();
        Init_Dialogues();
        Init_WorldEvents();
        Init_DailyQuests();
        Init_Alliances();
        Init_EliteTournament();

        // These requests are sent last, so their replies reach handlers that are already
        // subscribed, such as OnAnnouncementReceived and OnSystemMailboxReceived.
        GameOperations.RequestSystemAnnouncement();
        GameOperations.RequestAdBanner();
        GameOperations.RequestGetSystemMailbox();
    }

    #endregion

    #region AlertsController

    /// <summary>
    /// Maps each dialogue to the callback that plays it.
    /// </summary>
    static Dictionary<Dialogues, Action> DialogueIndex = new Dictionary<Dialogues, Action>
    {
        { Dialogues.LordBot_1_Midmap, Dialogue_LordBot_1_Midmap },
        { Dialogues.LordBot_2_BattleStart, Dialogue_LordBot_2_BattleStart },
        { Dialogues.LordBot_3_MidBattle, Dialogue_LordBot_3_MidBattle },
        { Dialogues.LordBot_4_Defeated, Dialogue_LordBot_4_Defeated },
        { Dialogues.LordBot_5_PostChest, Dialogue_LordBot_5_PostChest },

        { Dialogues.Big_Chief_1_Midmap, Dialogue_Big_Chief_1_Midmap },
        { Dialogues.Big_Chief_2_BattleStart, Dialogue_Big_Chief_2_BattleStart },
        { Dialogues.Big_Chief_3_MidBattle, Dialogue_Big_Chief_3_MidBattle },
        { Dialogues.Big_Chief_4_Defeated, Dialogue_Big_Chief_4_Defeated },
        { Dialogues.Big_Chief_5_PostChest, Dialogue_Big_Chief_5_PostChest },
        { Dialogues.Big_Chief_6_MapEnter, Dialogue_Big_Chief_6_MapEnter },

        { Dialogues.Urmuk_1_Midmap, Dialogue_Urmuk_1_Midmap },
        { Dialogues.Urmuk_2_BattleStart, Dialogue_Urmuk_2_BattleStart },
        { Dialogues.Urmuk_3_MidBattle, Dialogue_Urmuk_3_MidBattle },
        { Dialogues.Urmuk_4_Defeated, Dialogue_Urmuk_4_Defeated },
        { Dialogues.Urmuk_5_PostChest, Dialogue_Urmuk_5_PostChest },
        { Dialogues.Urmuk_6_MapEnter, Dialogue_Urmuk_6_MapEnter },

        { Dialogues.Faceless_Knight_1_Midmap, Dialogue_Faceless_Knight_1_Midmap },
        { Dialogues.Faceless_Knight_2_BattleStart, Dialogue_Faceless_Knight_2_BattleStart },
        { Dialogues.Faceless_Knight_3_MidBattle, Dialogue_Faceless_Knight_3_MidBattle },
        { Dialogues.Faceless_Knight_4_Defeated, Dialogue_Faceless_Knight_4_Defeated },
        { Dialogues.Faceless_Knight_5_PostChest, Dialogue_Faceless_Knight_5_PostChest },
        { Dialogues.Faceless_Knight_6_MapEnter, Dialogue_Faceless_Knight_6_MapEnter },

        { Dialogues.Banditron_1_Midmap, Dialogue_Banditron_1_Midmap },
        { Dialogues.Banditron_2_BattleStart, Dialogue_Banditron_2_BattleStart },
        { Dialogues.Banditron_3_MidBattle, Dialogue_Banditron_3_MidBattle },
        { Dialogues.Banditron_4_Defeated, Dialogue_Banditron_4_Defeated },
        { Dialogues.Banditron_5_PostChest, Dialogue_Banditron_5_PostChest },
        { Dialogues.Banditron_6_MapEnter, Dialogue_Banditron_6_MapEnter },

        { Dialogues.KingDragon_1_Midmap, Dialogue_KingDragon_1_Midmap },
        { Dialogues.KingDragon_2_BattleStart, Dialogue_KingDragon_2_BattleStart },
        { Dialogues.KingDragon_3_MidBattle, Dialogue_KingDragon_3_MidBattle },
        { Dialogues.KingDragon_4_Defeated, Dialogue_KingDragon_4_Defeated },
        { Dialogues.KingDragon_5_PostChest, Dialogue_KingDragon_5_PostChest },
        { Dialogues.KingDragon_6_MapEnter, Dialogue_KingDragon_6_MapEnter },

        { Dialogues.QuestBot_1_Castle1, Dialogue_QuestBot_1_Castle1 },
        { Dialogues.QuestBot_2_Castle2, Dialogue_QuestBot_2_Castle2 },
        { Dialogues.QuestBot_3_Castle3, Dialogue_QuestBot_3_Castle3 },
        { Dialogues.QuestBot_4_Castle4, Dialogue_QuestBot_4_Castle4 },
        { Dialogues.QuestBot_5_Castle5, Dialogue_QuestBot_5_Castle5 },
        { Dialogues.QuestBot_6_Castle6, Dialogue_QuestBot_6_Castle6 },
        { Dialogues.QuestBot_7_Castle7, Dialogue_QuestBot_7_Castle7 },

        { Dialogues.WolfEvent_1_WorldMap, Dialogue_WolfEvent_1_WorldMap },
        { Dialogues.WolfEvent_2_FirstWaveStart, Dialogue_WolfEvent_2_FirstWaveStart },
        { Dialogues.WolfEvent_3_BattleStartRandom, Dialogue_WolfEvent_3_BattleStartRandom },
        { Dialogues.WolfEvent_4_PlayerDefeatRandom, Dialogue_WolfEvent_4_PlayerDefeatRandom },
        { Dialogues.WolfEvent_5_PlayerVictoryRandom, Dialogue_WolfEvent_5_PlayerVictoryRandom },

        { Dialogues.OrcEvent_1_WorldMap, Dialogue_OrcEvent_1_WorldMap },
        { Dialogues.OrcEvent_2_FirstWaveStart, Dialogue_OrcEvent_2_FirstWaveStart },
        { Dialogues.OrcEvent_3_BattleStartRandom, Dialogue_OrcEvent_3_BattleStartRandom },
        { Dialogues.OrcEvent_4_PlayerDefeatRandom, Dialogue_OrcEvent_4_PlayerDefeatRandom },
        { Dialogues.OrcEvent_5_PlayerVictoryRandom, Dialogue_OrcEvent_5_PlayerVictoryRandom },

        { Dialogues.RobotEvent_1_WorldMap, Dialogue_RobotEvent_1_WorldMap },
        { Dialogues.RobotEvent_2_FirstWaveStart, Dialogue_RobotEvent_2_FirstWaveStart },
        { Dialogues.RobotEvent_3_BattleStartRandom, Dialogue_RobotEvent_3_BattleStartRandom },
        { Dialogues.RobotEvent_4_PlayerDefeatRandom, Dialogue_RobotEvent_4_PlayerDefeatRandom },
        { Dialogues.RobotEvent_5_PlayerVictoryRandom, Dialogue_RobotEvent_5_PlayerVictoryRandom },

        { Dialogues.DragonEvent_1_WorldMap, Dialogue_DragonEvent_1_WorldMap },
        { Dialogues.DragonEvent_2_FirstWaveStart, Dialogue_DragonEvent_2_FirstWaveStart },
        { Dialogues.DragonEvent_3_BattleStartRandom, Dialogue_DragonEvent_3_BattleStartRandom },
        { Dialogues.DragonEvent_4_PlayerDefeatRandom, Dialogue_DragonEvent_4_PlayerDefeatRandom },
        { Dialogues.DragonEvent_5_PlayerVictoryRandom, Dialogue_DragonEvent_5_PlayerVictoryRandom }
    };

    static Action CachedCallback = null;
    #endregion

    private static int _fakeIdBase;

    /// <summary>
    /// Gameplay tips for the player.
    /// </summary>
    static string[] _tips = new string[]
    {
        "Press the Tab key to open the console. From there you can read logs of what you've done, view errors, and input commands.",
        "Type ListCommands into the console and press Enter to view a detailed list of all the available console commands and what they do.",
        "When reporting bugs, be sure to note the version number of the game at the bottom of the start menu.",
        "Use the Quick Bar panel on the right side of the screen to have quick access to important menus.",
        "The game will save your progress when you close your browser so no need to worry about losing anything between play sessions.",
        "Sometimes save files will be reset when major changes are made to the game. This is to keep people from playing the game with old data which may cause bugs that otherwise wouldn't exist.",
        "This game is a work in progress, any feedback is greatly appreciated!"
    };

}
