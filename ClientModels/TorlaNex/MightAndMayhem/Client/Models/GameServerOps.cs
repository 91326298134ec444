/*
 * Server op codes laid out in blocks of 256, many starting at n × 256 + 1, with values counting up
 * by one inside a block and alias names at the end that reuse earlier values. Because aliases
 * share values, a switch cannot list a name and its alias as separate cases, and Enum.ToString may
 * return either name.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum GameServerOps
	{
		/// <summary>
		/// ServerError is 1 and the first block runs to SystemNoticeReceived at 12; no member is 0.
		/// </summary>
		ServerError = 1,
		SessionEstablished,
		AccessDenied,
		SessionExpired,
		GameSyncError,
		SessionInvalid,
		AccountAuthenticated,
		AuthenticationFailed,
		AccountRegistered,
		AccountRegistrationError,
		GameValidation,
		SystemNoticeReceived,
		/// <summary>
		/// SystemAnnouncement 257 starts block 1, which runs implicitly to
		/// ArenaTournamentRewardReceived at 277.
		/// </summary>
		SystemAnnouncement = 257,
		SystemMessage,
		SystemMailbox,
		AdBanner,
		EmailVerified,
		EmailChanged,
		DisplayNameChanged,
		TitleAdded,
		TitleRemoved,
		TitleActivated,
		DailyRewardReceived,
		DailyQuestsReceived,
		DailyQuestRewardReceived,
		ArenaQuestRewardReceived,
		DailyQuestProgressModified,
		AccountRewardsReceived,
		AccountRewardRedeemed,
		AccountRewardNotification,
		DailyRewardOptionsReceived,
		CastleUpgraded,
		ArenaTournamentRewardReceived,
		/// <summary>
		/// AchievementProgressModified is 514, the second slot of block 2 rather than its first.
		/// </summary>
		AchievementProgressModified = 514,
		LocalAnalyticsBundle = 769,
		LocalAnalytic,
		ExternalBarracksDataRetrieved = 1025,
		BarracksCapacityUpgraded,
		CharacterAdded,
		CharacterModified,
		CharacterDestroyed,
		CharacterUpgradeResponse,
		CharacterCrateOpened,
		CharacterCratesReceived,
		ExperienceModified = 1281,
		MissionUnlocked,
		MissionResults,
		QuestStarted,
		QuestEnded,
		/// <summary>
		/// CurrencyModified 1537 starts the largest block, which counts up to ItemCratesReceived at
		/// 1554; inserting a member here shifts every later value in the block.
		/// </summary>
		CurrencyModified = 1537,
		TransactionComplete,
		TransactionError,
		TransactionInformation,
		TreasureChestReceived,
		PurchaseStarted,
		PurchaseVerified,
		GemsModified,
		GoldModified,
		OrbsModified,
		DustModified,
		ChestBundleReceived,
		TokensModified,
		ShopBundlePurchased,
		ItemUpgradeResponse,
		ItemAdded,
		ItemCrateOpened,
		ItemCratesReceived,
		TrophiesModified = 2049,
		LeaderboardData,
		/// <summary>
		/// TournamentInfo is pinned at 2052, leaving 2051 without a name.
		/// </summary>
		TournamentInfo = 2052,
		ChatLog = 2305,
		ChatMessage,
		ChatInbox,
		PrivateMessage,
		PrivateMessageUpdated,
		FriendRequestSent,
		FriendRequestAccepted,
		FriendRequestRejected,
		RemoveFriend,
		FriendsList,
		FriendOnline,
		FriendOffline,
		FriendRequestRecieved,
		FriendIgnored,
		PrivateMessageDeleted,
		FriendStatsUpdated,
		DailyGiftsReceived,
		DailyGiftNotification,
		DailyChestRedeemed,
		ReferAFriendRequestResponse,
		/// <summary>
		/// StartBattle is 2560, exactly 10 × 256, so this block starts at slot 0 rather than 1.
		/// </summary>
		StartBattle = 2560,
		BattleResults,
		SetBattleData,
		StartMatch,
		/// <summary>
		/// Explicit values in the battle block leave 2564, 2566, 2567, 2572 and 2575 to 2577
		/// unnamed; casting one of those gives a value that Enum.IsDefined reports as undefined.
		/// </summary>
		TerminateBattleOps = 2565,
		AllBattleAssetsLoaded = 2568,
		DuelRequested,
		DuelRequestRejected,
		DuelRequestAccepted,
		DuelCanceled = 2573,
		BattleCanceled,
		ReceiveBattleEvent = 2578,
		BattleEnded,
		NotifyCharactersDamaged,
		NotifyCharactersDefeated,
		RaidBattleCompleted,
		RaidBattleFailed,
		NotifyRemoteAccountStatusUpdated,
		UpdateAllRemoteAccountStatuses,
		PurchaseReviveAndContinueSuccess,
		PurchaseReviveAndContinueFailed,
		/// <summary>
		/// EliteTournamentEntered 2816 is 11 × 256, another block starting at slot 0.
		/// </summary>
		EliteTournamentEntered = 2816,
		EliteTournamentRewardReceived,
		CharacterDraftOptionsReceived,
		/// <summary>
		/// AllianceListReceived 3072 is 12 × 256; the explicit values below skip 3084, 3086, 3088,
		/// 3102, 3104 and 3107.
		/// </summary>
		AllianceListReceived = 3072,
		AllianceCreated,
		AllianceDataReceived,
		AllianceMembershipRequestAccepted,
		AllianceMembershipRequestRejected,
		AllianceMemberLoggedIn,
		AllianceMemberLoggedOff,
		AllianceMemberAdded,
		AllianceMemberLeftAlliance,
		AllianceMemberPromoted,
		AllianceMemberDemoted,
		AllianceAnnouncementReceived,
		AllianceChatLogModified = 3085,
		AllianceActivityLogModified = 3087,
		AllianceRaidLogModified = 3089,
		AllianceGemStorageModified,
		AllianceGoldStorageModified,
		AllianceRaidStarted,
		AllianceRaidCompleted,
		AllianceRaidEncounterStarted,
		AllianceRaidEncounterCompleted,
		AllianceNameAlreadyTaken,
		AllianceMembershipRequested,
		AllianceLeaderboardData,
		AllianceAchievementProgressModified,
		AllianceAchievementCompleted,
		AllianceBoostActivated,
		AllianceRewardReceived = 3103,
		AllianceRewardAvailable = 3105,
		AllianceRaidEncounterResults,
		AllianceSoloEncounterResults = 3108,
		AllianceLevelModified,
		AllianceTransactionLogModified,
		/// <summary>
		/// HackAllianceListReceived 3328 is 13 × 256, and SendLanguageData below is 3840, which is
		/// 15 × 256.
		/// </summary>
		HackAllianceListReceived = 3328,
		SendLanguageData = 3840,
		ChatRoomAssigned,
		/// <summary>
		/// FullGameMetadata is 40960, that is 160 × 256, and PatchGameMetadata follows at 40961.
		/// </summary>
		FullGameMetadata = 40960,
		PatchGameMetadata,
		/// <summary>
		/// FullAccountData 61441 is 240 × 256 + 1, and the four full-data ops run to 61444.
		/// </summary>
		FullAccountData = 61441,
		FullCharacterData,
		FullCurrencyData,
		FullMissionData,
		/// <summary>
		/// Block 241 starts at 61697, that is 241 × 256 + 1.
		/// </summary>
		Refresh = 61697,
		SessionValidationCompleted,
		SystemMessageOpened,
		ResetPasswordCompleted,
		ChangePasswordCompleted,
		AchievementRewardReceived,
		CharactersAccountBound,
		ScoutResultsReceived,
		BattleStarted,
		BattleAbilityActivated,
		BattleAssetLoadCompleted,
		PurchaseCompleted,
		CurrencyPurchaseInfoReceived,
		CurrencyPurchaseCompleted,
		BattleStatsUpdate,
		RequestLeaderboardDataError,
		PrivateMessageDeletedFailed,
		FriendRequestCanceled,
		BattleAbilityUsedAction,
		EndRoundAction,
		MatchForfeitAction,
		BattleAbilityAnimationComplete,
		EmoteAction,
		BeginTurnAction,
		BeginRoundAction,
		GameMetadataLoadFailed,
		AccountDataLoadFailed,
		GameDataLoadFailed,
		/// <summary>
		/// FriendRequestFailed is 61725, the largest value, which still fits in 16 bits.
		/// </summary>
		FriendRequestFailed,
		/// <summary>
		/// Names that the code uses for ops the blocks above hold under another name.
		/// </summary>
		GameMessage = GameSyncError,
		SessionValidationFailed = SessionInvalid,
		AccountAuthenticationFailed = AuthenticationFailed,
		AccountRegistrationFailed = AccountRegistrationError,
		SystemAnnoucementReceived = SystemAnnouncement,
		SystemMessageReceived = SystemMessage,
		SystemMailboxReceived = SystemMailbox,
		AdBannerReceived = AdBanner,
		SetDisplayNameCompleted = DisplayNameChanged,
		ChangeEmailCompleted = EmailChanged,
		ActiveTitleModified = TitleActivated,
		CharacterRemoved = CharacterDestroyed,
		MissionBattleResults = MissionResults,
		/// <summary>
		/// CurrencyCountsModified maps to CurrencyModified (1537), while
		/// AccountCurrencyCountsModified further down maps to FullCurrencyData (61443).
		/// </summary>
		CurrencyCountsModified = CurrencyModified,
		LeaderBoardDataReceived = LeaderboardData,
		ChatLogReceived = ChatLog,
		ChatMessageReceived = ChatMessage,
		ChatInboxReceived = ChatInbox,
		PrivateMessageReceived = PrivateMessage,
		FriendRemoved = RemoveFriend,
		FriendOnlineStatusChanged = FriendOnline,
		FriendOfflineStatusChanged = FriendOffline,
		MatchEnded = BattleEnded,
		StartBattleRecieved = StartBattle,
		TerminateBattle = TerminateBattleOps,
		ClientAssetLoadCompleted = AllBattleAssetsLoaded,
		DuelRequestAction = DuelRequested,
		EliteTournamentDataReceived = EliteTournamentEntered,
		DraftCharactersReceived = CharacterDraftOptionsReceived,
		AllianceCreateAction = AllianceCreated,
		AllianceApplicationReceived = AllianceMembershipRequested,
		AllianceApplicationAccepted = AllianceMembershipRequestAccepted,
		AllianceApplicationRejected = AllianceMembershipRequestRejected,
		AllianceAnnouncementUpdated = AllianceAnnouncementReceived,
		AllianceLeaderboardDataReceived = AllianceLeaderboardData,
		GameMetadataLoad = FullGameMetadata,
		AccountDataLoad = FullAccountData,
		AccountCurrencyCountsModified = FullCurrencyData,
		Error = ServerError,
		FriendRequestReceived = FriendRequestRecieved,
		/// <summary>
		/// A member added after FriendList without a value would get 2315, the value of
		/// FriendOnline, so new ops need an explicit value or a place inside their block.
		/// </summary>
		FriendList = FriendsList
	}
}
