using ICSharpCode.SharpZipLib.Zip;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Auth;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.AppUtilities;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;
using ChestTypes = TorlaNex.MightAndMayhem.Client.Models.ChestTypes;

/// <summary>
/// All operations that are handled client side and the responses returned form the game server.
/// </summary>
public static class GameOperations
{
	static GameOperations ()
	{
		// This is the dispatch table from server op to handler. A null value means the op is known
		// but unhandled until RegisterOpHandler fills it. Several ops share one handler, such as
		// both battle result ops and both currency count ops.
		ServerOpMappings = new Dictionary<GameServerOps, ServerOperationHandler> {
			{ GameServerOps.SessionValidationCompleted, SessionValidationCompletedServerOp },
			{ GameServerOps.SessionEstablished, DeviceRegisteredServerOp },
			{ GameServerOps.SessionValidationFailed, SessionValidationFailedServerOp },
			{ GameServerOps.AccountAuthenticated, AccountAuthenticatedServerOp },
			{ GameServerOps.AccountAuthenticationFailed, AccountAuthenticationFailedServerOp },
			{ GameServerOps.AccountRegistered, AccountRegisteredServerOp },
			{ GameServerOps.AccountRegistrationFailed, AccountRegistrationFailedServerOp },
			{ GameServerOps.GameValidation, GameValidationServerOp },
			{ GameServerOps.SystemAnnoucementReceived, SystemAnnoucementReceivedServerOp },
			{ GameServerOps.SystemMessageReceived, SystemMessageReceivedServerOp },
			{ GameServerOps.SystemMailboxReceived, SystemMailboxReceivedServerOp },
			{ GameServerOps.SystemMessageOpened, null},
			{ GameServerOps.AdBannerReceived, null},
			{ GameServerOps.SetDisplayNameCompleted, SetDisplayNameCompletedServerOp},
			{ GameServerOps.EmailVerified, null},
			{ GameServerOps.ChangeEmailCompleted, null},
			{ GameServerOps.ResetPasswordCompleted, null},
			{ GameServerOps.ChangePasswordCompleted, null},
			{ GameServerOps.DailyRewardReceived, DailyRewardReceivedServerOp },
			{ GameServerOps.DailyQuestsReceived, DailyQuestsReceivedServerOp },
			{ GameServerOps.DailyQuestRewardReceived, DailyQuestRewardReceivedServerOp },
			{ GameServerOps.DailyQuestProgressModified, DailyQuestProgressModifiedServerOp},
			{ GameServerOps.ArenaQuestRewardReceived, ArenaQuestRewardReceivedServerOp},
			{ GameServerOps.AchievementProgressModified, AchievementProgressModified},
			{ GameServerOps.AchievementRewardReceived, null},
			{ GameServerOps.ActiveTitleModified, null },
			{ GameServerOps.TitleRemoved, null},
			{ GameServerOps.CharacterRemoved, null},
			{ GameServerOps.CharacterAdded, CharacterAddedServerOp },
			{ GameServerOps.CharacterModified, CharacterModifiedServerOp },
			{ GameServerOps.CharactersAccountBound, null},
			{ GameServerOps.ScoutResultsReceived, null},
			{ GameServerOps.BattleStarted, null},
			{ GameServerOps.MissionBattleResults, BattleResultsServerOp},
			{ GameServerOps.BattleAbilityActivated, null},
			{ GameServerOps.BattleAssetLoadCompleted, null},
			{ GameServerOps.GemsModified, GemsModifiedServerOp },
			{ GameServerOps.GoldModified, GoldModifiedServerOp },
			{ GameServerOps.OrbsModified, OrbsModifiedServerOp },
			{ GameServerOps.DustModified, DustModifiedServerOp },
			{ GameServerOps.PurchaseCompleted, null},
			{ GameServerOps.CurrencyCountsModified, CurrencyCountsModifiedServerOp},
			{ GameServerOps.CurrencyPurchaseInfoReceived, null},
			{ GameServerOps.CurrencyPurchaseCompleted, null},
			{ GameServerOps.TreasureChestReceived, TreasureChestReceivedServerop},
			{ GameServerOps.ItemCrateOpened, TreasureChestReceivedServerop},
			{ GameServerOps.ItemAdded, ItemAddedServerOp},
			{ GameServerOps.PurchaseStarted, OnPurchaseStartedServerOp },
			{ GameServerOps.PurchaseVerified, OnPurchaseVerifiedServerOp },
			{ GameServerOps.TokensModified, TokensModifiedServerOp },
			{ GameServerOps.ShopBundlePurchased, OnShopBundlePurchasedOp},
			{ GameServerOps.BattleStatsUpdate, null},
			{ GameServerOps.LeaderBoardDataReceived, OnLeaderBoardDataReceived },
			{ GameServerOps.TournamentInfo, OnTournamentInfoServerOp },
			{ GameServerOps.TrophiesModified, TrophiesModifiedServerOp },
			{ GameServerOps.RequestLeaderboardDataError, null },
			{ GameServerOps.ChatLogReceived, ChatLogReceviedServerOp},
			{ GameServerOps.ChatMessageReceived, ChatMessageReceivedServerOp},
			{ GameServerOps.ChatInboxReceived, ChatInboxReceivedServerOp},
			{ GameServerOps.PrivateMessageReceived, PrivateMessageReceivedServerOp},
			{ GameServerOps.PrivateMessageDeleted,  PrivateMessageDeletedServerOp},
			{ GameServerOps.PrivateMessageDeletedFailed,  null},
			{ GameServerOps.FriendRequestSent, FriendRequestSentServerOp},
			{ GameServerOps.FriendRequestReceived, FriendRequestReceivedServerOp},
			{ GameServerOps.FriendRequestAccepted, FriendRequestAcceptedServerOp},
			{ GameServerOps.DailyGiftsReceived, DailyGiftsReceivedServerOp},
			{ GameServerOps.DailyGiftNotification, DailyGiftNotificationServerOp},
			{ GameServerOps.DailyChestRedeemed, DailyChestRedeemedServerOp},
			{ GameServerOps.ReferAFriendRequestResponse, ReferAFriendRequestResponseServerOp},
			{ GameServerOps.FriendRequestRejected,  FriendRequestRejectedServerOp},
			{ GameServerOps.FriendRemoved, FriendRemovedServerOp},
			{ GameServerOps.FriendList, FriendListServerOp},
			{ GameServerOps.FriendOnlineStatusChanged, FriendOnlineServerOp},
			{ GameServerOps.FriendOfflineStatusChanged, FriendOfflineServerOp},
			{ GameServerOps.FriendRequestCanceled, FriendRequestCanceledServerOp},
			{ GameServerOps.FriendIgnored, FriendIgnoredServerOp},
			{ GameServerOps.FriendRequestFailed, FriendRequestFailedServerOp},
			{ GameServerOps.FriendStatsUpdated, FriendStatsUpdatedServerOp},
			{ GameServerOps.StartBattle, StartBattleServerOp },
			{ GameServerOps.BattleResults, BattleResultsServerOp },
			{ GameServerOps.MatchEnded, null },
			{ GameServerOps.BattleAbilityUsedAction,BattleAbilityUsedServerOp },
			{ GameServerOps.TerminateBattle,TerminateBattleOps },
			{ GameServerOps.EndRoundAction,EndRoundServerOp },
			{ GameServerOps.MatchForfeitAction,MatchForfeitServerOp },
			{ GameServerOps.ClientAssetLoadCompleted,AllBattleAssetsLoaded },
			{ GameServerOps.DuelRequestAction,DuelRequested },
			{ GameServerOps.DuelRequestRejected,DuelRequestRejected },
			{ GameServerOps.DuelRequestAccepted,DuelRequestAccepted },
			{ GameServerOps.BattleAbilityAnimationComplete,AllAnimationsCompleted },
			{ GameServerOps.DuelCanceled,DuelCanceled },
			{ GameServerOps.BattleCanceled,BattleCanceled },
			{ GameServerOps.EmoteAction,ReceiveEmote },
			{ GameServerOps.BeginTurnAction, BeginTurn },
            { GameServerOps.BeginRoundAction, BeginRound },
            { GameServerOps.NotifyRemoteAccountStatusUpdated, NotifyRemoteAccountStatusUpdatedServerOp },
			{ GameServerOps.EliteTournamentDataReceived, EliteTournamentEnteredServerOp },
			{ GameServerOps.EliteTournamentRewardReceived, EliteTournamentRewardReceivedServerOp },
			{ GameServerOps.DraftCharactersReceived, CharacterDraftOptionsReceivedServerOp },
			{ GameServerOps.AllianceListReceived, AllianceListReceivedServerOp },
			{ GameServerOps.AllianceDataReceived, AllianceDataReceivedServerOp },
            { GameServerOps.AllianceCreateAction, AllianceCreatedServerOp },
            { GameServerOps.AllianceApplicationReceived, AllianceMembershipRequestedServerOp },
			{ GameServerOps.AllianceApplicationAccepted, AllianceMembershipRequestAcceptedServerOp },
			{ GameServerOps.AllianceApplicationRejected, AllianceMembershipRequestRejectedServerOp },
			{ GameServerOps.AllianceMemberLoggedIn, AllianceMemberLoggedInServerOp },
			{ GameServerOps.AllianceMemberLoggedOff, AllianceMemberLoggedOffServerOp },
			{ GameServerOps.AllianceMemberAdded, AllianceMemberAddedServerOp },
			{ GameServerOps.AllianceMemberLeftAlliance, AllianceMemberLeftAllianceServerOp },
			{ GameServerOps.AllianceMemberPromoted, AllianceMemberPromotedServerOp },
			{ GameServerOps.AllianceMemberDemoted, AllianceMemberDemotedServerOp },
			{ GameServerOps.AllianceAnnouncementUpdated, AllianceAnnouncementReceivedServerOp},
			{ GameServerOps.AllianceChatLogModified, AllianceChatLogModifiedServerOp },
			{ GameServerOps.AllianceActivityLogModified, AllianceActivityLogModifiedServerOp },
			{ GameServerOps.AllianceGemStorageModified, AllianceGemStorageModifiedServerOp },
			{ GameServerOps.AllianceGoldStorageModified, AllianceGoldStorageModifiedServerOp },
			{ GameServerOps.AllianceLeaderboardDataReceived, AllianceLeaderboardDataServerOp },
			{ GameServerOps.AllianceRaidStarted, AllianceRaidStartedServerOp },
			{ GameServerOps.AllianceRaidCompleted, AllianceRaidCompletedServerOp },
			{ GameServerOps.AllianceRaidEncounterStarted, AllianceRaidEncounterStartedServerOp },
			{ GameServerOps.AllianceRaidEncounterCompleted, AllianceRaidEncounterCompletedServerOp },
			{ GameServerOps.AllianceRaidLogModified, AllianceRaidLogModifiedServerOp },
			{ GameServerOps.AllianceBoostActivated, AllianceBoostActivatedServerOp },
			{ GameServerOps.AllianceAchievementProgressModified, AllianceAchievementModifiedServerOp },
			{ GameServerOps.AllianceAchievementCompleted, AllianceAchievementModifiedServerOp },
			{ GameServerOps.AllianceLevelModified, AllianceLevelModifiedServerOp },
			{ GameServerOps.HackAllianceListReceived, HackAllianceListReceivedServerOp },
            { GameServerOps.GameMetadataLoad, GameMetadataLoadHandler },
            { GameServerOps.GameMetadataLoadFailed, null },
			{ GameServerOps.AccountDataLoad, AccountDataLoadHandler },
            { GameServerOps.AccountDataLoadFailed, null },
			{ GameServerOps.AccountCurrencyCountsModified, CurrencyCountsModifiedServerOp },
			{ GameServerOps.GameDataLoadFailed, null },
			{ GameServerOps.PurchaseReviveAndContinueSuccess, PurchaseReviveAndContinueSuccessServerOp },
			{ GameServerOps.PurchaseReviveAndContinueFailed, PurchaseReviveAndContinueFailedServerOp },
		};
	}

	public static int ExpectedClientVersion = 1;
    public static int ExpectedMetadataVersion = 1;
    public static byte[] ExpectedMetadataHash;

    public static Action OnEliteTournamentEnteredEvent;

	static int _cachedDailyQuestCounter = 0;

    static readonly object _mapLock = new object();
    public static Dictionary<GameServerOps, ServerOperationHandler> ServerOpMappings;

	#region Event Declarations (System Announcements)
	public static event System.Action<SystemAnnouncement> OnAnnouncementReceived;
	public static event System.Action<GameMessage> OnSystemMessageReceived;
	public static event System.Action<List<GameMessage>> OnSystemMailboxReceived;
	public static event System.Action<string> OnSystemMessageOpened;
	public static event System.Action<string, string> OnAdBannerReceived;
	#endregion

	#region Event Declarations (Login/Account Info)
	public static event System.Action OnEmailVerified;
	public static event System.Action OnChangeEmailSuccess;
	public static event System.Action OnForcedDisconnect;
	public static event System.Action OnConnectToFacebookSuccess;
	public static event System.Action<string> OnSetDisplayNameCompleted;
	#endregion

	#region Event Declarations (Alliances)
	public static event System.Action<List<AllianceListData>> OnAllianceListReceived;
	public static event System.Action OnAllianceDataReceived;
	public static event System.Action OnAllianceCreated;
	public static event System.Action OnAllianceGemStorageModified;
	public static event System.Action OnAllianceGoldStorageModified;
	public static event System.Action<AllianceMemberData> OnAllianceMemberLoggedIn;
	public static event System.Action<AllianceMemberData> OnAllianceMemberLoggedOff;
	public static event System.Action<AllianceMemberData> OnAllianceMemberAdded;
	public static event System.Action<AlliancePendingMemberData> OnAllianceMembershipRequested;
	public static event System.Action OnAllianceMembershipRequestSent;
	public static event System.Action OnAllianceMembershipRequestCanceled;
	public static event System.Action<AllianceMembershipAcceptanceModel> OnAllianceMembershipRequestAccepted;
	public static event System.Action<int> OnAllianceMembershipRequestRejected;
	public static event System.Action<int> OnAllianceMemberLeftAlliance;
	public static event System.Action<int> OnAllianceMemberPromoted;
	public static event System.Action<int> OnAllianceMemberDemoted;
	public static event System.Action OnAllianceAnnouncementReceived;
	public static event System.Action<ChatMessage> OnAllianceChatLogModified;
	public static event System.Action<AllianceLog> OnAllianceActivityLogModified;
	public static event System.Action<AllianceLog> OnAllianceRaidLogModified;
	public static event System.Action<List<AllianceListData>> OnAllianceLeaderboardReceived;
	public static event System.Action OnAllianceRaidStarted;
	public static event System.Action OnAllianceRaidCompleted;
	public static event System.Action OnAllianceRaidEncounterStarted;
	public static event System.Action OnAllianceRaidEncounterCompleted;
	public static event System.Action<int> OnAllianceBoostActivated;
	public static event System.Action<AllianceAchievementData> OnAllianceAchievementModified;

	#endregion 

	#region Event Declarations (Account Auth)
	public static event System.Action OnAccountAuthenticated;
	public static event System.Action<AccountServerResponseCode, string> OnAccountAuthenticationFailed;
	public static event System.Action OnAccountRegistered;
	public static event System.Action<AccountServerResponseCode, string> OnAccountRegistrationFailed;
	public static event System.Action OnSessionValidated;
	public static event System.Action OnSessionValidationFailed;
	public static event System.Action OnGameVersionMismatch;
	#endregion

	#region Event Declarations (Barracks/Character Data Events)
	public static event System.Action<int> OnCharacterAddedToBarracks;
	public static event System.Action<int> OnCharacterRemovedFromBarracks;
	public static event System.Action<int> OnUpgradeBarracksSuccess;
	public static event System.Action<int> OnCharacterModified;
	#endregion

    #region Event Declarations (Battle)
    public static event System.Action<BattleDataModel> OnBattleStarted;
    public static event System.Action<BattleResultsModel> OnBattleCompleted;
    public static event System.Action<UseBattleAbilityModel> OnAbilityActivated;
    #endregion

    #region Event Declarations (Currency)
    public static event System.Action<int> OnGoldModified;
	public static event System.Action<int> OnOrbsModified;
	public static event System.Action<int> OnGemsModified;
    public static event System.Action<int> OnDustModified;
    #endregion

    #region Event Declarations (Daily Quests)
    public static event System.Action<int> OnDailyQuestProgressModified;
	public static event System.Action<int> OnDailyQuestCompleted;
	public static event System.Action<int> OnDailyQuestRewardReceived;
	public static event System.Action OnDailyQuestsReceived;
	#endregion

	#region Event Declarations (AccountData)
	public static event System.Action OnAccountDataLoaded;
	public static event System.Action<int> OnRankModified;
	public static event System.Action<int> OnRatingModified;
    public static event System.Action<int> OnTrophiesModified;
	public static event System.Action<int> OnTitleRemoved;
	public static event System.Action<int> OnTitleActivated;
	#endregion

    #region Event Declarations (LeaderBoard Data)
    public static event System.Action<LeaderboardDataModel> OnLeaderboardDataReceived;
    public static event System.Action<LeaderboardDataModel> OnRequestLeaderboardDataError;
    public static event System.Action<LeaderboardAccountDataModel> OnTournamentInfoReceived;
    #endregion

    #region Event Declarations (Shop)
    public static event System.Action<OrderStatus> OnPurchaseStarted;
    public static event System.Action<OrderStatus> OnPurchaseVerified;
    #endregion

    #region Event Declarations (Chat)
    public static event System.Action<List<ChatMessage>> OnChatLogReceived;
    public static event System.Action<ChatMessage> OnChatMessageReceived;
    public static event System.Action OnChatMessageSent;
    public static event System.Action<List<GameMessage>> OnChatInboxReceived;
    public static event System.Action<GameMessage> OnPrivateMessageReceived;
    public static event System.Action OnPrivateMessageSent;
    public static event System.Action<int> OnPrivateMessageMarkedAsRead;
    public static event System.Action<String> OnPrivateMessageDeleted;
    #endregion

