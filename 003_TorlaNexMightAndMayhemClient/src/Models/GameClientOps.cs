namespace TorlaNex.MightAndMayhem.Client.Models
{
	/// <summary>
	/// Codes are grouped in blocks of 256, and each block starts at an explicit value. An entry
	/// inside a block takes the previous value plus one. Adding one can collide with the next
	/// block's explicit start or change values the server expects.
	/// </summary>
	public enum GameClientOps
	{
		/// <summary>
		/// Block 0: values 1 to 8.
		/// </summary>
		ReloadAccountData = 1,
		GameValidation,
		LoadGameMetadata,
		AuthenticateUser,
		RegisterUser,
		RegisterDevice,
		LogClientError,
		RegisterIOSPushToken,
		/// <summary>
		/// Block 1 starts at 256 rather than 257, unlike most other blocks.
		/// </summary>
		SetSessionID = 256,
		GetSystemAnnouncement,
		GetSystemMailbox,
		MarkSystemMessageRead,
		OpenSystemMessage,
		SetDisplayName,
		ChangeEmail,
		ConnectToFaceBook,
		Logout,
		RequestAdBanner,
		ActivateTitle,
		AccountHeartbeat,
		AddOrUpdateProfileItem,
		DeleteProfileItem,
		ActivateBattleFlag,
		MapChestOpened,
		RequestDailyReward,
		RequestDailyQuests,
		RequestDailyQuestReward,
		RegisterDialogueCompleted,
		ResetPassword,
		ChangePassword,
		RequestArenaQuestReward,
		RequestCycleDailyQuest,
		RequestStartDailyQuest,
		RequestUnlockDailyQuestSlot,
		RequestPendingAccountRewards,
		RedeemAccountReward,
		RedeemAllAccountRewards,
		RedeemFacebookGems,
		RequestCollectGoldFromGoldmine,
		RequestArenaTournamentReward,
		RequestArenaTournamentSeasonReward,
		RequestDailyRewardReroll,
		RequestRedeemPromoCode,
		RequestAdReward,
		/// <summary>
		/// 769 is 3 × 256 + 1. GetAchievementReward is pinned to 773, so 772 is not assigned.
		/// </summary>
		GetLocalAnalytics = 769,
		GetLocalAnalyticByID,
		PostLocalAnalytic,
		GetAchievementReward = 773,
		/// <summary>
		/// Block 4 starts at 1025. The explicit gaps, such as 1028 and 1030, keep those values
		/// unassigned.
		/// </summary>
		BoostFighter = 1025,
		TrainFighter,
		EarlyPurchaseCharacter,
		SpecialPurchaseCharacter = 1029,
		UpgradeCharacter = 1031,
		DestroyCharacter = 1033,
		DeployCharacters,
		RequestExternalBarracks,
		PurchaseCharacter,
		FinishTraining = 1038,
		PurchaseCastleUpgrade = 1040,
		PurchaseBattleBoost,
		PurchaseBattleFlag,
		FinishCastleUpgrade,
		RequestStartingCharacters,
		SetActiveSkinPackage,
		PurchaseSkinPackage,
		PurchaseCharacterCrate,
		/// <summary>
		/// StartMission alone uses block 5, at 1282.
		/// </summary>
		StartMission = 1282,
		/// <summary>
		/// Block 6 covers purchases, from 1537 to 1545.
		/// </summary>
		CurrencyTransaction = 1537,
		PurchaseCompleted,
		PurchaseGold,
		BeginPurchase,
		VerifyGooglePurchase,
		VerifyApplePurchase,
		PurchaseShopBundle,
		VerifyAmazonPurchase,
		VerifyEditorPurchase,
		/// <summary>
		/// Block 7 starts at 1792.
		/// </summary>
		SetTutorialProgress = 1792,
		SetContextualTutorialCompleted,
		ResetContextualTutorials,
		/// <summary>
		/// Block 8 starts at 2049. GetTournamentInfo is pinned to 2051.
		/// </summary>
		GetLeaderboardData = 2049,
		GetTournamentInfo = 2051,
		/// <summary>
		/// Social block 9 runs from 2305 to SendAdminChest at 2327.
		/// </summary>
		GetChatLog = 2305,
		SendChatMessage,
		GetChatInbox,
		SendPrivateMessage,
		MarkPrivateMessageRead,
		SendFriendRequest,
		ReportAbuse,
		RemoveFriend,
		GetFriendList,
		AcceptFriendRequest,
		RejectFriendRequest,
		CancelFriendRequest,
		StopIgnoringPlayer,
		PostSocialFriendList,
		IgnorePlayer,
		DeletePrivateMessage,
		SendGiftChest,
		RedeemDailyGift,
		RedeemAllDailyGifts,
		RequestPendingDailyGifts,
		ReferAFriendSubmitted,
		ReferAFriendSubmissionConfirmed,
		SendAdminChest,
		/// <summary>
		/// Battle block 10 runs from 2560 to HordeCharacterDefeated at 2593.
		/// </summary>
		StartSandboxBattle = 2560,
		LogBattleResults,
		GetBattleResults,
		QueueForMatch,
		UseBattleAbility,
		DequeueForMatch,
		RequestEndRound,
		ForfeitBattle,
		UseBattleBoost,
		PlayerReady,
		RequestDuel,
		AcceptDuel,
		RejectDuel,
		DuelPlayerReady,
		PlayerAbilityAnimationCompleted,
		CancelDuel,
		DisplayEmote,
		PlayerTurnCompleted,
		PlayerRoundCompleted,
		PlayerCharacterDefeated,
		PlayerCharacterRevived,
		QueueForDraftMatch,
		DequeueForDraftMatch,
		StartHordeBattle,
		StartRaidBattle,
		StartTutorialBattle,
		SendBattleResults,
		SendBattleData,
		RequestResumeSavedBattle,
		RequestForfeitSavedBattle,
		RequestRemoteAccountStatuses,
		PurchaseReviveAndContinue,
		PersistedCharacterHealthModified,
		HordeCharacterDefeated,
		/// <summary>
		/// Block 11 is declared out of numeric order. SellItem through FinishCraftingItem are 2816
		/// to 2818 and PurchaseItemCrate is 2819. EquipItem and SellItemAll are 2820 and 2821, and
		/// the crate entries continue from 2822 to MassSellItem at 2827. Each explicit value must
		/// not land on one already used.
		/// </summary>
		SellItem = 2816,
		UpgradeItem,
		FinishCraftingItem,
		/// <summary>
		/// Pinned to 2820, which skips over the 2819 assigned further down.
		/// </summary>
		EquipItem = 2820,
		SellItemAll,
		/// <summary>
		/// Pinned back to 2819. The next entry is pinned again so that it does not reuse 2820.
		/// </summary>
		PurchaseItemCrate = 2819,
		PurchasePremiumCrate = 2822,
		PurchasePremiumCrateBundle,
		PurchaseTokenStandardCrate,
		PurchaseTokenPremiumCrate,
		UnequipItem,
		MassSellItem,
		/// <summary>
		/// Block 12 starts at 3072.
		/// </summary>
		StartWorldEventBattle = 3072,
		StartWorldEventWave,
		ContinueWorldEventWave,
		/// <summary>
		/// Block 13 starts at 3328.
		/// </summary>
		RequestEnterEliteTournament = 3328,
		RequestSubmitDraftCharacterSelection,
		RequestSubmitDraftItemSelection,
		RequestSubmitDraftCompleted,
		RequestQueueForEliteTournamentBattle,
		RequestEliteTournamentReward,
		/// <summary>
		/// Alliance block 15 starts at 3840 and runs to 3863.
		/// </summary>
		RequestAllianceList = 3840,
		RequestAllianceData,
		RequestCreateAlliance,
		RequestAllianceMembership,
		RequestLeaveAlliance,
		RequestPromoteAllianceMember,
		RequestDemoteAllianceMember,
		SubmitAllianceChatMessage,
		EditAllianceAnnouncement,
		RequestAllianceLeaderboard,
		RequestBeginAllianceRaid,
		RequestBeginNextAllianceRaidEncounter,
		RequestStartAllianceRaidEncounterBattle,
		RequestAcceptAllianceMembershipRequest,
		RequestRejectAllianceMembershipRequest,
		RequestAllianceGemDeposit,
		RequestAllianceGoldDeposit,
		RequestCancelAllianceMembershipRequest,
		RequestKickAllianceMember,
		RequestPurchaseAllianceBoost,
		RequestAllianceReward,
		RequestPurchaseAllianceUpgrade,
		RequestResumeAllianceRaidEncounterBattle,
		NotifyAllianceRewardClaimed,
		/// <summary>
		/// Block 16 starts at 4096.
		/// </summary>
		RequestLanguageData = 4096,
		SetLanguage,
		/// <summary>
		/// 65281 is 255 × 256 + 1. These entries run to 65313 and stay below 65536.
		/// </summary>
		HackAddOrbs = 65281,
		HackAddGold,
		HackAddGems,
		HackAddAllCharacters,
		HackAddCharacter,
		HackSetTrophies,
		HackAddItem,
		HackCompleteMission,
		HackCompleteQuest,
		HackFlushAllData,
		HackResetAccount,
		HackSendTreasureChest,
		HackEndBattle,
		HackEndAllBattles,
		HackResetDailyReward,
		HackAddDust,
		HackAddTokens,
		HackDebugTime,
		HackAddAllItems,
		HackAddAllBattleBoosts,
		HackAddAllBattleFlags,
		HackAddBattleBoost,
		HackAddBattleFlag,
		HackResetDraft,
		HackCreateAlliance,
		HackJoinAllianceByName,
		HackJoinAllianceById,
		HackCompleteActiveRaidEncounter,
		HackLeaveAlliance,
		HackDisbandAllianceById,
		HackDisbandAllAlliances,
		HackListAlliances,
		HackEndAllianceRaid
	}
}