    #region Event Declaration (Friends)
    public static event System.Action<List<Friendship>> OnRequestFriendListReceived;
    public static event System.Action<Friendship> OnFriendRequestSent;
    public static event System.Action<int> OnFriendRequestFailed;
    public static event System.Action<Friendship> OnFriendRequestReceived;
    public static event System.Action<Friendship> OnFriendRequestAccepted;
    public static event System.Action<int> OnFriendRequestRejected;
    public static event System.Action<int> OnFriendRequestCanceled;
    public static event System.Action<int> OnFriendRemoved;
    public static event System.Action<int, bool> OnFriendOnlineStatusChanged;
    public static event System.Action OnReportAbuseSuccess;
    public static event System.Action<Friendship> OnFriendIgnored;
    public static event System.Action<FriendStatsInfo> OnFriendStatsUpdated;
    #endregion

    #region Event Declarations (Daily Gifts)
    public static event System.Action<List<DailyGiftItem>> OnDailyGiftsReceived;
    public static event System.Action<DailyGiftItem> OnDailyGiftNotification;
    #endregion

    #region Event Declarations (Tokens)
    public static event System.Action<int> OnEventTokensModified;

    #endregion

    /// <summary>
    /// Serializes an OP object
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static byte[] SerializeOp<T>(T obj)
    {
        return OpSerializer<T>.Serialize(obj);
    }

    /// <summary>
    /// Deserialize an OP object
    /// </summary>
    /// <param name="s">Data array.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T DeserializeOp<T>(byte[] s)
    {
        return OpSerializer<T>.Deserialize(s);
    }

	/// <summary>
	/// Will retrieve the current ad banner from the server
	/// </summary>
	public static void AdBannerReceivedServerOp(ServerOperationItemModel sOp)
	{
		if (OnAdBannerReceived != null) {
			KeyValuePair<string, string> data = DeserializeOp<KeyValuePair<string, string>>(sOp.data);
			OnAdBannerReceived(data.Key, data.Value);
		}
	}

	/// <summary>
	/// Returns the received system mailbox
	/// </summary>
	public static void SystemMailboxReceivedServerOp(ServerOperationItemModel sOp)
	{
		if (OnSystemMailboxReceived != null) {
			List<GameMessage> messages = DeserializeOp<List<GameMessage>> (sOp.data);
			OnSystemMailboxReceived (messages);
		}
	}

	/// <summary>
	/// Handles received system messages
	/// </summary>
	public static void SystemMessageReceivedServerOp(ServerOperationItemModel sOp)
	{
		if (OnSystemMessageReceived != null) {
			GameMessage message = DeserializeOp<GameMessage> (sOp.data);
			OnSystemMessageReceived (message);
		}
	}

	/// <summary>
	/// The display name the server set for the account.
	/// </summary>
	public static void SetDisplayNameCompletedServerOp(ServerOperationItemModel sOp)
	{
		if (OnSetDisplayNameCompleted != null) {
			OnSetDisplayNameCompleted(DeserializeOp<string>(sOp.data));
		}
	}

	/// <summary>
	/// Processes a request to return the systems announcement.
	/// </summary>
	public static void SystemAnnoucementReceivedServerOp(ServerOperationItemModel sOp)
	{
		if (OnAnnouncementReceived != null) {
			SystemAnnouncement ann = DeserializeOp<SystemAnnouncement> (sOp.data);
			OnAnnouncementReceived (ann);
		}
	}

	public static void RequestSystemAnnouncement()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SystemAnnouncementRequest,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests to retrieve the system mailbox from the server.
	/// </summary>
	public static void RequestGetSystemMailbox()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SystemMailboxRequest,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests to the server to mark the message with the given id as read.
	/// </summary>
	/// <param name="messageid">Messageid.</param>
	public static void RequestMarkSystemMessageAsRead(string messageid)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SystemMarkMessageAsRead,
			data = SerializeOp<string>(messageid),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to open the system mail message.
	/// </summary>
	/// <param name="messageid">Id of the message to open.</param>
	public static void RequestOpenSystemMessage(string messageid)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SystemMessageOpened,
			data = SerializeOp<string>(messageid),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Request to set the display name.
	/// </summary>
	public static void RequestSetDisplayName(string newName)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SetDisplayName,
			priority = GameOpPriorities.low,
			data = SerializeOp<string>(newName)
		};
		
		GameOperationsManager.EnqueueClient(op);

		// sync the facebook profile
		if (FB.IsLoggedIn && !AuthManager.IsRegistered) {
			BindSocialAccountRequest(SocialNetworkProviders.Facebook);
		}
	}
	
	public static void RequestChangeEmail(string newEmail)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ChangeEmail,
			priority = GameOpPriorities.low,
			data = SerializeOp<string>(newEmail)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void RequestResetPassword(string email)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ResetPassword,
			priority = GameOpPriorities.low,
			data = SerializeOp<string>(email)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void RequestChangePassword(string newPassword)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ChangePassword,
			priority = GameOpPriorities.low,
			data = SerializeOp<string>(newPassword)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestAdBanner()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AdBannerRequest,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void AddOrUpdateProfileItem(string key, string value)
	{
		KeyValuePair<string, string> p = new KeyValuePair<string, string>(key, value);
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ProfileItemAddOrUpdate,
			priority = GameOpPriorities.low,
			data = OpSerializer<KeyValuePair<string, string>>.Serialize(p)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void DeleteProfileItem(string key)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ProfileItemDelete,
			priority = GameOpPriorities.low,
			data = OpSerializer<string>.Serialize(key)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RegisterDialogueCompleted(int id)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DialogueCompleted,
			priority = GameOpPriorities.low,
			data = OpSerializer<int>.Serialize(id)
        };

        GameOperationsManager.EnqueueClient(op);        
    }

	/// <summary>
	/// process the account achievement progress modify server operation
	/// </summary>
	/// <param name="sop"></param>
	public static void AchievementProgressModified(ServerOperationItemModel sop)
	{
		AchievementData data = OpSerializer<AchievementData>.Deserialize(sop.data);
		if (data != null) {
            Account.UpdateAchievementProgress(data.AcheivementID, data.Progress);
        }
	}

	/// <summary>
	/// request achievement reward 
	/// </summary>
	/// <param name="achievementId"></param>
	public static void RequestAchievementReward(int achievementId)
	{
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.AchievementRewardRequested,
            data = OpSerializer<int>.Serialize(achievementId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);		
	}

	/// <summary>
	/// handle received alliance list
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceListReceivedServerOp(ServerOperationItemModel sop)
	{
		// receive the alliance list here
		List<AllianceListData> allianceList = OpSerializer<List<AllianceListData>>.Deserialize(sop.data);

		// alert event received. 
		if (OnAllianceListReceived != null) {
			OnAllianceListReceived(allianceList);
		}
	}

	/// <summary>
	/// handle received alliance data
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceDataReceivedServerOp(ServerOperationItemModel sop)
	{
		// receive the data here
		AllianceData alliance = OpSerializer<AllianceData>.Deserialize(sop.data);

		// A null payload leaves the current alliance in place. Otherwise the object is replaced
		// and initialized before listeners run.
		if (alliance == null) {
			return;
		}

		// set alliance info onto client here
		Account.Alliance = alliance;
        Account.Alliance.Init();

		// notify event
		if (OnAllianceDataReceived != null) {
			OnAllianceDataReceived();
		}
	}

	/// <summary>
	/// informs the client that an alliance was created successfully
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceCreatedServerOp(ServerOperationItemModel sop)
	{
		// receive the data here
		AllianceData alliance = OpSerializer<AllianceData>.Deserialize(sop.data);

		if (alliance == null) {
			return;
		}

		// set alliance info onto client here
		Account.Alliance = alliance;
        Account.Alliance.Init();

		// notify event
		if (OnAllianceCreated != null) {
			OnAllianceCreated();
		}
	}

	/// <summary>
	/// informs the client that an alliance gem storage has been modified
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceGemStorageModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// set new amount on client
		Account.Alliance.StoredGems = OpSerializer<int>.Deserialize(sop.data);

		// notify event
		if (OnAllianceGemStorageModified != null) {
			OnAllianceGemStorageModified();
		}
	}

	/// <summary>
	/// informs the client that an alliance gold storage has been modified
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceGoldStorageModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		// set new amount on client
		Account.Alliance.StoredGold = OpSerializer<int>.Deserialize(sop.data);
		
		// notify event
		if (OnAllianceGoldStorageModified != null) {
			OnAllianceGoldStorageModified();
		}
	}

	/// <summary>
	/// informs the client that an alliance boost was activated
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceBoostActivatedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// the boost runs from its start time (Account.HasActiveAllianceBoost)
		AllianceBoostData boost = OpSerializer<AllianceBoostData>.Deserialize(sop.data);
		Account.Alliance.Boosts[boost.Id] = boost;

		// notify event
		if (OnAllianceBoostActivated != null) {
			OnAllianceBoostActivated(boost.Id);
		}
	}

	/// <summary>
	/// informs the client of an alliance achievement's progress, or that its reward was collected
	/// (completed)
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceAchievementModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		AllianceAchievementData achievement = OpSerializer<AllianceAchievementData>.Deserialize(sop.data);
		Account.Alliance.Achievements[achievement.Id] = achievement;
		if (achievement.HasCompleted && GameMetadata.AllianceAchievements.ContainsKey(achievement.Id)) {
			AllianceAchievement data = GameMetadata.AllianceAchievements[achievement.Id];
			iPushAlert.ShowAlert(string.Format("{0} completed: {1}{2} to the Vault!", data.Name, DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gems), data.Reward));
		}

		// notify event
		if (OnAllianceAchievementModified != null) {
			OnAllianceAchievementModified(achievement);
		}
	}

	/// <summary>
	/// informs the client that the alliance's level has risen
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceLevelModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		Account.Alliance.Level = OpSerializer<int>.Deserialize(sop.data);
		iPushAlert.ShowAlert(string.Format("{0} is now level {1}!", Account.Alliance.Name, Account.Alliance.Level));
	}

	/// <summary>
	/// receives data from the server that an alliance member is logged in
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMemberLoggedInServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// receive the user data here
		AllianceMemberData memberData = OpSerializer<AllianceMemberData>.Deserialize(sop.data);

		if (memberData == null) {
			return;
		}

		// add member to list
		if (Account.Alliance.Members.ContainsKey(memberData.AccountId)) {
			Account.Alliance.Members[memberData.AccountId] = memberData;
		}
		else {
			Account.Alliance.Members.Add(memberData.AccountId, memberData);
		}
		
		// notify event
		if (OnAllianceMemberLoggedIn != null) {
			OnAllianceMemberLoggedIn(memberData);
		}
	}

	/// <summary>
	/// receives data from the server that an alliance member is logged off
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMemberLoggedOffServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// receive the user data here
		AllianceMemberData memberData = OpSerializer<AllianceMemberData>.Deserialize(sop.data);

		if (memberData == null) {
			return;
		}

		// add member to list
		if (Account.Alliance.Members.ContainsKey(memberData.AccountId)) {
			Account.Alliance.Members[memberData.AccountId] = memberData;
		}
		else {
			Account.Alliance.Members.Add(memberData.AccountId, memberData);
		}
		
		// notify event
		if (OnAllianceMemberLoggedOff != null) {
			OnAllianceMemberLoggedOff(memberData);
		}
	}

	/// <summary>
	/// receives data from the server that a new member has been added to the alliance
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMemberAddedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// receive the user data here
		AllianceMemberData memberData = OpSerializer<AllianceMemberData>.Deserialize(sop.data);

		if (memberData == null) {
			return;
		}

		// add member to list
		if (Account.Alliance.Members.ContainsKey(memberData.AccountId)) {
			Account.Alliance.Members[memberData.AccountId] = memberData;
		}
		else {
			Account.Alliance.Members.Add(memberData.AccountId, memberData);
		}

        // show alert for other players, the screen is already updated for the
        // player that was accepted because the server operation accepting then
        // handles that event. Adding the player to the server list includes all
        // the information needed on the screen to be accurate without round tripping
        if (memberData.AccountId != Account.AccountID) {
            iPushAlert.ShowAlert(string.Format("{0} has joined the alliance!", memberData.Name));
        }

		// notify event
		if (OnAllianceMemberAdded != null) {
			OnAllianceMemberAdded(memberData);
		}
	}

	/// <summary>
	/// receives data from the server that a new alliance member + request have been added
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMembershipRequestedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// receive the user data here
		AlliancePendingMemberData memberData = OpSerializer<AlliancePendingMemberData>.Deserialize(sop.data);

		if (memberData == null) {
			return;
		}

		// add member to list
		if (Account.Alliance.PendingMembers.ContainsKey(memberData.AccountId)) {
			Account.Alliance.PendingMembers[memberData.AccountId] = memberData;
		}
		else {
			Account.Alliance.PendingMembers.Add(memberData.AccountId, memberData);
		}

		// notify event
		if (OnAllianceMembershipRequested != null) {
			OnAllianceMembershipRequested(memberData);
		}
	}

	/// <summary>
	/// receives data from the server that an alliance membership request has been accepted
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMembershipRequestAcceptedServerOp(ServerOperationItemModel sop)
	{
		// receive the user data here
		AllianceMembershipAcceptanceModel data = OpSerializer<AllianceMembershipAcceptanceModel>.Deserialize(sop.data);

		// A null alliance means this client is not yet a member, so only an acceptance naming our
		// own account changes state. With a non-null alliance the op concerns another applicant,
		// whose pending entry is removed.
		if (Account.Alliance == null) {
			// if the alliance is null, then we were accepted, not anyone else
			// if account is null, return failure
			if (Account.account == null) {
				return;
			}

			// if new member is us, set alliance guid
			if (data.AccountId == Account.AccountID) {
				Account.account.AllianceGuid  = data.AllianceGuid;
				Account.account.PendingAllianceId = 0;

                // show alert for player that was accepted, other players get the standard
                // alliance joined alert via the processing of the member added server op
                // (so that it's only displayed a single time)
                iPushAlert.ShowAlert(string.Format("You have joined {0}!", data.AllianceName));
			}
		}

		// remove pending member info
		else if (Account.Alliance.PendingMembers.ContainsKey(data.AccountId)) {
			Account.Alliance.PendingMembers.Remove(data.AccountId);
		}

		// notify event
		if (OnAllianceMembershipRequestAccepted != null) {
			OnAllianceMembershipRequestAccepted(data);
		}
	}

	/// <summary>
	/// receives data from the server that an alliance membership request has been rejected
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMembershipRequestRejectedServerOp(ServerOperationItemModel sop)
	{
		// receive the user data here
		int accountId = OpSerializer<int>.Deserialize(sop.data);
		
		// This mirrors the acceptance handler. With no alliance, only a rejection of our own
		// account clears the pending ID. Otherwise the applicant is dropped from the pending list.
		if (Account.Alliance == null) {
			// if the alliance is null, then we were rejected, not anyone else
			// if account is null, return failure
			if (Account.account == null) {
				return;
			}
			
			// if our membership is rejected, alert the user
			if (accountId == Account.AccountID) {
				Account.account.PendingAllianceId = 0;
                iPushAlert.ShowAlert("Your Alliance membership request was rejected.");
            }
		}

		// remove pending membership info for other member in the alliance
		else if (Account.Alliance.PendingMembers.ContainsKey(accountId)) {
			Account.Alliance.PendingMembers.Remove(accountId);
		}
		
		// notify event
		if (OnAllianceMembershipRequestRejected != null) {
			OnAllianceMembershipRequestRejected(accountId);
		}
	}

	/// <summary>
	/// receives data about the member that just left the alliance
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMemberLeftAllianceServerOp(ServerOperationItemModel sop)
	{
		// alliance required in all scenarios here
		if (Account.Alliance == null) {
			return;
		}
		
		// receive the memberid here
		int memberId = OpSerializer<int>.Deserialize(sop.data);

		// When the ID is our own, all local alliance fields are reset. Members of another player
		// are removed only if present, and the name is read before Remove for the alert.
		if (memberId == Account.AccountID) {
			// we were removed, clear out the alliance details
			Account.Alliance = null;
			Account.account.AllianceGuid = Guid.Empty;
			Account.account.PendingAllianceId = 0;

			// alert user
            iPushAlert.ShowAlert("You were removed from your alliance.");
        }

		// the kicked member was not us, lets remove them from the list
		else if (Account.Alliance.Members.ContainsKey(memberId)) {
            iPushAlert.ShowAlert(string.Format("{0} has left the alliance.", Account.Alliance.Members[memberId].Name));
			Account.Alliance.Members.Remove(memberId);
		}
		
		// notify event
		if (OnAllianceMemberLeftAlliance != null) {
			OnAllianceMemberLeftAlliance(memberId);
		}
	}

	/// <summary>
	/// receives data about a member that was just promoted
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMemberPromotedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		// receive the accountId of the promoted member
		int id = OpSerializer<int>.Deserialize(sop.data);
		
		if (Account.Alliance.Members.ContainsKey(id)) {
			// alliance rank list
			// 0 - member, 1 - officer, 2 - leader
			
			// promote member 0 -> officer
			if (Account.Alliance.Members[id].Rank == AllianceRanks.Member) {
				Account.Alliance.Members[id].Rank = AllianceRanks.Officer;
				// Only our own promotion to officer gets a personal alert. A new leader is
				// announced to everyone. The rank shown is read after the change.
				if (id == Account.AccountID) {
					iPushAlert.ShowAlert(string.Format("You were promoted to {0} of {1}!", Account.Alliance.Members[id].Rank.ToString(), Account.Alliance.Name));
				}
			} 

			// promote officer to leader
			else if (Account.Alliance.Members[id].Rank == AllianceRanks.Officer) {
				Account.Alliance.Members[id].Rank = AllianceRanks.Leader;
				iPushAlert.ShowAlert(string.Format("{0} is now the leader of {1}!", Account.Alliance.Members[id].Name, Account.Alliance.Name));
			}
		}
		
		// notify event
		if (OnAllianceMemberPromoted != null) {
			OnAllianceMemberPromoted(id);
		}
	}

	/// <summary>
	/// receives data about a member that was just demoted
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceMemberDemotedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		// receive the accountId of the demoted member
		int id = OpSerializer<int>.Deserialize(sop.data);
		
		if (Account.Alliance.Members.ContainsKey(id)) {
			// alliance rank list
			// 0 - member, 1 - officer, 2 - leader

			// demote leader to officer
			if (Account.Alliance.Members[id].Rank == AllianceRanks.Leader) {
				Account.Alliance.Members[id].Rank = AllianceRanks.Officer;
			}
			
			// demote officer to member
			else if (Account.Alliance.Members[id].Rank == AllianceRanks.Officer) {
				Account.Alliance.Members[id].Rank = AllianceRanks.Member;
			}

			// if the demoted member is me, alert me
			if (id == Account.AccountID) {
				iPushAlert.ShowAlert(string.Format("You were demoted to {0} of {1}.", Account.Alliance.Members[id].Rank.ToString(), Account.Alliance.Name));
			}
		}
		
		// notify event
		if (OnAllianceMemberDemoted != null) {
			OnAllianceMemberDemoted(id);
		}
	}

	/// <summary>
	/// receives the updated alliance announcement
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceAnnouncementReceivedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		string[] data = OpSerializer<string[]>.Deserialize(sop.data);
		string title = string.Empty;
		string message = string.Empty;
		// The payload must be exactly two strings, title then message, to match
		// EditAllianceAnnouncement. Any other shape is ignored without an alert.
		if (data == null || data.Length != 2) {
			return;
		}

		title = data[0];
		message = data[1];
		
		Account.Alliance.AnnouncementTitle = title;
		Account.Alliance.AnnouncementMessage = message;

        iPushAlert.ShowAlert("Alliance announcement updated!");

		// notify event
		if (OnAllianceAnnouncementReceived != null) {
			OnAllianceAnnouncementReceived();
		}
	}

	/// <summary>
	/// receives data about a chat message 
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceChatLogModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		ChatMessage message = OpSerializer<ChatMessage>.Deserialize(sop.data);

		if (message == null) {
			return;
		}

		// add new message to list
		Account.Alliance.ChatLog.Add(message);

		// notify event
		if (OnAllianceChatLogModified != null) {
			OnAllianceChatLogModified(message);
		}
	}

	/// <summary>
	/// receives data about an alliance activity log entry
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceActivityLogModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		AllianceLog message = OpSerializer<AllianceLog>.Deserialize(sop.data);
		
		if (message == null) {
			return;
		}
		
		// add new message to list
		Account.Alliance.ActivityLog.Add(message);
		
		// notify event
		if (OnAllianceActivityLogModified != null) {
			OnAllianceActivityLogModified(message);
		}
	}

	/// <summary>
	/// receives data about an alliance raid log entry
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceRaidLogModifiedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		AllianceLog message = OpSerializer<AllianceLog>.Deserialize(sop.data);
		
		if (message == null) {
			return;
		}
		
		// add new message to list
		Account.Alliance.RaidLog.Add(message);
		
		// notify event
		if (OnAllianceRaidLogModified != null) {
			OnAllianceRaidLogModified(message);
		}
	}

	/// <summary>
	/// receives data about a changes to the alliance leaderboard
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceLeaderboardDataServerOp(ServerOperationItemModel sop)
	{
		// receive the data here
		List<AllianceListData> alliances = OpSerializer<List<AllianceListData>>.Deserialize(sop.data);
		
		if (alliances == null) {
			return;
		}

		// notify event
		if (OnAllianceLeaderboardReceived != null) {
			OnAllianceLeaderboardReceived(alliances);
		}
	}

	/// <summary>
	/// receives data about a newly started alliance raid
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceRaidStartedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		// A null payload here sets ActiveRaid to null and still raises the started event.
		AllianceRaidData active = OpSerializer<AllianceRaidData>.Deserialize(sop.data);

		// set the active raid
		Account.Alliance.ActiveRaid = active;

		// notify event
		if (OnAllianceRaidStarted != null) {
			OnAllianceRaidStarted();
		}
	}

	/// <summary>
	/// receives data about a completed alliance raid
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceRaidCompletedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// ensure raid exists
		if (Account.Alliance.ActiveRaid == null) {
			return;
		}
		
		// clear active raid
		Account.Alliance.ActiveRaid = null;

		// notify event
		if (OnAllianceRaidCompleted != null) {
			OnAllianceRaidCompleted();
		}
	}

	/// <summary>
	/// receives data about a newly started encounter
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceRaidEncounterStartedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}
		
		AllianceRaidData active = OpSerializer<AllianceRaidData>.Deserialize(sop.data);
		
		// set the active raid
		Account.Alliance.ActiveRaid = active;
		
		// notify event
		if (OnAllianceRaidEncounterStarted != null) {
			OnAllianceRaidEncounterStarted();
		}
	}

	/// <summary>
	/// receives data about a completed alliance raid encounter
	/// </summary>
	/// <param name="sop"></param>
	public static void AllianceRaidEncounterCompletedServerOp(ServerOperationItemModel sop)
	{
		// ensure alliance instance is available or return
		if (Account.Alliance == null) {
			return;
		}

		// increment stage
		Account.Alliance.ActiveRaid.CurrentStage++;

		// get raid
		AllianceRaid raid = GameMetadata.AllianceRaids[Account.Alliance.ActiveRaid.Id];

		// if there are more encounters
		if (raid.Encounters.Any(i => GameMetadata.AllianceRaidEncounters[i].ProgressionOrder == Account.Alliance.ActiveRaid.CurrentStage)) {
			// clear active encounter
			Account.Alliance.ActiveRaid.ActiveEncounter = null;
		}
		// this was the last encounter
		else {
			// clear active raid
			Account.Alliance.ActiveRaid = null;
		}

		// notify event
		if (OnAllianceRaidEncounterCompleted != null) {
			OnAllianceRaidEncounterCompleted();
		}
	}

	/// <summary>
	/// requests the alliance list from the server
	/// </summary>
	public static void RequestAllianceList(string filter)
	{
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.AllianceListRequested,
            data = OpSerializer<string>.Serialize(filter),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests the top alliances from the server
	/// </summary>
	public static void RequestAllianceLeaderboard(LeaderboardTypes type)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceLeaderboardRequested,
			data = OpSerializer<LeaderboardTypes>.Serialize(type),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests the alliance data from the server
	/// </summary>
	public static void RequestAllianceData()
	{
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.AllianceDataRequested,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests the alliance creation from the server
	/// </summary>
	/// <param name="model"></param>
	public static void RequestCreateAlliance(NewAllianceModel model)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceCreated,
			data = OpSerializer<NewAllianceModel>.Serialize(model),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests submission to an alliance
	/// </summary>
	/// <param name="model"></param>
	public static void RequestAllianceMembership(AllianceMembershipRequestModel model)
	{
		// prevent multiple applications
		Account.account.PendingAllianceId = model.AllianceId;

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceApplicationSubmitted,
			data = OpSerializer<AllianceMembershipRequestModel>.Serialize(model),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	

		// notify event
		if (OnAllianceMembershipRequestSent != null) {
			OnAllianceMembershipRequestSent();
		}
	}

	/// <summary>
	/// requests cancelation of an alliance membership request
	/// </summary>
	public static void RequestCancelAllianceMembershipRequest()
	{
		// allow the player to send another request
		Account.account.PendingAllianceId = 0;

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceApplicationCanceled,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);

		// notify event
		if (OnAllianceMembershipRequestCanceled != null) {
			OnAllianceMembershipRequestCanceled();
		}
	}

	/// <summary>
	/// requests acceptance of an alliance membership request
	/// </summary>
	/// <param name="accountId"></param>
	public static void RequestAcceptAllianceMembershipRequest(int accountId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceApplicationAccepted,
			data = OpSerializer<int>.Serialize(accountId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests rejection of an alliance membership request
	/// </summary>
	/// <param name="accountId"></param>
	public static void RequestRejectAllianceMembershipRequest(int accountId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceApplicationRejected,
			data = OpSerializer<int>.Serialize(accountId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests current member to leave their alliance
	/// </summary>
	public static void RequestLeaveAlliance()
	{
		// just null out anything we have related to alliances
		Account.Alliance = null;
        Account.account.AllianceGuid = Guid.Empty;
        Account.account.PendingAllianceId = 0;

        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.AllianceLeft,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);

		MainMenu.Show();
    }

	/// <summary>
	/// requests promotion of an alliance member (leader only)
	/// </summary>
	/// <param name="memberId"></param>
	public static void RequestPromoteAllianceMember(int memberId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceMemberPromoted,
			data = OpSerializer<int>.Serialize(memberId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}
	
	/// <summary>
	/// requests demotion of an alliance member (leader only)
	/// </summary>
	/// <param name="memberId"></param>
	public static void RequestDemoteAllianceMember(int memberId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceMemberDemoted,
			data = OpSerializer<int>.Serialize(memberId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests kick of an alliance member
	/// officers can kick members
	/// leaders can kick anyone
	/// </summary>
	/// <param name="memberId"></param>
	public static void RequestKickAllianceMember(int memberId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceMemberRemoved,
			data = OpSerializer<int>.Serialize(memberId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// requests the server to send a chat message to the alliance
	/// </summary>
	/// <param name="message"></param>
	public static void SubmitAllianceChatMessage(string message)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceChatMessageReceived,
			data = OpSerializer<string>.Serialize(message),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// requests the server to update the alliance announcement
	/// </summary>
	/// <param name="title"></param>
	/// <param name="message"></param>
	public static void EditAllianceAnnouncement(string title, string message)
	{
		// The array is title then message, which AllianceAnnouncementReceivedServerOp reads back
		// by index.
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceAnnouncementEdited,
			data = OpSerializer<string[]>.Serialize(new string[] {title, message}),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);	
	}

	/// <summary>
	/// request deposit of gems into the alliance storage
	/// </summary>
	/// <param name="amount"></param>
	public static void RequestAllianceGemDeposit(int amount)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceGemDepositRequested,
			data = OpSerializer<int>.Serialize(amount),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request deposit of gold into the alliance storage
	/// </summary>
	/// <param name="amount"></param>
	public static void RequestAllianceGoldDeposit(int amount)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceGoldDepositRequested,
			data = OpSerializer<int>.Serialize(amount),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request purchase of an alliance boost with the alliance's stored gems
	/// </summary>
	/// <param name="boostId"></param>
	public static void RequestPurchaseAllianceBoost(int boostId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.RequestPurchaseAllianceBoost,
			data = OpSerializer<int>.Serialize(boostId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request the reward of an alliance achievement whose goal was reached
	/// </summary>
	/// <param name="achievementId"></param>
	public static void RequestAllianceReward(int achievementId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.RequestAllianceReward,
			data = OpSerializer<int>.Serialize(achievementId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request the alliance's upgrade to its next level with the alliance's stored gold
	/// </summary>
	public static void RequestPurchaseAllianceUpgrade()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.RequestPurchaseAllianceUpgrade,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request beginning of alliance raid
	/// </summary>
	/// <param name="raidId"></param>
	public static void RequestBeginAllianceRaid(int raidId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceRaidStarted,
			data = OpSerializer<int>.Serialize(raidId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request beginning of the next alliance raid encounter
	/// </summary>
	public static void RequestBeginNextAllianceRaidEncounter()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceRaidEncounterStarted,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// request beginning of alliance raid encounter battle
	/// </summary>
	/// <param name="characterIds"></param>
	/// <param name="BattleBoostID"></param>
	/// <param name="role">None but where the player picked a team role.</param>
	public static void RequestStartAllianceRaidEncounterBattle(List<int> characterIds, int BattleBoostID = -1, TeamRoles role = TeamRoles.None)
	{
		StartBattleRequestModel model = new StartBattleRequestModel {
			BattleType = BattleTypes.Raid,
			BattleBoostID = BattleBoostID,
			Role = role,
            Team = characterIds
		};
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.AllianceRaidEncounterBattle,
			priority = GameOpPriorities.medium,
			data = OpSerializer<StartBattleRequestModel>.Serialize(model)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// RequestStartAllianceRaidEncounterBattle for owned characters named by guid (mapped to their
	/// character ids), in the given team role.
	/// </summary>
	public static void RequestStartAllianceRaidEncounterBattle(List<Guid> characterGuids, int BattleBoostID, TeamRoles role)
	{
		RequestStartAllianceRaidEncounterBattle(CharacterIds(characterGuids), BattleBoostID, role);
	}

	/// <summary>
	/// Handler for server response from validation request.
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void GameValidationServerOp(ServerOperationItemModel sop)
	{
		var response = OpSerializer<ValidateGameResponseModel>.Deserialize(sop.data);
		// The expected versions and hash are stored before the offline check, so they are set even
		// during maintenance. The hash is copied only when the server supplies one, and otherwise
		// the previous value stays.
		ExpectedClientVersion = response.GameVersion;
        ExpectedMetadataVersion = response.MetadataVersion;
        if (response.MetadataHash != null) {
            ExpectedMetadataHash = new byte[response.MetadataHash.Length];
            response.MetadataHash.CopyTo(ExpectedMetadataHash, 0);
        }
		
		if (response.SystemOffline) {
			ModalSystemMaintenance.Show();
		}
		else {
			// The stored version starts at 0, so the first validation always differs from any
			// nonzero server version and clears the cache.
			if (!PlayerPrefs.HasKey ("GameVersion")) {
				PlayerPrefs.SetInt ("GameVersion", 0);
			}
			if (PlayerPrefs.GetInt ("GameVersion") != response.GameVersion) {
				// The asset cache is cleared whenever the server's game version differs from the
				// last one seen, and then the new version is stored.
				Caching.CleanCache();
				PlayerPrefs.SetInt ("GameVersion", response.GameVersion);
			}

			// Show update modal if we're out of date
			if (response.GameVersion > ManagerInit.GameVersionCode) {
				ModalOutdatedApp.Show();
			}
			else {
				AuthManager.StartPlayerAuthentication();
			}
		}
	}

	/// <summary>
	/// Handler for server response for authenticating with game server for an existing account.
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void AccountAuthenticatedServerOp(ServerOperationItemModel sop)
	{
		var response = OpSerializer<AuthSessionResponseModel>.Deserialize(sop.data);
		
		// An empty session GUID counts as failure, even in a success op, and moves the game to the
		// fatal state.
		if (response.SessionGuid != Guid.Empty){
			
			AuthManager.SetAuthSessionInfo(response);
			if (OnAccountAuthenticated != null) {
				OnAccountAuthenticated();
			}
			Game.TransitionGameState(GameRunningState.GameMetadataLoad);
		}
		else{
			Game.TransitionGameState(GameRunningState.FatalException);					
		}
	}

	/// <summary>
	/// Handler for server response for a failed authentication with the game server.
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void AccountAuthenticationFailedServerOp(ServerOperationItemModel sop)
	{
		// Without any listener, an authentication failure wipes local device data and restarts
		// device registration. With a listener, it only reports the error. A blank or whitespace
		// message becomes "Login Failed".
		if (OnAccountAuthenticationFailed != null) {
			var response = OpSerializer<AuthErrorResponseModel>.Deserialize(sop.data);
			// A message that is null, empty or only whitespace counts as no message.
			bool noMessage = string.IsNullOrEmpty(response.ResponseMessage) || response.ResponseMessage.Trim().Length == 0;
			OnAccountAuthenticationFailed(response.ErrorCode, noMessage ? "Login Failed" : response.ResponseMessage);
		} else {
			AuthManager.WipeDevData();
			Game.TransitionGameState(GameRunningState.DeviceRegistration);
		}
	}
	
    /// <summary>
    /// Handler for server response for registering an existing user with game server .
    /// </summary>
    /// <param name="sop">Sop.</param>
    public static void AccountRegisteredServerOp (ServerOperationItemModel sop)
    {
        AuthSessionResponseModel response = OpSerializer<AuthSessionResponseModel>.Deserialize (sop.data);
		
        if (response.SessionGuid != Guid.Empty) {
            AuthManager.SetAuthSessionInfo (response);
			
            if (OnAccountRegistered != null) {
                OnAccountRegistered ();
            }
            
            // Load game meta data
            if(!GameMetadata.GameMetadataLoaded){
                Game.TransitionGameState(GameRunningState.GameMetadataLoad);
            }
        } else {
            Game.TransitionGameState (GameRunningState.FatalException);                                 
        }
	}
	
	public static void AccountRegistrationFailedServerOp(ServerOperationItemModel sop)
	{
		var response = OpSerializer<AuthErrorResponseModel>.Deserialize(sop.data);
		if (OnAccountRegistrationFailed != null) {
			OnAccountRegistrationFailed(response.ErrorCode, response.ResponseMessage);
		}
	}
	
	public static void SessionValidationCompletedServerOp(ServerOperationItemModel sop)
	{
		if (sop.data != null) {
			var response = OpSerializer<AuthSessionResponseModel>.Deserialize(sop.data);
	
			if (response.SessionGuid != Guid.Empty){
				AuthManager.SetAuthSessionInfo(response);
				if (OnSessionValidated != null) {
					OnSessionValidated();
				}
				// Update loading step
				Game.TransitionGameState(GameRunningState.GameMetadataLoad);
			}
			else{
				Game.TransitionGameState(GameRunningState.FatalException);					
			}
		} else {
			Game.TransitionGameState(GameRunningState.FatalException);
		}
	}

	public static void SessionValidationFailedServerOp(ServerOperationItemModel sop)
	{
		if (sop.data != null) {
			var response = OpSerializer<AuthErrorResponseModel>.Deserialize(sop.data);
			// Error codes not listed fall through with no state change, but the failure event
			// below still fires.
			switch (response.ErrorCode){
				case AccountServerResponseCode.AccountStateLocked:
					UnityEngine.Debug.Log("******** Showing Account Locked Message ********");
					ModalLockedAccount.Show();
					break;
				case AccountServerResponseCode.RecordNotFound:
					UnityEngine.Debug.Log("******** Showing Invalid Session ********");
					// If we have the device information, go with that
					if (AuthManager.HaveAuthData){
						RequestAuthenticateDevice();
					} 
					// Go back to login screen
					else {
						Game.TransitionGameState(GameRunningState.LoginScreen);
					}
					break;
				case AccountServerResponseCode.SessionTokenValidFailed:
				break;
				// server error
				case AccountServerResponseCode.RecordSaveFailed:
					SystemLogger.LogError(response.ResponseMessage, string.Empty);
					break;
			}
		} else if (AuthManager.HaveAuthData) {
			RequestAuthenticateDevice();
		} else {
			Game.TransitionGameState(GameRunningState.LoginScreen);
		}

		if (OnSessionValidationFailed != null) {
			OnSessionValidationFailed();
		}
	}


	public static void DeviceRegisteredServerOp(ServerOperationItemModel sop)
	{
		// Device registration success uses the session validation path, so the same empty-GUID and
		// null-data rules apply.
		SessionValidationCompletedServerOp(sop);
	}

	public static void DeviceRegistrationFailedServerOP(ServerOperationItemModel sop)
	{
		Game.TransitionGameState(GameRunningState.FatalException);				
	}

	/// <summary>
	/// Sends client op request for validation
	/// Server will disconnect client if the game is out of date with current client.
	/// </summary>
	public static void RequestGameValidation()
	{
		SystemLogger.Log("Requesting game validation...", string.Empty);
		var requestModel = new ValidateGameRequestModel(){
			ApplicationGuid = AuthManager.ApplicationGuid,
			DeviceTypeID = Game.DeviceTypeID
		};
		
		var opItem = new ClientOperationItem(){
			op = GameClientOps.GameValidationRequest,
			data = OpSerializer<ValidateGameRequestModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(opItem);
	}	
	
	/// <summary>
	/// Requests the server to register this device. 
	/// </summary>
	public static void RequestRegisterDevice()
	{
		DisplayUtils.Log("Registering Device Info");
		string rawInfo = " [Model] " + SystemInfo.deviceModel + "\n";
		rawInfo += " [Name]  " + SystemInfo.deviceName + "\n";
		rawInfo += " [Type]  " + SystemInfo.deviceType + "\n";
		rawInfo += " [UDID]  " + SystemInfo.deviceUniqueIdentifier + "\n";
		rawInfo += " [GDID] " + SystemInfo.graphicsDeviceID + "\n";
		rawInfo += " [OS] " + SystemInfo.operatingSystem + "\n";
		rawInfo += " [# of Processors] " + SystemInfo.processorCount + "\n";
		rawInfo += " [Processor Type] " + SystemInfo.processorType + "\n";
		rawInfo += " [Total System Memory] " + SystemInfo.systemMemorySize + "\n";
				
		
		// Each registration request generates a new device GUID.
		var requestModel = new DeviceRegistrationRequestModel(){
			ApplicationGuid = AuthManager.ApplicationGuid,
			DeviceGuid = Guid.NewGuid(),
			DeviceTypeID = Game.DeviceTypeID,
			DeviceInfo = rawInfo
		};
		
		var opItem = new ClientOperationItem(){
			op = GameClientOps.DeviceRegistration,
			priority = GameOpPriorities.medium,
			data = OpSerializer<DeviceRegistrationRequestModel>.Serialize(requestModel)
		};

		GameOperationsManager.EnqueueClient(opItem);
		DisplayUtils.Log("Device Info Op sent to server.");
	}

	/// <summary>
	/// Request that the server ensures that this device is known and registered.
	/// </summary>
	public static void RequestAuthenticateDevice()
	{
		SystemLogger.LogDebug("RequestAuthenticateDevice called for ", string.Empty);
		
		var requestModel = new AuthenticateUserRequestModel(){
			ApplicationGuid = AuthManager.ApplicationGuid,
			DeviceGuid = AuthManager.deviceGuid,
			AccountGuid = AuthManager.accountGuid
		};
		
		// No priority is set here, unlike the other authentication requests, so the op uses the
		// item's default priority.
		var opItem = new ClientOperationItem(){
			op = GameClientOps.UserAuthentication,
			data = OpSerializer<AuthenticateUserRequestModel>.Serialize(requestModel)
		};
		
		GameOperationsManager.EnqueueClient(opItem);
	}
	
	/// <summary>
	/// Request to the server to authenticate a registered user account. 
	/// </summary>
	/// <param name="Username">Username.</param>
	/// <param name="Password">Password.</param>
	public static void RequestAuthenticateUser(string Username, string Password)
	{
		SystemLogger.LogDebug("RequestAuthenticateUser called for " + Username, string.Empty);

		var requestModel = new AuthenticateUserRequestModel(){
			Email =  Username,
			Password = Password,
			ApplicationGuid = AuthManager.ApplicationGuid,
			DeviceGuid = AuthManager.deviceGuid,
			AccountGuid = Guid.Empty
		};
		
		var opItem = new ClientOperationItem(){
			op = GameClientOps.UserAuthentication,
			data = OpSerializer<AuthenticateUserRequestModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(opItem);
	}

	/// <summary>
	/// Request to the server to authenticate a registered user account. 
	/// </summary>
	/// <param name="provider">Account provider.</param>
	public static void RequestAuthenticateSocialUser(SocialNetworkProviders provider)
	{
		if (provider == SocialNetworkProviders.Facebook && FB.IsLoggedIn) {
			var requestModel = new AuthenticateUserRequestModel(){
				ApplicationGuid = AuthManager.ApplicationGuid,
				DeviceGuid = AuthManager.deviceGuid,
				SocialProvider = SocialNetworkProviders.Facebook,
				SocialAccountID = FB.UserId,
				SocialNetworkToken = FB.AccessToken
			};
			
			var opItem = new ClientOperationItem(){
				op = GameClientOps.UserAuthentication,
				data = OpSerializer<AuthenticateUserRequestModel>.Serialize(requestModel),
				priority = GameOpPriorities.medium
			};
			
			GameOperationsManager.EnqueueClient(opItem);
		}
	}

	/// <summary>
	/// Binds the social account to this account.
	/// </summary>
	/// <param name="provider">Provider.</param>
	public static void BindSocialAccountRequest(SocialNetworkProviders provider)
	{
        SystemLogger.LogDebug(string.Format("Binding social token with displayname {0}", Account.DisplayName), "SOCIAL");
		if (provider == SocialNetworkProviders.Facebook && FB.IsLoggedIn) {
			var requestModel = new BindSocialTokenRequest(){
				AccountGuid = AuthManager.accountGuid,
				Provider = provider,
				SocialAccountID = FB.UserId,
				SocialToken = FB.AccessToken,
                DisplayName = Account.DisplayName
			};
			
			var opItem = new ClientOperationItem(){
				op = GameClientOps.SocialBindSocialToken,
				data = OpSerializer<BindSocialTokenRequest>.Serialize(requestModel),
				priority = GameOpPriorities.medium
			};
			
			GameOperationsManager.EnqueueClient(opItem);
		}
	}
	
	/// <summary>
	/// Request the server to register a new account for this device and send along some user credentials. 
	/// </summary>
	/// <param name="Email">Email.</param>
	/// <param name="DisplayName">Account Display Name.</param>
	/// <param name="Password">Password.</param>
	public static void RequestRegisterUser(string Email, string DisplayName, string Password)
	{
		var requestModel = new RegisterUserRequestModel(){
			AccountGuid = AuthManager.accountGuid,
			Email = Email,
			Password = Password,
			DisplayName = DisplayName,
			SessionGuid = AuthManager.authSessionGuid
		};
		
		var opItem = new ClientOperationItem(){
			op = GameClientOps.UserRegistration,
			data = OpSerializer<RegisterUserRequestModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(opItem);
	}

	/// <summary>
	/// Request the server to register a new account for this device and send along some user credentials. 
	/// </summary>
	/// <param name="provider">Account social provider.</param>
	/// <param name="DisplayName">Account Display Name.</param>
	public static void RequestRegisterSocialUser(SocialNetworkProviders provider, string DisplayName)
	{
		if (provider == SocialNetworkProviders.Facebook && FB.IsLoggedIn) {
			var requestModel = new RegisterUserRequestModel(){
				AccountGuid = AuthManager.accountGuid,
				DeviceGuid = AuthManager.deviceGuid,
				ApplicationGuid = AuthManager.ApplicationGuid,
				SessionGuid = AuthManager.authSessionGuid,
				DisplayName = DisplayName,
				SocialAccountID = FB.UserId,
				SocialProvider = provider,
				SocialToken = FB.AccessToken
			};
			
			var opItem = new ClientOperationItem(){
				op = GameClientOps.UserRegistration,
				data = OpSerializer<RegisterUserRequestModel>.Serialize(requestModel),
				priority = GameOpPriorities.medium
			};
			
			GameOperationsManager.EnqueueClient(opItem);
		}
	}

	/// <summary>
	/// Requests that the existing session be validated for the device/account.
	/// </summary>
	/// <param name="SessionGuid">Session unique identifier.</param>
	public static void RequestValidateSession(Guid SessionGuid)
	{
		// The parameter is not used. The session GUID sent is always the one held by AuthManager.
		var requestModel = new ValidateSessionRequestModel(){
			SessionGuid = AuthManager.authSessionGuid
		};
		
		var opItem = new ClientOperationItem(){
			op = GameClientOps.SessionValidation,
			data = OpSerializer<ValidateSessionRequestModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(opItem);		
	}

	/// <summary>
	/// Process the modified character server operation.
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void CharacterModifiedServerOp(ServerOperationItemModel sop)
	{		
		CharacterData characterData = OpSerializer<CharacterData>.Deserialize(sop.data);
		// A character ID not yet present is added, and it raises the added event before the
		// modified event. A known ID is replaced entirely.
		if (Account.account._characterData.ContainsKey(characterData.CharacterID)){
			Account.account._characterData[characterData.CharacterID] = characterData;
		} else {
			Account.account._characterData.Add(characterData.CharacterID, characterData);
			if (OnCharacterAddedToBarracks != null) {
				OnCharacterAddedToBarracks(characterData.CharacterID);
			}
		}
		
		if (OnCharacterModified != null) {
			OnCharacterModified(characterData.CharacterID);
		}
	}
	
	/// <summary>
	/// Characters the added server op.
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void CharacterAddedServerOp(ServerOperationItemModel sop)
	{
		// Added and modified characters share one path, so an add for a known ID only replaces it.
		GameOperations.CharacterModifiedServerOp(sop);
	}
	
	public static void RequestBoostCharacter(int characterId, int amount)
	{
		// The payload order is character ID then amount, and the server reads it by position.
		int[] packet = new int[] { characterId, amount };
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterBoost,
			priority = GameOpPriorities.low,
			data = SerializeOp<int[]>(packet)
		};
		
		GameOperationsManager.EnqueueClient(op);

	}

	/// <summary>
	/// Adds requested training time for the character
	/// </summary>
	/// <param name="characterId">Character identifier.</param>
	public static void RequestTrainFighter (int characterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterTraining,
			priority = GameOpPriorities.low,
			data = SerializeOp<int>(characterId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

    /// <summary>
    /// Finishes and training time for the character
	/// paidCurrencyCost should be pre-determined prior to sending this request
	/// as this is the amount of currency that will be consumed
	/// basically pass paidOrbCost or paidGemCost, not both
    /// </summary>
    /// <param name="characterId">Character identifier.</param>
    /// <param name="paidCurrencyCost">The cost, currency to be deducted at the time of the request</param>
    public static void RequestFinishTraining(int characterId, int paidCurrencyCost)
	{
		// The payload order is character ID then cost. The cost is charged as sent, so the caller
		// works it out first.
		int[] packet = new int[] { characterId, paidCurrencyCost };
        
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterFinishTraining,
			priority = GameOpPriorities.low,
			data = SerializeOp<int[]>(packet)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests an upgrade for the given character.
	/// </summary>
	/// <param name="characterId">Character id.</param>
	public static void RequestUpgradeCharacter(int characterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterUpgrade,
			priority = GameOpPriorities.low,
			data = SerializeOp<int>(characterId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestPurchaseCharacter(int characterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterPurchase,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(characterId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestSpecialPurchaseCharacter(int characterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterPurchaseSpecial,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(characterId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

    /// <summary>
    /// Requests early unlock of alliance character
    /// </summary>
    /// <param name="characterId">Character identifier.</param>
	/// Purchased with Gems
    public static void RequestEarlyPurchaseCharacter(int characterId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.CharacterEarlyAllianceUnlock,
            priority = GameOpPriorities.medium,
            data = SerializeOp<int>(characterId)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Requests destruction of a character.
    /// </summary>
    /// <param name="characterId">Character id.</param>
    public static void RequestDestroyCharacter(int characterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterDestroy,
			priority = GameOpPriorities.low,
			data = SerializeOp<int>(characterId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests an castle upgrade
	/// </summary>
	public static void RequestUpgradeCastle()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CastleUpgrade,
			priority = GameOpPriorities.medium,
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

    /// <summary>
    /// Requests that the castle upgrade be finished
    /// </summary>
    /// <param name="paidCurrencyCost">The cost, currency to be deducted at the time of the request</param>    
    public static void RequestFinishCastleUpgrade(int paidCurrencyCost)
    {
        // A single-element array is used here and not a plain int, to match the packet shape the
        // server expects.
        int[] packet = new int[] { paidCurrencyCost };
        
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.CastleFinishUpgrade,
            priority = GameOpPriorities.medium,
            data = SerializeOp<int[]>(packet)
        };

        GameOperationsManager.EnqueueClient(op);
    }
	
	/// <summary>
	/// Requests barracks data for an accountID
	/// </summary>
	/// <param name="accountId"></param>
	public static void RequestBarracksDataForAccount(int accountId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.BarracksRequestOwnerList,
			priority = GameOpPriorities.medium,
			data = OpSerializer<int>.Serialize(accountId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the target of the owned characters unlock starting barracks characters
	/// </summary>
	/// <param name="characterIds">The targeted characters</param>
	public static void RequestStartingCharacters(List<int> characterIds)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterStartingListSet,
			priority = GameOpPriorities.medium,
			data = OpSerializer<List<int>>.Serialize(characterIds)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the active skin package by the specific character
	/// </summary>
	/// <param name="characterId">the targeted character</param>
	/// <param name="packageId">the targeted package</param>
	public static void RequestSetActiveSkinPackage(int characterId, int packageId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterSkinPackageActivate,
			priority = GameOpPriorities.medium,
			data = OpSerializer<int[]> .Serialize(new int[] { characterId, packageId })
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests to purchase the skin package by the targeted charater and package
	/// </summary>
	/// <param name="characterId">the targeted character</param>
	/// <param name="packageId">the targeted package</param>
	public static void RequestPurchaseSkinPackage(int characterId, int packageId)
	{

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.CharacterSkinPackagePurchase,
			priority = GameOpPriorities.medium,
			data = OpSerializer<int[]>.Serialize(new int[] { characterId, packageId })
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

    #region Server op requests (Battle)
    public static void StartBattleServerOp(ServerOperationItemModel sop)
    {
		// Kill wait screen if it's there
		iWait.Hide();

        BattleDataModel startData = OpSerializer<BattleDataModel>.Deserialize(sop.data);

		// log selected
		foreach (BattleCharacterModel character in startData.GetPlayerAccount().Team.Characters) {
			ApmetrixCustom.logEvent(3, "Selected", character.GetName(), "Battle");
			ApmetrixCustom.logEvent(3, "Selected", character.GetName(), startData.BattleType.ToString() );
		}

		// Reset the ability activated event, every time battle starts
		OnAbilityActivated -= OnAbilityActivated;
		// The battle manager is made here if none exists yet. A repeat start op replaces the
		// handler instead of stacking a second copy.
		OnAbilityActivated += BattleManager.Create().RemoteTargetedAbilityActivated;


		BattleSystem.StartBattle(startData, null);
    }

    public static void BattleAbilityUsedServerOp(ServerOperationItemModel sop)
    {
        // Ability ops are passed to the battle manager through the event and not through a direct
        // call, so they are dropped (with a log entry) when no battle has subscribed.
        UseBattleAbilityModel action = OpSerializer<UseBattleAbilityModel>.Deserialize(sop.data);
        if (OnAbilityActivated != null) {
            OnAbilityActivated(action);
        } else {
            DisplayUtils.LogError("Received a BattleAbilityUsed Server op when no event handler was registered.");
        }
    }

	public static void EndRoundServerOp(ServerOperationItemModel sop){
		BattleManager.EndRound();
	}

	public static void MatchEndedOp(ServerOperationItemModel sop){
		MatchCompleted();
	}
	public static void TerminateBattleOps(ServerOperationItemModel sop){
		MatchCompleted ();
	}
	public static void MatchForfeitServerOp(ServerOperationItemModel sop)
	{
		BattleManager.Instance.RemoteForfeit();
		MatchCompleted ();
	}
	
	public static void MatchCompleted(){
		// Remove the battle 
		OnAbilityActivated -= BattleManager.Instance.RemoteTargetedAbilityActivated;
	}

    public static void BattleResultsServerOp(ServerOperationItemModel sop)
    {
		BattleResultsModel results = OpSerializer<BattleResultsModel>.Deserialize(sop.data);
		
		BattleSystem.LogBattleResults(results.BattleGuid, results);

        // The battle type comes from the battle data cached at battle start and not from the
        // results payload, so a battle manager with cached data must exist here.
        BattleDataModel battleData = BattleManager.Instance.CachedBattleData;
		
		// Activate Apmetrix events for consumed boosts and flags
		if (results.PlayerBoostConsumed && battleData.BattleType != BattleTypes.EliteTournament) {
			if (GameMetadata.BattleBoosts.ContainsKey(BattleManager.Instance.Player.BattleBoostID)) {
				ApmetrixCustom.logEvent(3, "Consumed", GameMetadata.BattleBoosts[BattleManager.Instance.Player.BattleBoostID].Name, "Battle");
			}
		}

		// Mark the characters lost in battle as killed
		if (battleData.BattleType != BattleTypes.EliteTournament && battleData.BattleType != BattleTypes.Sandbox) {
			foreach (int lostId in results.PlayerLosses) {
				if (Account.HasCharacter(lostId)) {
					Account.KillCharacter(lostId);
				}
			}
		}

		// Call the battle completion callback if one was registered
		if (BattleSystem._BattleCompletionCallback != null) {
			BattleSystem._BattleCompletionCallback(results.BattleGuid);
		}

		// Get the reward chest
		if (results.RewardChest != null && results.RewardChest.Item > 0) {
			Account.AddItem(results.RewardChest.Item);
		}

		switch (battleData.BattleType) {
		case BattleTypes.Arena:
			// Apmetrix logging
			ApmetrixCustom.logEvent(2, "Played", "Battle", "Arena");
			ApmetrixCustom.logEvent(2, "NumberOfCharactersLost", results.PlayerLosses.Count.ToString(), "Arena" );
			if (results.Victory) {
				ApmetrixCustom.logEvent(2, "Won", "Battle", "Arena");
				// The arena win counter stops at 12. For example, a win at 12 leaves it at 12,
				// while a win at 11 makes it 12.
				if (Account.account.DailyQuestCounter < 12) {
					Account.account.DailyQuestCounter += 1;
				}
			}

			BattleResults_Arena.Show(results);
			break;
		case BattleTypes.Duel:
			// Apmetrix logging
			ApmetrixCustom.logEvent(2, "Played", "Battle", "Duel");
			ApmetrixCustom.logEvent(2, "NumberOfCharactersLost", results.PlayerLosses.Count.ToString(), "Duel");
			if (results.Victory) {
				ApmetrixCustom.logEvent(2, "Won", "Battle", "Duel");
			}

            BattleResults_Duel.Show(results);
            break;
		case BattleTypes.Campaign:
			// Apmetrix logging
			ApmetrixCustom.logEvent(2, "Played", "Mission", results.MissionID.ToString());
			ApmetrixCustom.logEvent(2, "NumberOfCharactersLost", results.PlayerLosses.Count.ToString(), "Campaign");
			if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Normal) {
				ApmetrixCustom.logEvent(2, "Played", "Mission - Normal", results.MissionID.ToString());
			}
			if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Heroic) {
				ApmetrixCustom.logEvent(2, "Played", "Mission - Heroic", results.MissionID.ToString());
			}
			if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Champion) {
				ApmetrixCustom.logEvent(2, "Played", "Mission - Champion", results.MissionID.ToString());
			}
			ApmetrixCustom.logEvent(2, "Played", "Battle", "Campaign");
			if (results.Victory) {
				ApmetrixCustom.logEvent(2, "Won", "Mission", results.MissionID.ToString());
				if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Normal) {
					ApmetrixCustom.logEvent(2, "Won", "Mission - Normal", results.MissionID.ToString());
				}
				if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Heroic) {
					ApmetrixCustom.logEvent(2, "Won", "Mission - Heroic", results.MissionID.ToString());
				}
				if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Champion) {
					ApmetrixCustom.logEvent(2, "Won", "Mission - Champion", results.MissionID.ToString());
				}
				ApmetrixCustom.logEvent(2, "Won", "Battle", "Campaign");
			}

			// Update character progress
			if ( GameMetadata.Missions.ContainsKey(results.MissionID) )
            {
                Mission mission = GameMetadata.Missions[results.MissionID];

				if (results.Victory) {
					// add battle flag from story battle with no casualties once, flags 22-27, 29, 31-32
					if (results.Difficulty == (int)MissionExtensions.MissionDifficulties.Champion && mission.CurrentDifficulty() < (int)MissionExtensions.MissionDifficulties.Champion)
					{
                        switch (mission.ID){
						case 9: 
							Account.AddBattleFlag(22);
							break;
						case 18: 
							Account.AddBattleFlag(23);
							break;
						case 55: 
							Account.AddBattleFlag(27);
							break;	
						case 34: 
							Account.AddBattleFlag(29);
							break;	
						case 43: 
							Account.AddBattleFlag(31);
							break;	
						case 52: 
							Account.AddBattleFlag(32);
							break;
						}
					}

                    // reset battle difficulty on unlocked missions
                    foreach (int missionId in mission.UnlockedMissionIDs)
                    {
                        // reset the difficulty
                        if (GameMetadata.Missions.ContainsKey(missionId)) {
                            // Each newly unlocked mission has its difficulty reset to 0 before
                            // this mission's difficulty is recorded on the line after the loop.
                            GameMetadata.Missions[missionId].SetCurrentDifficulty(0);
                        }

                        // Inside the loop, CurrentMission ends up as the last unlocked mission ID
                        // in list order.
                        Account.CurrentMission = missionId;
                    }

                    mission.SetCurrentDifficulty(results.Difficulty);
                    // Stars are 3 minus the number of characters lost. For example, losing one
                    // character gives 2 stars and losing none gives 3.
                    mission.SetStarsForDifficulty((MissionExtensions.MissionDifficulties)results.Difficulty, 3 - results.PlayerLosses.Count);
				}
            }

			// update the allowed map
			if (results.MissionID > 0 && results.Victory){
				// The last won mission ID is kept in PlayerPrefs under "lmc". Only victories with
				// a positive mission ID update it.
				PlayerPrefs.SetInt("lmc", results.MissionID);
			}
			BattleResults_Campaign.Show (results);

			break;
		case BattleTypes.WorldEvent:
			ApmetrixCustom.logEvent(2, "Played", "Battle", "WorldEvent");
			ApmetrixCustom.logEvent(2, "NumberOfCharactersLost", results.PlayerLosses.Count.ToString(), "WorldEvent");

			if (results.Victory){
				ApmetrixCustom.logEvent(2, "Won", "Battle", "WorldEvent");
			}

			BattleResults_WorldEvent.Show(results);

			break;

		case BattleTypes.EliteTournament:
			foreach (int id in results.PlayerLosses) {
				if (Account.EquippedDraftCharacters.ContainsKey(id)) {
					Account.EquippedDraftCharacters.Remove(id);
				}
			}

			BattleResults_EliteTournament.Show(results);
			break;
		case BattleTypes.Sandbox:
			BattleResults_Sandbox.Show(results);
			break;
		case BattleTypes.Raid:
			// The raid's results screen reads the server's results (with each player's model) from
			// the current battle.
			BattleSystem.CurrentBattle.BattleResults = results;
			BattleResults_BossEncounter.Show();
			break;
		}
    }
	
	/// <summary>
	/// Informs the client that all clients are ready and the battle can start
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void AllBattleAssetsLoaded(ServerOperationItemModel sop)
	{
		BattleManager.Instance.AllClientsReady = true;
	}

	/// <summary>
	/// Informs the client that all animations are complete and the next action can be taken
	/// </summary>
	/// <param name="sop">Sop.</param>
	public static void AllAnimationsCompleted(ServerOperationItemModel sop)
	{
		UseBattleAbilityModel model = OpSerializer<UseBattleAbilityModel>.Deserialize (sop.data);

		BattleManager.Instance.OpponentBattleAbilityAnimationCompleted = true;
		// The opponent-completed flag is set before the manager is told that all animations are
		// done.
		BattleManager.Instance.AllAbilityAnimationsComplete(model.SourceID, model.AbilityID);
	}

	public static void DuelRequestAccepted(ServerOperationItemModel sop)
	{
		DuelRequestModel duelData = OpSerializer<DuelRequestModel>.Deserialize(sop.data);

		if (duelData == null) {
			DisplayUtils.LogError("GameOperations_BattleSystem.DuelRequestAccepted: DuelRequestModel is null.");
			return;
		}
		DuelMenu.Show(duelData);
		iWait.Hide();
		ModalDuelRequest.Hide();
		MultiplayerQueue.Hide();
	}
	
    public static void DuelRequestRejected(ServerOperationItemModel sop)
    {
        DuelRequestModel returnData = OpSerializer<DuelRequestModel>.Deserialize(sop.data);
        
        switch (returnData.DuelStatus) {
		case DuelStates.Rejected:
			// Target names may carry a '#' suffix, and only the part before the first '#' is
			// shown.
			iAlert.ShowAlert("Duel Declined", returnData.TargetName.Split('#')[0] + " declined your challenge...\n\nWhat a wimp.", "Okay");
			break;
		case DuelStates.TargetInBattle:
			iAlert.ShowAlert("Target in battle", returnData.TargetName.Split('#')[0] + " is already in a battle. You will just have to wait your turn!", "Okay");
			break;
		case DuelStates.TargetOffline:
			iAlert.ShowAlert("Target offline", returnData.TargetName.Split('#')[0] + " is not currently online.\n\nWake them up and tell them to get their butts back in the game!", "Okay");
			break;
		default:
			DisplayUtils.LogError("DuelReuestedRejected called from Server for Duel in state:" + returnData.DuelStatus);
			break;
		}
		iWait.Hide();
		ModalDuelRequest.Hide();
		MultiplayerQueue.Hide();
    }

    public static void DuelRequested(ServerOperationItemModel sop)
    {
        DuelRequestModel returnData = OpSerializer<DuelRequestModel>.Deserialize(sop.data);

		// A null payload is only logged, and the modal is still shown with null.
		if (returnData == null) {
			DisplayUtils.LogError("GameOperations_BattleSystem.DuelRequested: Data is null.");
		}

		ModalDuelRequest.Show(returnData);
	}

	/// <summary>
	/// This is the duel cancel op for an active battle, battle cancel is for a battle
	/// that has not been entered yet.
	/// </summary>
	/// <param name="sop">Ignored.</param>
	public static void DuelCanceled(ServerOperationItemModel sop)
	{
		iWait.Hide();
		ModalDuelRequest.Hide();
		MultiplayerQueue.Hide();
		// The menu changes only if the duel menu is open. The same cleanup runs again when the
		// alert is dismissed.
		if (DuelMenu.ActiveInstance != null) {
			Account.LoadLastMenu();
		}
		iAlert.ShowAlert("Duel Canceled", "Your opponent either left or lost internet connection. Please try again later.", "Okay", OnCancelDuelNotified);
	}

	public static void OnCancelDuelNotified()
	{
		iWait.Hide();
		ModalDuelRequest.Hide();
		MultiplayerQueue.Hide();
		if (DuelMenu.ActiveInstance != null) {
			Account.LoadLastMenu();
		}
	}

    public static void BattleCanceled(ServerOperationItemModel sop)
    {
		iAlert.ShowAlert("Battle Canceled", "Your opponent either left or lost internet connection before the battle could start.", "Okay", OnBattleCanceled);
	}

	static void OnBattleCanceled()
	{
		Debug.Log("OnBattleCanceled Called.");
		iWait.Hide();
		ModalDuelRequest.Hide();
		MultiplayerQueue.Hide();
		// The return menu depends on the cached battle type. With no cached data the type stays
		// None and the main menu is used.
		if (BattleManager.HasInstance) {
			Debug.Log("BattleManager has an instance. Returning to previous menu.");
			TutorialManager.InBattle = false;
			BattleTypes originalType = BattleTypes.None;
			if (BattleManager.Instance.CachedBattleData != null) {
				originalType = BattleManager.Instance.CachedBattleData.BattleType;
			}
			BattleManager.Instance.OnClose();
            switch (originalType) {
            case BattleTypes.Arena:
                MultiplayerMenu.Show();
                break;
            case BattleTypes.Campaign:
                BattleMapMenu.Show();
                break;
            case BattleTypes.WorldEvent:
                WorldEventMenu.Show();
                break;
			case BattleTypes.EliteTournament:
				DraftBattleMenu.Show();
				break;
			default:
                MainMenu.Show();
                break;
            }			
		} else {
			Debug.Log("BattleManager does not have an instance.");
		}
    }

    public static void ReceiveEmote(ServerOperationItemModel sop)
    {
        int[] data = OpSerializer<int[]>.Deserialize(sop.data);
        // The payload must be exactly two ints, package then emote, matching DisplayEmote.
        if (data == null || data.Length != 2) {
            DisplayUtils.LogError("Invalid Array Length for Emote");
            return;
        }

        int packageId = data[0];
        int emoteId = data[1];

        // right now opponent is the only one who can send emotes
        if (APBattleHUD.instance != null) {
            DisplayUtils.LoadEmote(APBattleHUD.instance.OpponentEmote, packageId, emoteId, new Vector3(-30, -30, 0));
        }
	}

	public static void BeginTurn(ServerOperationItemModel sop)
	{
		if (BattleManager.Instance != null) {
			BattleManager.BeginTurn ();
		}
	}

    public static void BeginRound(ServerOperationItemModel sop)
    {
        // The payload is read even when no battle manager exists, and the round count is then
        // dropped.
        int roundCount = OpSerializer<int>.Deserialize(sop.data);
		if (BattleManager.Instance != null) {
			BattleManager.BeginRound(roundCount);
		}
    }

	/// <summary>
	/// Called by the server when a Player defeats a Horde enemy
	/// </summary>
	/// <param name="sop">Serialized RemoteHordeCharacterDefeatModel</param>
	public static void RemoteHordeCharacterDefeated(ServerOperationItemModel sop)
	{
		RemoteHordeCharacterDefeatedModel model = OpSerializer<RemoteHordeCharacterDefeatedModel>.Deserialize(sop.data);
	}

	/// <summary>
	/// Called by the server when another player's status in the shared battle changes.
	/// </summary>
	/// <param name="sop">Serialized RemoteAccountStatusModel.</param>
	public static void NotifyRemoteAccountStatusUpdatedServerOp(ServerOperationItemModel sop)
	{
		BattleEvents.RemotePlayerDataUpdated(OpSerializer<RemoteAccountStatusModel>.Deserialize(sop.data));
	}

	
	/// <summary>
	/// Called by the server whenever RaidBoss takes damage.
	/// </summary>
	/// <param name="sop">Serialized RemoteDamageInfoModel.</param>
	public static void RemoteRaidCharacterDamaged(ServerOperationItemModel sop)
	{
		RemoteDamageInfoModel model = OpSerializer<RemoteDamageInfoModel>.Deserialize(sop.data);
	}			

		
		
	/// <summary>
	/// RequestEnqueueForMatch for owned characters named by guid (each mapped to its character id).
	/// </summary>
	public static void RequestEnqueueForMatch(List<Guid> characterGuids, int BattleBoostID = -1)
	{
		RequestEnqueueForMatch(CharacterIds(characterGuids), BattleBoostID);
	}

	/// <summary>
	/// The character ids of the owned characters named by guid; a guid of no owned character is left out.
	/// </summary>
	static List<int> CharacterIds(List<Guid> characterGuids)
	{
		List<int> characterIds = new List<int>();
		foreach (Guid guid in characterGuids)
		{
			CharacterData cData = Account.GetCharacterByGuid(guid);
			if (cData != null)
				characterIds.Add(cData.CharacterID);
		}
		return characterIds;
	}

	/// <summary>
	/// Requests that a battle is started.
	/// Both initiator and opponent must send this request before a battle can begin.
	/// Battle results are unknown until battle data is returned 
	/// </summary>
	/// <param name="characterIds">Character identifiers.</param>
	public static void RequestEnqueueForMatch(List<int> characterIds, int BattleBoostID = -1)
	{

		// A boost ID of -1 is the default when no boost is chosen.
		StartBattleRequestModel requestModel = new StartBattleRequestModel(){
			BattleType = BattleTypes.Arena,
			BattleBoostID = BattleBoostID,
            Team = characterIds
        };
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.StartBattle,
			priority = GameOpPriorities.medium,
			data = OpSerializer<StartBattleRequestModel>.Serialize(requestModel)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Stops the server from attempting to match up this player for battle.
	/// This is called when the player moved away from the battle scene 
	/// without the match having been completed.
	/// </summary>
	public static void RequestDequeueForMatch()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.TerminateBattle,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests that the server lets the opponent know that our turn is completed
	/// </summary>
	public static void NotifyPlayerTurnCompleted(){
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.NotifyPlayerTurnCompleted,
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests that the server lets the opponent know that our round is completed
	/// </summary>
	public static void NotifyPlayerRoundCompleted(){
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.NotifyPlayerRoundCompleted,
		};
		
		GameOperationsManager.EnqueueClient(op);
	}


	/// <summary>
	/// Requests that the server let's the opponent know that this player has activated an ability
	/// </summary>
	/// <param name="sourceId">Source identifier.</param>
	/// <param name="targetId">Target identifier.</param>
	/// <param name="abilityId">Ability identifier.</param>
	public static void RequestActivateAbility(int sourceId, int targetId, int abilityId)
	{
		UseBattleAbilityModel requestModel = new UseBattleAbilityModel(){
			SourceID = sourceId,
			TargetID = targetId,
			AbilityID = abilityId
		};
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.BattleAbilityUsedAction,
			data = OpSerializer<UseBattleAbilityModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests an activation of a battle boost.
	/// CAUTION: BattleBoost and BattleAbility are used interchangeably.
	/// </summary>
	/// <param name="sourceId">The source of the ability</param>
	/// <param name="targetId">Target identifier.</param>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	public static void RequestActivateBattleBoost(int sourceId, int targetId, int battleBoostId)
	{
		// if this is the battle of the elite tournament
		// these are a one use drop per tournament run
		// remove the battle boost from my list
		if (BattleManager.Instance.CachedBattleData.BattleType == BattleTypes.EliteTournament) {
			// client is removing the drop before the server even gets the request 
			if (Account.account.EliteTournamentData != null && Account.account.EliteTournamentData.DraftedBattleBoosts != null && Account.account.EliteTournamentData.DraftedBattleBoosts.Contains(battleBoostId)) {
				Account.account.EliteTournamentData.DraftedBattleBoosts.Remove(battleBoostId);
			}
		}
		// otherwise consume the battle boost
		else if (BattleManager.Instance.CachedBattleData.BattleType != BattleTypes.Sandbox && !Account.ConsumeBattleBoost(battleBoostId)) {
            Debug.LogError("Failed to consume requested battle boost " + battleBoostId);
			return;
		}

		UseBattleAbilityModel requestModel = new UseBattleAbilityModel(){
			SourceID = sourceId,
			TargetID = targetId,
			AbilityID = battleBoostId
		};
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.BattleActivateBoost,
			data = OpSerializer<UseBattleAbilityModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests that the results of a battle be sent to the server for logging and result checking (optional)
	/// </summary>
	/// <param name="results">Results.</param>
	public static void RequestSendBattleResults(BattleResultsModel results)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SendBattleResults,
			priority = GameOpPriorities.medium,
			data = OpSerializer<BattleResultsModel>.Serialize(results)
		};
		
		GameOperationsManager.EnqueueClient(op);
		
	}
	
	/// <summary>
	/// Requests to the server that a match end process be started
	/// </summary>
	public static void RequestEndMatch()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEndBattle,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);		
	}

	/// <summary>
	/// informs the server that the player is ending their turn
	/// </summary>
	public static void RequestEndRound()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.EndRoundAction,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);		
	}

	/// <summary>
	/// Requests to the server that the match be forfeited
	/// </summary>
	public static void RequestForfeitMatch()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.MatchForfeitAction,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Tells the server that the client has loaded all battle assets and is ready
	/// </summary>
	public static void ClientAssetLoadCompleted()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ClientAssetLoadAction,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests to the server that a particular player be invited to a Duel Battle.
	/// Expects to received DuelResultsModel with the guid of the DuelTeam
	///  The guid will be included when requesting that the battle begin
	///  States should be :
	/// - Requested on send
	/// - Accepted on reception
	/// </summary>
	public static void RequestDuel(DuelRequestModel duelData)
	{
		// The queue screen is shown before the request is sent. The duel accept, reject and cancel
		// handlers hide it again.
		MultiplayerQueue.Show(BattleTypes.Internal_ArenaDuel_1v1, "Requesting duel with " + duelData.TargetName.Split('#')[0]);

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DuelRequestAction,
			data = OpSerializer<DuelRequestModel>.Serialize(duelData),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Informs the server/opponent player that this player accepted a duel request
	/// receives the same message with the Battle GUID set.
	/// </summary>
	/// <param name="duelData">Received duel data.</param>
	public static void AcceptDuel(DuelRequestModel duelData)
	{
		MultiplayerQueue.Show(BattleTypes.Internal_ArenaDuel_1v1, "Starting duel with " + duelData.SourceName.Split('#')[0]);

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DuelRequestAccepted,
			data = OpSerializer<DuelRequestModel>.Serialize(duelData),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Informs the server/opponent player that this player has rejected a duel request.
	/// </summary>
	/// <param name="duelData">Received duel data.</param>
	public static void RejectDuel(DuelRequestModel duelData)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DuelRequestRejected,
			data = OpSerializer<DuelRequestModel>.Serialize(duelData),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);

	}

	/// <summary>
	/// Ends an ongoing duel
	/// </summary>
	public static void CancelDuel()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DuelCanceled,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}


	/// <summary>
	/// Requests that the server prepare for a battle (and validate battle context)
	/// </summary>
	/// <param name="battleRequestModel">Battle request model.</param>
	public static void SubmitTeamForDuel(StartBattleRequestModel battleRequestModel)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DuelBattleStarted,
			data = OpSerializer<StartBattleRequestModel>.Serialize(battleRequestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Informs the server that the client has completed animaitons of an ability.
	/// This reduces the effect of pings on the timing of actions.
	/// </summary>
	/// <param name="sourceId">Actor BattleID</param>
	/// <param name="abilityId">Ability used by actor</param>
	public static void ClientAbilityAnimationComplete(int sourceId, int abilityId)
	{
		// A target of -1 marks an animation report and not a targeted ability use.
		UseBattleAbilityModel animationCompletedRequest = new UseBattleAbilityModel(){
			SourceID = sourceId,
			TargetID = -1,
			AbilityID = abilityId
		};
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.BattleAbilityAnimationComplete,
			data = OpSerializer<UseBattleAbilityModel>.Serialize(animationCompletedRequest),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}


	/// <summary>
	/// Requests the player's avatar to do its emote, the opponent recieves the message and will
	/// do the same player emote.
	/// </summary>
	/// <param name="packageId">Emote package identifier.</param>
	/// <param name="emoteId">Emote identifier.</param>
	public static void DisplayEmote(int packageId, int emoteId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.SendEmoteRequestAction,
			data = OpSerializer<int[]>.Serialize(new int[]{ packageId, emoteId }),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void RequestSandboxBattle(SandboxBattleRequestModel data)
    {
        
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.CreateSandboxBattle,
            data = OpSerializer<SandboxBattleRequestModel>.Serialize(data),
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

	/// <summary>
	/// Requests notification of opponent processing a character loss.
	/// </summary>
	/// <param name="accountId">Account of the defeated character</param>
	/// <param name="battleCharacterId">Defeated battle character</param>
	public static void NotifyPlayerCharacterDefeated(int accountId, int battleCharacterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.BattleCharacterDefeatedNotification,
			data = OpSerializer<int[]>.Serialize(new int[]{ accountId, battleCharacterId }),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests notification of opponent processing a character revival from a source.
	/// </summary>
	/// <param name="accountId">Account of the revived character</param>
	/// <param name="battleCharacterId">Revived battle character</param>
	public static void NotifyPlayerCharacterRevived(int accountId, int battleCharacterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.BattleCharacterRevivedNotification,
			data = OpSerializer<int[]>.Serialize(new int[]{ accountId, battleCharacterId }),
			priority = GameOpPriorities.medium
		};

		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestStartMission(int missionId, int difficulty, int boostId, List<int> characterIds)
	{
		StartBattleRequestModel requestModel = new StartBattleRequestModel(){
			BattleType = BattleTypes.Campaign,
			MissionID = missionId,
			Difficulty = difficulty,
			BattleBoostID = boostId,
            Team = characterIds
		};

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.StartMissionBattle,
			data = SerializeOp<StartBattleRequestModel>(requestModel),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	#endregion

	#region Workshop Operations

	/// <summary>
	/// Requests that an item be equiped to a selected character on the server.
	/// </summary>
	/// <param name="itemId">Item id.</param>
	/// <param name="characterId">Character id.</param>
	public static void RequestEquipItem(int itemId, int characterId, int itemSlot)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemEquip,
			data = OpSerializer<int[]>.Serialize(new int[]{itemId, characterId, itemSlot}),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
		ApmetrixCustom.logEvent(3, "Equipped", GameMetadata.Items[itemId].Name, "Barracks");
	}

	/// <summary>
	/// Requests that an item be sold on the server
	/// </summary>
	/// <param name="itemId">Item id.</param>
	public static void RequestSellItem(int itemId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemSell,
			data = OpSerializer<int>.Serialize(itemId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestSellItemAll(int itemId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemSellAll,
			data = OpSerializer<int>.Serialize(itemId),
			priority = GameOpPriorities.low
		};

		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests that an item be upgraded
	/// </summary>
	/// <param name="itemId">Item id.</param>
	public static void RequestUpgradeItem(int itemId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemUpgrade,
			data = OpSerializer<int>.Serialize(itemId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
		ApmetrixCustom.logEvent(3, "Crafted", GameMetadata.Items[itemId].Name, "Workshop");
	}
	
	/// <summary>
	/// Requests that an item upgrade be finished in minutes by gems
	/// </summary>
	/// <param name="itemId">Item id.</param>
	public static void RequestFinishCraftingItem(int itemId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemUpgradeComplete,
			data = OpSerializer<int>.Serialize(itemId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests to purchase a standard workshop crate 
	/// </summary>
	public static void RequestPurchaseWorkshopStandardCrate()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemPurchaseCrateType1,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}	
	
	/// <summary>
	/// Requests to purchase a premium workshop crate.
	/// </summary>
	public static void RequestPurchaseWorkshopPremiumCrate()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemPurchaseCrateType2,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests to purchase a standard workshop crate for tokens
	/// </summary>
	public static void RequestPurchaseTokenStandardCrate()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemPurchaseCrateType4,
			priority = GameOpPriorities.low
		};

		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests to purchase a premium workshop crate with tokens.
	/// </summary>
	public static void RequestPurchaseTokenPremiumCrate()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.WorkshopItemPurchaseCrateType5,
			priority = GameOpPriorities.low
		};

		GameOperationsManager.EnqueueClient(op);
	}
	 #endregion
	
	/// <summary>
	/// Received orbs modified server op.
	/// </summary>
	/// <param name="sOp">S op.</param>
	public static void OrbsModifiedServerOp(ServerOperationItemModel sOp)
	{
		if (OnOrbsModified != null) {
            int orbCount = DeserializeOp<int>(sOp.data);
            OnOrbsModified(orbCount);
		}
	}

	/// <summary>
	/// Received the gem mod server op.
	/// </summary>
	/// <param name="sOp">S op.</param>
	public static void GemsModifiedServerOp(ServerOperationItemModel sOp)
	{
		if (OnGemsModified != null) {
			int gemCount = DeserializeOp<int>(sOp.data);
			OnGemsModified(gemCount);
		}		
	}

	/// <summary>
	/// Received the gold mod server op.
	/// </summary>
	/// <param name="sOp">S op.</param>
	public static void GoldModifiedServerOp(ServerOperationItemModel sOp)
	{
		if (OnGoldModified != null) {
			int goldCount = DeserializeOp<int>(sOp.data);
			OnGoldModified(goldCount);
		}		
	}

    /// <summary>
    /// The account's new trophy count.
    /// </summary>
    public static void TrophiesModifiedServerOp(ServerOperationItemModel sOp)
    {
        if (OnTrophiesModified != null) {
            OnTrophiesModified(DeserializeOp<int>(sOp.data));
        }
    }

    /// <summary>
    /// An item (by id) the server added to the account.
    /// </summary>
    public static void ItemAddedServerOp(ServerOperationItemModel sOp)
    {
        Account.AddItem(DeserializeOp<int>(sOp.data));
    }

    /// <summary>
    /// Received the dust mod server op.
    /// </summary>
    /// <param name="sOp"></param>
    public static void DustModifiedServerOp(ServerOperationItemModel sOp)
    {
        if (OnDustModified != null) {
            int dustCount = DeserializeOp<int>(sOp.data);
            OnDustModified(dustCount);
        }
    }
    
	/// <summary>
	/// Received the currency mod server op.
	/// see the handlers for gold/gems/orbs for other cases
	/// </summary>
	/// <param name="sOp">S op.</param>
	public static void CurrencyCountsModifiedServerOp(ServerOperationItemModel sOp)
	{
		// The payload is a fixed three-slot array in the order orbs, gold, gems. This order
		// differs from the order of the events raised below, so the indexes must match the
		// server's layout.
		int[] data = DeserializeOp<int[]>(sOp.data);
		int orbCount = data[0];
		int goldCount = data[1];
		int gemCount = data[2];

		// An event fires only when the count differs from the local value. For example, with Orbs
		// at 10 and a payload of {10, 50, 3}, no orb event is raised.
		if (OnOrbsModified != null && orbCount != Account.Orbs) {
			OnOrbsModified(orbCount);
		}

		if (OnGemsModified != null && gemCount != Account.Gems) {
			OnGemsModified(gemCount);
		}

		if (OnGoldModified != null && goldCount != Account.Gold) {
			OnGoldModified(goldCount);
		}
	}

	/// <summary>
	/// Requests to redeem an amount of real currency for gold.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public static void RequestPurchaseGold(float amount)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.PurchaseGoldPackage,
			data = SerializeOp<float>(amount),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void DailyQuestProgressModifiedServerOp(ServerOperationItemModel sop)
	{
		DailyQuestData data = OpSerializer<DailyQuestData>.Deserialize(sop.data);

        // An unseen quest is appended first, so FindIndex always finds an entry. For a new quest,
        // the cached progress equals the incoming progress.
        if(!Account.account.DailyQuests.Any(i => i.ID == data.ID)){
            Account.account.DailyQuests.Add(data);
        }

		int index = Account.account.DailyQuests.FindIndex(i => i.ID == data.ID);
		int cachedProgress = Account.account.DailyQuests[index].Progress;
		Account.account.DailyQuests[index] = data;

		DailyQuest quest = GameMetadata.DailyQuests[data.ID];
		if (OnDailyQuestProgressModified != null) {
			OnDailyQuestProgressModified(data.ID);
		}
		// The completion event fires on every progress op while progress is at or above the target
		// and the quest is active, not only on the first crossing.
		if (data.Progress >= quest.TargetValue && data.IsActive) {
			ApmetrixCustom.logEvent(2, "Completed", "DailyQuest", quest.Title);
			if (OnDailyQuestCompleted != null) {
				OnDailyQuestCompleted(data.ID);
			}
		}
		
	}

	public static void DailyQuestsReceivedServerOp(ServerOperationItemModel sop)
	{
		Account.account.DailyQuests = OpSerializer<List<DailyQuestData>>.Deserialize(sop.data);
		
		if (OnDailyQuestsReceived != null) {
			OnDailyQuestsReceived();
		}
	}
	
	public static void DailyQuestRewardReceivedServerOp(ServerOperationItemModel sop)
	{
		int questId = OpSerializer<int>.Deserialize(sop.data);
		DailyQuest data = GameMetadata.DailyQuests[questId];

		// The reward is credited locally from metadata by quest ID. A currency type not listed
		// credits nothing but still raises the event.
		switch(data.RewardCurrencyType) {
			case CurrencyTypes.DustCount:
			Account.Dust += data.RewardValue;
            ApmetrixCustom.virtualItem("DustCollected", data.RewardValue, "Currency", "DailyQuest", 0, 0, 0);
			break;
			case CurrencyTypes.GemCount:
			Account.Gems += data.RewardValue;
			ApmetrixCustom.virtualItem("GemsCollected", data.RewardValue, "Currency", "DailyQuest", 0, 0, 0);
			break;
			case CurrencyTypes.GoldCount:
			Account.Gold += data.RewardValue;
			ApmetrixCustom.virtualItem("GoldCollected", data.RewardValue, "Currency", "DailyQuest", 0, 0, 0);
			break;
			case CurrencyTypes.OrbCount:
			Account.Orbs += data.RewardValue;
			ApmetrixCustom.virtualItem("OrbsCollected", data.RewardValue, "Currency", "DailyQuest", 0, 0, 0);
			break;
			case CurrencyTypes.TokenCount:
			Account.Tokens += data.RewardValue;
			ApmetrixCustom.virtualItem("TokensCollected", data.RewardValue, "Currency", "DailyQuest", 0, 0, 0);
			break;
		}

		DisplayUtils.Log("Daily Quest [" + data.Title + "] Reward Received!");
		
		if (OnDailyQuestRewardReceived != null) {
			OnDailyQuestRewardReceived(questId);
		}
	}

	/// <summary>
	/// request daily quest rewards
	/// </summary>
	/// <param name="id"></param>
	public static void RequestDailyQuestReward(int id)
	{        
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.DailyQuestRewardRequested,
            data = OpSerializer<int>.Serialize(id),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
	}

    /// <summary>
    /// request daily inactive quest cycle - for spending gold to get new quest target
    /// </summary>
    /// <param name="id"></param>
    public static void RequestCycleDailyQuest(int id)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.DailyQuestCycled,
            data = OpSerializer<int>.Serialize(id),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// request daily inactive quest start - for starting a new quest
    /// </summary>
    /// <param name="id"></param>
    public static void RequestStartDailyQuest(int id)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.DailyQuestStarted,
            data = OpSerializer<int>.Serialize(id),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// request unlocking of a daily quest slot
    /// </summary>
    public static void RequestUnlockDailyQuestSlot()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.DailyQuestSlotUnlocked,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
    }    

	public static void GameMetadataLoadHandler(ServerOperationItemModel sop)
	{
        // A failure to save metadata is not fatal. The received bytes are still loaded. Only a
        // failed load or a failed state change is fatal.
        try {
            try {
                GameMetadata.Save(sop.data);
            }
            catch (Exception ex) {
                DisplayUtils.LogException(ex);
                DisplayUtils.LogWarning("Unable to save downloaded game structure, game will proceed with supplied metadata");
            }
		    GameMetadata.LoadGameStruct(sop.data);
            Game.TransitionGameState(GameRunningState.AccountDataLoad);
        }
        catch (Exception ex) {
            Debug.LogException(ex);
            Game.TransitionGameState(GameRunningState.FatalException);
        }
	}
	
	public static void AccountDataLoadHandler(ServerOperationItemModel sop)
	{
        try {
			FullAccountData data = OpSerializer<FullAccountData>.Deserialize(sop.data);
            Account.LoadAccountData(data);

			// An unregistered account goes to the login screen after its data loads, and a
			// registered one goes straight to running.
			if (!AuthManager.IsRegistered){
				Game.TransitionGameState(GameRunningState.LoginScreen);
			}
			else {
				Game.TransitionGameState(GameRunningState.Running);	
			}
		} catch (Exception ex) {
			SystemLogger.LogException(ex, string.Empty);
			Game.TransitionGameState(GameRunningState.FatalException);
		}
	}



	/// <summary>
	/// Requests the game data from the game server.
	/// </summary>
	public static void RequestGameDataLoad()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.RequestGameData,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Requests the account data from the game server.
	/// </summary>
	public static void RequestAccountDataLoad()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.RequestAccountData,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}


	public static void HackAllianceListReceivedServerOp(ServerOperationItemModel sop)
	{
		// receive the alliance list here
		List<AllianceListData> allianceList = OpSerializer<List<AllianceListData>>.Deserialize(sop.data);
		
		// ensure the list was received
		if (allianceList == null) {
			return;
		}

		StringBuilder msg = new StringBuilder();
		msg.Append("Alliances:\n");
		foreach (AllianceListData alliance in allianceList) {
			// The member cap shown comes from AllianceData.MaxMembers and not from the payload.
			msg.Append(string.Format("<{0}> {1}: Members {2} / {3}\n", alliance.AllianceId, alliance.Name, alliance.MemberCount, AllianceData.MaxMembers));
		}

		DisplayUtils.Log (msg.ToString());
	}
	
	/// <summary>
	/// Requests the server to add the provided orbs to player account for hacking sake.
	/// </summary>
	/// <param name="val">Value.</param>
	public static void HackAddOrbs(int val)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddOrbs,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(val)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to add the provided gems to player account for hacking sake.
	/// </summary>
	/// <param name="val">Value.</param>
	public static void HackAddGems(int val)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddGems,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(val)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to add the provided gold to player account for hacking sake.
	/// </summary>
	/// <param name="val">Value.</param>
	public static void HackAddGold(int val)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddGold,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(val)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to add the provided dust to player account for hacking sake.
	/// </summary>
	/// <param name="val">Value.</param>
	public static void HackAddDust(int val)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddDust,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(val)
		};

		GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Requests the server to add the provided character to player account for hacking sake.
    /// </summary>
    /// <param name="id">Character id.</param>
    public static void HackAddCharacter(int id)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddCharacter,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(id)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server add every non locked, non special, single character barracks unit, over three stars to player account for hacking sake.
	/// </summary>
	public static void HackAddAllCharacters()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddAllCharacters,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void HackAddItem(int id)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddItem,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(id)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void HackAddAllItems()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddAllItems,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void HackAddBattleBoost(int id)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddBattleBoost,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(id)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void HackAddAllBattleBoosts()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddAllBattleBoosts,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void HackAddBattleFlag(int id)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddBattleFlag,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(id)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void HackAddAllBattleFlags()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddAllBattleFlags,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void HackSetTrophies(int val)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackSetTrophies,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(val)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void HackStartMission(int MissionID, int Difficulty, List<int> Team)
	{
		StartBattleRequestModel requestModel = new StartBattleRequestModel(){
			BattleType = BattleTypes.Campaign,
			MissionID = MissionID,
			Difficulty = Difficulty
		};
        // The team is copied into a new list, so later changes to the caller's list do not affect
        // the request.
        requestModel.Team = new List<int>();
        foreach (int id in Team) {
            requestModel.Team.Add(id);
        }

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.StartMissionBattle,
			data = OpSerializer<StartBattleRequestModel>.Serialize(requestModel),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);			
	}

    /// <summary>
    /// Requests the server to add the provided treasure chest to player account for hacking sake.
    /// </summary>
    /// <param name="chestType">Chest type.</param>
    /// <param name="chestLvl">Chest level.</param>
    public static void HackSendTreasureChest(ChestTypes chestType = ChestTypes.RareChest, int chestLvl = 1)
	{
		// The payload is the chest type as an int, then the level.
		int[] data = new int[] { (int)chestType, chestLvl };

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackTreasureChestAdded,
			priority = GameOpPriorities.medium,
			data = OpSerializer<int[]>.Serialize(data)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Resets the acount data to the default
	/// </summary>
	public static void HackResetAcountData()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackResetAccount,
			priority = GameOpPriorities.medium,
			data = new byte[0]
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	/// <summary>
	/// Ends all active battles immediately
	/// </summary>
	public static void HackEndAllBattles()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEndAllBattles,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}


	/// <summary>
	/// request that we end the battle
	/// </summary>
	public static void HackEndBattle(Guid battleGuid)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEndBattle,
			data = OpSerializer<Guid>.Serialize(battleGuid),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void HackResetDailyReward()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackResetDailyReward,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void HackAddTokens(int val)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAddTokens,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(val)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void HackResetDraft()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackResetDraft,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Request the current time of the server
	/// </summary>
	public static void RequestDebugTime()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackRequestTime,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

    /// <summary>
    /// Requests the server to log the client error sent
    /// </summary>
    public static void LogClientError(ClientErrorLogModel data)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.LogGameClientError,
            data = OpSerializer<ClientErrorLogModel>.Serialize(data),
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);        
    }
	
	
	/// <summary>
	/// Requests the server to create an alliance with the given name as this user
	/// </summary>
	public static void HackCreateAlliance(string allianceName)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAllianceCreated,
			data = OpSerializer<string>.Serialize(allianceName),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	
	/// <summary>
	/// Requests the server to just send us into an alliance with no approval for the purposes of testing
	/// </summary>
	public static void HackJoinAllianceByName(string allianceName)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAllianceMemberAdded,
			data = OpSerializer<string>.Serialize(allianceName),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	
	/// <summary>
	/// Requests the server to just insert us into an alliance with no approval for the purposes of testing
	/// </summary>
	public static void HackJoinAllianceById(int allianceId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAllianceMemberAddedById,
			data = OpSerializer<int>.Serialize(allianceId),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to complete the active raid encounter for the purposes of testing
	/// </summary>
	public static void HackCompleteActiveRaidEncounter()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackCompleteActiveRaidEncounter,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to remove us from our alliance
	/// </summary>
	public static void HackLeaveAlliance()
	{
		// just null out anything we have related to alliances
		Account.Alliance = null;
		Account.account.AllianceGuid = Guid.Empty;
		Account.account.PendingAllianceId = 0;

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAllianceMemberLeft,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to disband the alliance with the given id
	/// </summary>
	public static void HackDisbandAllianceById(int allianceId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAllianceDisbanded,
			data = OpSerializer<int>.Serialize(allianceId),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to disband all alliances
	/// </summary>
	public static void HackDisbandAllAlliances()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackDisbandAllAlliances,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// Requests the server to just return up a list of alliances
	/// </summary>
	public static void HackListAlliances(string filter)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackAllianceListRequested,
			data = OpSerializer<string>.Serialize(filter),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	#region Elite tournament
	public static void EliteTournamentEnteredServerOp(ServerOperationItemModel sop)
	{
		// receive the tournament data here
		EliteTournamentData data = OpSerializer<EliteTournamentData>.Deserialize(sop.data);
		
		// store it on the account
		Account.account.EliteTournamentData = data;

		if (OnEliteTournamentEnteredEvent != null) {
			OnEliteTournamentEnteredEvent();
		}
	}

	public static void CharacterDraftOptionsReceivedServerOp(ServerOperationItemModel sop)
	{
		List<int> data = OpSerializer<List<int>>.Deserialize (sop.data);
		// This assumes tournament data was received first. Otherwise EliteTournamentData is null.
		Account.account.EliteTournamentData.CharacterOptions = data;
	}
	
	public static void EliteTournamentRewardReceivedServerOp(ServerOperationItemModel sop)
	{
		List<TreasureChest> data = OpSerializer<List<TreasureChest>> . Deserialize (sop.data);

		// Chests with an item ID of 0 or below add nothing, but they are still passed to the
		// completion modal.
		foreach (TreasureChest chest in data) {
			if (chest.Item > 0) {
				Account.AddItem (chest.Item);
			}
		}

		ModalDraftCompleted.Show (data, DraftBattleMenu.OnRewardReceived);
	}

	/// <summary>
	/// Requests entry into the elite tournament
	/// </summary>
	public static void RequestEnterEliteTournament()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEnterEliteTournament,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestSubmitDraftCharacterSelection (int characterId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEliteTournamentCharacterSelected,
			priority = GameOpPriorities.low,
			data = SerializeOp<int>(characterId)
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestSubmitDraftItemSelection (int characterId, int itemId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEliteTournamentItemSelected,
			priority = GameOpPriorities.low,
			data = SerializeOp<int[]>(new int[] { characterId, itemId })
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	
	public static void RequestSubmitDraftCompleted()
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.HackEliteTournamentCompleted,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestQueueForEliteTournamentBattle(int seletedBattleBoost, List<int> selectedCharacters)
	{
		StartBattleRequestModel requestModel = new StartBattleRequestModel(){
			BattleType = BattleTypes.EliteTournament,
			BattleBoostID = seletedBattleBoost,
			Team = selectedCharacters
		};
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.EliteTournamentStarted,
			priority = GameOpPriorities.medium,
			data = OpSerializer<StartBattleRequestModel>.Serialize(requestModel)
		};
		
		GameOperationsManager.EnqueueClient(op);
		
	}

	/// <summary>
	/// Request the server to give us the rewards for our success in the tournament
	/// </summary>
	public static void RequestEliteTournamentReward()
	{
		// The draft rank is logged before the reward request, from the local victory count.
		ApmetrixCustom.logEvent(2, "Completed", "DraftTournament", EliteTournament.GetDraftRank(Account.CurrentDraftVictories));
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.EliteTournamentFinished,
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}
	#endregion

	#region Event handlers (CrowdInfo)
	public static void OnLeaderBoardDataReceived(ServerOperationItemModel sop)
	{
        LeaderboardDataModel data = OpSerializer<LeaderboardDataModel>.Deserialize(sop.data);
        if (data == null) {
            return;
        }

        if (OnLeaderboardDataReceived != null) {
            OnLeaderboardDataReceived(data);
        }
    }

	/// <summary>
	/// The arena tournament's info: the account's own standing (trophies, percentile) on the board.
	/// </summary>
	public static void OnTournamentInfoServerOp(ServerOperationItemModel sop)
	{
		LeaderboardAccountDataModel data = OpSerializer<LeaderboardAccountDataModel>.Deserialize(sop.data);
		if (data != null && OnTournamentInfoReceived != null) {
			OnTournamentInfoReceived(data);
		}
	}
				
    /// <summary>
    /// request server's leaderboard data for specified LeaderBoardType
    /// </summary>
    /// <param name="type"></param>
    public static void RequestLeaderboardData(LeaderboardTypes type)
    {
        Debug.Log("GameOperations.RequestLeaderboardData");
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.LeaderBoardDataRequested,
            data = SerializeOp<LeaderboardTypes>(type),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
    }

    public static void RequestTournamentInfo()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.TournamentInfoRequested,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);    
    }	
	#endregion


	public static void RequestActivateTitle(int titleId)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ActiveTitleChanged,
			data = SerializeOp<int>(titleId),
			priority = GameOpPriorities.low
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	/// <summary>
	/// rewardId names the reward option the player picked; 0 names none.
	/// </summary>
	public static void RequestDailyReward(int rewardId = 0)
	{
		// This sends at most one request per server calendar day. LastDailyReward is set to
		// ServerTime.Now when the reward arrives, so a second call on the same date returns early.
		if (Account.account.LastDailyReward.Date >= ServerTime.Now.Date) {
			return;
		}
		
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DailyRewardRequested,
			data = SerializeOp<int>(rewardId),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestDailyQuest()
	{
	}

	public static void RequestArenaQuestReward()
	{
		// Don't allow the button to be pressed more than once for a given count
		if (Account.account.DailyQuestCounter < 3) {
			return;
		}

		// Cache the quest counter in case of abuse later
		_cachedDailyQuestCounter = Account.account.DailyQuestCounter;
		// Reset the count to 0 so that it can't be claimed a second time
		Account.account.DailyQuestCounter = 0;

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.DailyQuestArenaRequested,
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void RequestOpenMapChest(bool wasLocked)
	{
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.MapOpenLockedChestRequested,
			data = OpSerializer<bool>.Serialize(wasLocked),
			priority = GameOpPriorities.medium
		};
		
		GameOperationsManager.EnqueueClient(op);
	}

	public static void DailyRewardReceivedServerOp(ServerOperationItemModel sOp)
	{
		// The claim date is recorded when the reward arrives, which gates RequestDailyReward until
		// the next server day.
		Account.account.LastDailyReward = ServerTime.Now;
		int characterId = DeserializeOp<int>(sOp.data);

		// After the tutorial the daily reward is shown in a modal. Before it, the ID is granted
		// directly as one battle boost.
		if (Account.HasProfileItem("tutOver") && Account.GetProfileItem("tutOver") == "true") {
			DailyRewardModal.Show(characterId);
		} else {
			Account.AddBattleBoost(characterId, 1);
		}
	}

	public static void ArenaQuestRewardReceivedServerOp(ServerOperationItemModel sOp)
	{
		TreasureChest chest = DeserializeOp<TreasureChest>(sOp.data);

		// An item ID of 0 or below means no item, so nothing is added, no callback runs and
		// nothing is logged.
		if (chest.Item > 0) {

			Account.AddItem(chest.Item);

			// If the modal is active, call the callback
			if (ArenaQuestModal.ActiveInstance != null) {
				ArenaQuestModal.ActiveInstance.QuestRewardReceived(chest);
			}

			// Log quest rewarded and item type
			Item itemData = GameMetadata.Items[chest.Item];
			ApmetrixCustom.logEvent(2, "Completed_Arena_Quest", _cachedDailyQuestCounter.ToString(), itemData.Rarity);
		}
	}
	
	/// <summary>
	/// Reception of a treasure chest. Game rewards return this
	/// op when awarding gear.
	/// </summary>
	/// <param name="sOp">Data provided from server.</param>
	public static void TreasureChestReceivedServerop(ServerOperationItemModel sOp)
	{
        TreasureChest chest = DeserializeOp<TreasureChest>(sOp.data);
        iConsole.HideConsole();
		iWait.Hide();

		// Save the item that we received
		if (chest.Item > 0) {
			Account.AddItem(chest.Item);
		}

		// Log type of chest rewarded
		ApmetrixCustom.logEvent(2, "Opened", chest.ChestType.ToString());
		
		// Gear crates are opened by the workshop or the crate modal
        if (chest.ChestType == ChestTypes.StandardGear ||
            chest.ChestType == ChestTypes.PremiumGear) 
        {
            // If the workshop is active, it should handle the open
            if (WorkshopMenu.ActiveInstance != null &&
                WorkshopMenu.ActiveInstance.CrateObject != null) 
            {
                WorkshopMenu.RemoteOpenCrate(chest);
            }
            // Otherwise, use the modal
            else {
                SingleCrateModal.Show(chest);
            }
        } 
		else
		{
            // Log generic currency received amounts
            if (chest.Gems > 0) {
                ApmetrixCustom.virtualItem("GemsCollected", chest.Gems, "Currency", "Chest", 0, 0, 0);
            }
			iChest.Show(chest);
		}
	}


	/// <summary>
	/// Returns false only when a non-null handler is already mapped. A key mapped to null counts as
	/// free, so ops mapped to null in the static constructor can be claimed once here. The lock
	/// guards only writes made through this method and ClearOpHandler.
	/// </summary>
	public static bool RegisterOpHandler(GameServerOps op, ServerOperationHandler handler)
	{
		lock (_mapLock) {
			if (ServerOpMappings.ContainsKey(op)) {
				// op has already been registered, return to fail
				if (ServerOpMappings[op] != null) {
					return false;
				}
				
				// op has not been registered yet, update to register based on last statement
				ServerOpMappings[op] = handler;
			}
			else {
				// op has not been registered ever, add it to the op map
				ServerOpMappings.Add(op, handler);
			}
			
			
			// op has been registered, return success
			return true;
		}
	}

	/// <summary>
	/// This keeps the key and sets its handler to null, so a later RegisterOpHandler for the same
	/// op succeeds. A missing key is added with a null handler.
	/// </summary>
	public static void ClearOpHandler(GameServerOps op)
	{
		lock (_mapLock) {
			if (ServerOpMappings.ContainsKey(op)) {
				ServerOpMappings[op] = null;
			}
			else {
				ServerOpMappings.Add(op, null);
			}
		}
	}

    public static void OnPurchaseStartedServerOp(ServerOperationItemModel sop)
    {
        OrderStatus statusData = DeserializeOp<OrderStatus>(sop.data);

        if (OnPurchaseStarted != null) {
            OnPurchaseStarted(statusData);
        }
    }

    public static void OnPurchaseVerifiedServerOp(ServerOperationItemModel sop)
    {
        OrderStatus statusData = DeserializeOp<OrderStatus>(sop.data);

        if (OnPurchaseVerified != null) {
            OnPurchaseVerified(statusData);
        }
    }

	public static void OnShopBundlePurchasedOp(ServerOperationItemModel sop)
	{
		ShopBundleData data = DeserializeOp<ShopBundleData>(sop.data);
        if (data == null) {
            return;
        }

        // check if the premium bundle had been purchased before, if not add it
        if (!Account.account.PurchasedBundles.Contains(data.BundleType))
        {
            Account.account.PurchasedBundles.Add(data.BundleType);
        }

        // Add the battle flag
        Account.AddBattleFlag(data.BattleFlag);

        // Add battle boosts
        foreach (int boostId in data.BattleBoosts.Keys) {
            Account.AddBattleBoost(boostId, data.BattleBoosts[boostId]);
        }

        // Add all items
        foreach (int itemId in data.Items.Where(c => c.Item > 0).Select(c => c.Item)) {
            Account.AddItem(itemId);
        }

		// Add the character
		Account.AddCharacter(data.Character);
		// The granted character becomes the barracks default selection.
		BarracksMenu.DefaultCharacterTarget = data.Character;

		
		iWait.Hide();
		ModalOpenShopBundle.Show(data);
	}

    public static void RequestStartPurchase(int ProductID)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.StartPurchase,
            data = OpSerializer<int>.Serialize(ProductID),
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

    public static void RequestVerifyGoogleIABPurchase(GooglePurchase info)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.VerifyGoogleIABPackage,
            data = SerializeOp<GooglePurchase>(info),
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

	/// <summary>
	/// Request activation of a battle flag. Ensures that a user-defined set is already on the server
	/// </summary>
	/// <param name="battleFlagID">ID of battle flag to activate</param>
    public static void RequestActivateBattleFlag(int battleFlagID)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.BattleFlagActivated,
            data = SerializeOp<int>(battleFlagID),
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

	/// <summary>
	/// Request purchase of a battle boost
	/// </summary>
	/// <param name="battleBoostId">Battle boost identifier.</param>
	/// <param name="quantity">Quantity.</param>
	public static void RequestPurchaseBattleBoost(int battleBoostId, int quantity)
    {
		int[] packet = new int[]{battleBoostId, quantity};
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.BattleBoostPurchased,
            data = SerializeOp<int[]>(packet),
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

	public static void RequestPurchaseBattleFlag(int battleFlagId)
    {
        int packet = battleFlagId;
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.BattleFlagPurchased,
            priority = GameOpPriorities.medium,
            data = SerializeOp<int>(packet)
        };

        GameOperationsManager.EnqueueClient(op);

		// Analytics reads the flag's metadata after the enqueue, so an unknown ID reaches the
		// server before the lookup.
		ApmetrixCustom.virtualItem("BattleFlag_Purchased", 1, GameMetadata.BattleFlags[battleFlagId].Name, "Shop", GameMetadata.BattleFlags[battleFlagId].PurchaseCost, 0, 0);
    }

    /// <summary>
    /// Purchase a bundle
    /// </summary>
    /// <param name="bundleType">type of the bundle to purchase</param>
    public static void RequestPurchaseShopBundle(int bundleType)
	{
		ShopBundle data = ShopBundle.GetBundleInfo ((ShopBundleTypes)bundleType);

		if (data == null) {
			return;
		}

		int cost = data.Cost;
		
		// Too few gems opens the gem purchase modal and sends no request. A null bundle also
		// returns before any wait screen is shown.
		if (Account.Gems < cost) {
			PurchaseGemsModal.Show(cost);
			return;
		}
		
		iWait.Show ();
		
		// predict change in gems client side for hopefully faster display update
		Account.Gems -= cost;

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.PurchaseShopBundle,
			priority = GameOpPriorities.medium,
			data = SerializeOp<int>(data.BundleType)
		};
		
		GameOperationsManager.EnqueueClient(op);

		ApmetrixCustom.virtualItem("Purchased", 1, data.Name, "Shop", cost, 0, 0);
	}

    #region Chat Stuffs

    public static void ChatMessageReceivedServerOp(ServerOperationItemModel sOp)
    {
        if (OnChatMessageReceived != null) {
            ChatMessage msgData = DeserializeOp<ChatMessage>(sOp.data);
            OnChatMessageReceived(msgData);
        }
    }

    public static void ChatLogReceviedServerOp(ServerOperationItemModel sOp)
    {
        if (OnChatLogReceived != null) {
            List<ChatMessage> logData = DeserializeOp<List<ChatMessage>>(sOp.data);
            OnChatLogReceived(logData);
        }
    }

    public static void ChatInboxReceivedServerOp(ServerOperationItemModel sOp)
    {
        // A null payload raises no inbox event.
        if (OnChatInboxReceived != null && sOp.data != null) {
            List<GameMessage> logData = DeserializeOp<List<GameMessage>>(sOp.data);
            OnChatInboxReceived(logData);
        }        
    }

    public static void PrivateMessageReceivedServerOp(ServerOperationItemModel sOp)
    {
        if (OnPrivateMessageReceived != null) {
            GameMessage msgData = DeserializeOp<GameMessage>(sOp.data);
            OnPrivateMessageReceived(msgData);
        }
    }

    public static void PrivateMessageDeletedServerOp(ServerOperationItemModel sOp)
    {
        if (OnPrivateMessageDeleted != null) {
           OnPrivateMessageDeleted(DeserializeOp<string>(sOp.data));
        }
    }
    #endregion

    #region Friend List Stuffs
    public static void FriendListServerOp(ServerOperationItemModel sOp)
    {
        if (OnRequestFriendListReceived != null) {
            List<Friendship> friends = DeserializeOp<List<Friendship>>(sOp.data);
            OnRequestFriendListReceived(friends);
        }
    }

    public static void FriendRequestSentServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRequestSent != null) {
            Friendship friend = DeserializeOp<Friendship>(sOp.data);
            OnFriendRequestSent(friend);
        }
    }

    public static void FriendRequestFailedServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRequestFailed != null) {
            int acc = DeserializeOp<int>(sOp.data);
            OnFriendRequestFailed(acc);
        }
    }

    public static void FriendRequestReceivedServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRequestReceived != null) {
            Friendship requestor = DeserializeOp<Friendship>(sOp.data);
            OnFriendRequestReceived(requestor);
        }
    }

    public static void FriendRequestAcceptedServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRequestAccepted != null) {
            Friendship accepter = DeserializeOp<Friendship>(sOp.data);
            OnFriendRequestAccepted(accepter);
        }
    }

    public static void FriendRequestRejectedServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRequestRejected != null) {
            int rejecter = DeserializeOp<int>(sOp.data);
            OnFriendRequestRejected(rejecter);
        }        
    }

    public static void FriendRequestCanceledServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRequestCanceled != null) {
            int canceler = DeserializeOp<int>(sOp.data);
            OnFriendRequestCanceled(canceler);
        }
    }

    public static void FriendRemovedServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendRemoved != null) {
            int removedId = DeserializeOp<int>(sOp.data);
            OnFriendRemoved(removedId);
        }
    }

    public static void FriendOnlineServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendOnlineStatusChanged != null) {
            int friendAcct = DeserializeOp<int>(sOp.data);
            // Status changes for accounts missing from the local friend list are ignored.
            if (Account.FriendList.ContainsKey (friendAcct))
                OnFriendOnlineStatusChanged (friendAcct, true);
        }        
    }

    public static void FriendOfflineServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendOnlineStatusChanged != null) {
            int friendAcct = DeserializeOp<int>(sOp.data);
            if (Account.FriendList.ContainsKey (friendAcct))
                OnFriendOnlineStatusChanged (friendAcct, false);
        }        
    }

    public static void FriendIgnoredServerOp(ServerOperationItemModel sOp)
    {
        if (OnFriendIgnored != null) {
			Friendship ignored = DeserializeOp<Friendship>(sOp.data);
            OnFriendIgnored (ignored);
        }         
    }

    /// <summary>
    /// The server's answer to an entered refer-a-friend code, for the code dialog if it is open.
    /// </summary>
    public static void ReferAFriendRequestResponseServerOp(ServerOperationItemModel sOp)
    {
        if (ModalEnterReferAFriendCode.ActiveInstance != null) {
            ModalEnterReferAFriendCode.ActiveInstance.CodeResponseReceived(DeserializeOp<ReferAFriendResponse>(sOp.data));
        }
    }

	public static void FriendStatsUpdatedServerOp(ServerOperationItemModel sOp)
	{
		if (OnFriendStatsUpdated != null) {
			FriendStatsInfo stats = DeserializeOp<FriendStatsInfo>(sOp.data);
			
			OnFriendStatsUpdated (stats);
		}
	}
    #endregion

    #region Daily Gift Chest Stuffs

    public static void DailyGiftsReceivedServerOp(ServerOperationItemModel sOp)
    {
        if (OnDailyGiftsReceived != null) {
            List<DailyGiftItem> pendingChests = DeserializeOp<List<DailyGiftItem>>(sOp.data);
           OnDailyGiftsReceived(pendingChests);
        }        
    }

    public static void DailyGiftNotificationServerOp(ServerOperationItemModel sOp)
    {
        if (OnDailyGiftNotification != null) {
            DailyGiftItem pendingNotification = DeserializeOp<DailyGiftItem>(sOp.data);
            OnDailyGiftNotification(pendingNotification);
        }        
    }

    public static void DailyChestRedeemedServerOp(ServerOperationItemModel sOp)
    {
        RedeemedDailyGiftItem redeemedChest = DeserializeOp<RedeemedDailyGiftItem>(sOp.data);

        // Only a positive item ID is added. The modal is shown either way.
        if (redeemedChest.Chest.Item > 0) {
            Account.AddItem(redeemedChest.Chest.Item);
        }

        GiftChestModal.Show(redeemedChest, null);
    }

    #endregion

    #region Requesting Chat Stuffs

    public static void RequestChatLog()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.ChatLogRequested,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);        
    }

    public static void RequestSendChatMessage(ChatMessage msg)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.ChatMessageSent,
            data = SerializeOp<ChatMessage>(msg),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);        
    }

    public static void RequestChatInbox()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.ChatInboxRequested,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                
    }

    public static void RequestSendPrivateMessage(int recipientId, string text)
    {
        GameMessage msg = new GameMessage();
        msg.DestinationId = recipientId;
        msg.Message = text;
        msg.MessageType = MessageTypes.Private;

        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.PrivateMessageSent,
            data = SerializeOp<GameMessage>(msg),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);        
    }

    public static void RequestMarkPrivateMessageAsRead(string messageId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.MarkPrivateMessageAsRead,
            data = SerializeOp<string>(messageId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);        
    }

    public static void RequestDeletePrivateMessage(string messageId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.DeletePrivateMessage,
            data = SerializeOp<string>(messageId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);         
    }
    #endregion

    #region Requesting Friend List Stuffs

    public static void RequestSendFriendRequest(int accountId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.FriendRequestSent,
            data = SerializeOp<int>(accountId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                
    }

    public static void RequestAcceptFriendRequest(int accountRefId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.FriendRequestAccepted,
            data = SerializeOp<int>(accountRefId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                        
    }

    public static void RequestRejectFriendRequest(int accountRefId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.FriendRequestRejected,
            data = SerializeOp<int>(accountRefId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                                
    }

    public static void RequestCancelFriendRequest(int accountRefId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.FriendRequestCanceled,
            data = SerializeOp<int>(accountRefId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                                        
    }

    public static void RequestRemoveFriend(int accountRefId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.FriendRemoved,
            data = SerializeOp<int>(accountRefId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                                        
    }

    public static void RequestStopIgnoringAccount(int accountRefId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.FriendIgnored,
            data = SerializeOp<int>(accountRefId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                                                
    }
    
    /// <summary>
    /// Request for the server to put an end to this accounts shenanigans
    /// </summary>
    /// <param name="accountRefId"></param>
    public static void RequestReportAbuse(int accountRefId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.ReportAbuse,
            data = SerializeOp<int>(accountRefId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                                                        
    }

    public static void RequestFriendList()
    {
        ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.FriendListRefreshRequest,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);        
    }

	/// <summary>
	/// Sends request to server to get full list of daily gift chests
	/// </summary>
    public static void RequestPendingGiftChests()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.DailyGiftChestsRequested,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);                        
    }

    /// <summary>
    /// Send a gift chest to the specified account
    /// </summary>
    /// <param name="targetAccountID"></param>
    public static void RequestSendGiftChest(int targetAccountID)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.SendDailyGiftChest,
            priority = GameOpPriorities.low,
            data = OpSerializer<int>.Serialize(targetAccountID)
        };

        GameOperationsManager.EnqueueClient(op);                                
    }

    /// <summary>
    /// Redeem pending daily gift
    /// </summary>
    public static void RequestRedeemDailyGift(long giftID)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.RedeemDailyGift,
            priority = GameOpPriorities.low,
            data = OpSerializer<long>.Serialize(giftID)
        };

        GameOperationsManager.EnqueueClient(op);                                        
    }

    /// <summary>
    /// Redeem all pending daily gifts
    /// </summary>
    public static void RequestRedeemAllDailyGifts(long maxGiftID)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.RedeemAllDailyGifts,
            priority = GameOpPriorities.low,
            data = OpSerializer<long>.Serialize(maxGiftID)
        };

        GameOperationsManager.EnqueueClient(op);                                        
    }
    #endregion

    #region WorldEventStuffs

    public static void TokensModifiedServerOp(ServerOperationItemModel sOp)
    {
        if (OnEventTokensModified != null) {
            int tokens = DeserializeOp<int>(sOp.data);
            OnEventTokensModified(tokens);
        }
    }

    /// <summary>
    /// Request a new wave of World Event encounters
    /// This has no effect on the player's current encounter, it just
    /// starts constructing new encounters ahead of time.
    /// </summary>
    public static void RequestStartWorldEventWave()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.StartWorldEventBattle,
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Request continuation of the current wave of World Event encounters
    /// </summary>
    public static void RequestContinueWorldEventWave()
    {
		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.ContinueWorldEventBattle,
			priority = GameOpPriorities.low
		};

		GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Request to enter a World Event encounter and send the team selection
    /// </summary>
    /// <param name="boostId">Battle Boost or -1 for none</param>
    /// <param name="characterIds">Selected characters</param>
    public static void RequestStartWorldEventBattle(int boostId, List<int> characterIds)
    {
		StartBattleRequestModel data = new StartBattleRequestModel(){
			BattleType = BattleTypes.WorldEvent,
			BattleBoostID = boostId,
            Team = characterIds
		};

		ClientOperationItem op = new ClientOperationItem {
			op = GameClientOps.StartWorldEventBattleRequest,
			data = SerializeOp<StartBattleRequestModel>(data),
			priority = GameOpPriorities.low
		};

		GameOperationsManager.EnqueueClient(op);
    }

    #endregion

    #region Tutorials, rewards, referrals, admin

    public static void RegisterTutorialProgress(int progress)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.SetTutorialProgress,
            priority = GameOpPriorities.low,
            data = SerializeOp<int>(progress)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    public static void RegisterContextualTutorialCompleted(ContextualTutorials tutorial)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.SetContextualTutorialCompleted,
            priority = GameOpPriorities.low,
            data = SerializeOp<int>((int)tutorial)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Redeems one pending account reward by its id.
    /// </summary>
    public static void RedeemAccountReward(long rewardId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.RedeemAccountReward,
            priority = GameOpPriorities.medium,
            data = SerializeOp<long>(rewardId)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Submits the friend code of the account that referred this player; the server answers
    /// with ReferAFriendRequestResponse.
    /// </summary>
    public static void SubmitReferAFriendAccount(string friendCode)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.ReferAFriendSubmitted,
            priority = GameOpPriorities.medium,
            data = SerializeOp<string>(friendCode)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Confirms the referring account's friend code once the player has accepted it.
    /// </summary>
    public static void ConfirmReferAFriendAccount(string friendCode)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.ReferAFriendSubmissionConfirmed,
            priority = GameOpPriorities.medium,
            data = SerializeOp<string>(friendCode)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Moderator/admin: sends the chest described by the model to its target account.
    /// </summary>
    public static void RequestSendAdminChest(AdminChestData adminChest)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.SendAdminChest,
            priority = GameOpPriorities.medium,
            data = SerializeOp<AdminChestData>(adminChest)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    #endregion

    #region Alliance raid encounter and horde battles

    /// <summary>
    /// Request beginning of the given alliance raid encounter
    /// </summary>
    public static void RequestBeginAllianceRaidEncounter(int encounterId)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.AllianceRaidEncounterStarted,
            data = OpSerializer<int>.Serialize(encounterId),
            priority = GameOpPriorities.low
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Asks for the statuses of the other accounts in the battle; they arrive as
    /// UpdateAllRemoteAccountStatuses.
    /// </summary>
    public static void RequestRemoteAccountStatuses()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.RequestRemoteAccountStatuses,
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

    public static void HordeCharacterDefeated()
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.HordeCharacterDefeated,
            priority = GameOpPriorities.medium
        };

        GameOperationsManager.EnqueueClient(op);
    }

    /// <summary>
    /// Reports damage (negative for a heal) to a character whose health the server keeps.
    /// </summary>
    public static void PersistedCharacterHelthModified(PersistedCharacterHealthModification modification)
    {
        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.PersistedCharacterHealthModified,
            priority = GameOpPriorities.medium,
            data = SerializeOp<PersistedCharacterHealthModification>(modification)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    public static event System.Action OnPurchaseReviveAndContinueSuccess;
    public static event System.Action OnPurchaseReviveAndContinueFailed;

    /// <summary>
    /// Buys reviving the defeated team to continue the battle. Without enough gems onFailed runs
    /// and the gem purchase is offered; otherwise the server's answer raises the success or
    /// failure event.
    /// </summary>
    public static void PurchaseReviveAndContinue(int cost, System.Action onFailed)
    {
        if (Account.Gems < cost)
        {
            if (onFailed != null)
                onFailed();
            PurchaseGemsModal.Show(cost);
            return;
        }

        ClientOperationItem op = new ClientOperationItem {
            op = GameClientOps.PurchaseReviveAndContinue,
            priority = GameOpPriorities.medium,
            data = SerializeOp<int>(cost)
        };

        GameOperationsManager.EnqueueClient(op);
    }

    public static void PurchaseReviveAndContinueSuccessServerOp(ServerOperationItemModel sop)
    {
        if (OnPurchaseReviveAndContinueSuccess != null)
            OnPurchaseReviveAndContinueSuccess();
    }

    public static void PurchaseReviveAndContinueFailedServerOp(ServerOperationItemModel sop)
    {
        if (OnPurchaseReviveAndContinueFailed != null)
            OnPurchaseReviveAndContinueFailed();
    }

    #endregion
}
