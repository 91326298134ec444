// Stand-in for the game's server: one game client's TCP connection. Frames are a 4-byte
// little-endian length and a protobuf NetworkMessage (MnMSerializer, PrefixStyle.Fixed32), as the
// client's iMessageProcessor reads and writes them; GameOpRequestModel comes in, and the replies
// to its ops go back in one ServerOpResponseModel frame. One method per client op.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using ProtoBuf;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.MightAndMayhem.Client.Auth;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;

namespace GameServer
{
	public sealed partial class Session
	{
		/// <summary>
		/// The client's receive limit (iMessageProcessor MaxMessageSize), prefix included.
		/// </summary>
		const int MaxFrameSize = 1048576;

		readonly Stream stream;
		readonly string name;
		readonly Server server;
		readonly List<ServerOperationItemModel> replies = new List<ServerOperationItemModel>();
		long sequence;
		ServerSession session;

		public Session(Stream stream, string name, Server server)
		{
			this.stream = stream;
			this.name = name;
			this.server = server;
		}

		#region Framing

		/// <summary>
		/// Reads frames until the client closes the connection or sends a frame it could not.
		/// </summary>
		public void Run()
		{
			var prefix = new byte[4];
			while (ReadFully(prefix))
			{
				int size = BitConverter.ToInt32(prefix, 0);
				if (size < 0 || size + 4 > MaxFrameSize)
				{
					Log("frame of {0} bytes is not a message; closing", size);
					return;
				}
				var frame = new byte[size + 4];
				Buffer.BlockCopy(prefix, 0, frame, 0, 4);
				if (!ReadFully(frame, 4, size))
					return;

				NetworkMessage message;
				using (var ms = new MemoryStream(frame))
					message = (NetworkMessage)new MnMSerializer().DeserializeWithLengthPrefix(ms, null, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);

				if (message.MessageType != NetworkMessageTypes.GameOperation)
				{
					Log("message type {0} ignored", message.MessageType);
					continue;
				}

				var request = Deserialize<GameOpRequestModel>(message.Data);
				foreach (ClientOperationItemModel op in request.Ops ?? new List<ClientOperationItemModel>())
				{
					try
					{
						Handle(op);
					}
					catch (ProtoException e)
					{
						Log("op {0}: data not readable ({1}); ignored", op.op, e.Message);
					}
				}
				if (session != null)
					server.Accounts.SetOnline(session.Account, this);
				Flush();
			}
		}

		bool ReadFully(byte[] buffer)
		{
			return ReadFully(buffer, 0, buffer.Length);
		}

		bool ReadFully(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				int n = stream.Read(buffer, offset, count);
				if (n <= 0)
					return false;
				offset += n;
				count -= n;
			}
			return true;
		}

		/// <summary>
		/// Sends the replies gathered for one request as one frame, written in a single send.
		/// </summary>
		void Flush()
		{
			lock (replies)
				FlushLocked();
		}

		/// <summary>
		/// Sends one reply to this session from another session's thread (what one player's action
		/// brings to another), with whatever this session has gathered so far.
		/// </summary>
		public void Push<T>(GameServerOps op, T payload)
		{
			lock (replies)
			{
				Reply(op, payload);
				try
				{
					FlushLocked();
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException)
				{
					Log("{0} not delivered: connection gone", op);
				}
			}
		}

		void FlushLocked()
		{
			if (replies.Count == 0)
				return;

			var response = new ServerOpResponseModel();
			response.Ops.AddRange(replies);
			replies.Clear();
			var message = new NetworkMessage { MessageType = NetworkMessageTypes.SphereServerResponse, Data = Serialize(response) };

			byte[] frame;
			using (var ms = new MemoryStream())
			{
				new MnMSerializer().SerializeWithLengthPrefix(ms, message, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);
				frame = ms.ToArray();
			}
			if (frame.Length > MaxFrameSize)
			{
				Log("reply of {0} bytes is over the client's limit; not sent", frame.Length);
				return;
			}
			stream.Write(frame, 0, frame.Length);
		}

		/// <summary>
		/// An op's data, as the client's OpSerializer writes it: MnMSerializer, no length prefix.
		/// </summary>
		static byte[] Serialize<T>(T value)
		{
			using (var ms = new MemoryStream())
			{
				new MnMSerializer().Serialize(ms, value);
				return ms.ToArray();
			}
		}

		static T Deserialize<T>(byte[] data)
		{
			using (var ms = new MemoryStream(data ?? new byte[0]))
				return (T)new MnMSerializer().Deserialize(ms, null, typeof(T));
		}

		void Reply<T>(GameServerOps op, T payload)
		{
			ReplyRaw(op, Serialize(payload));
		}

		void ReplyRaw(GameServerOps op, byte[] data)
		{
			lock (replies)
				replies.Add(new ServerOperationItemModel { op = op, sequence = ++sequence, data = data });
		}

		void Log(string format, params object[] args)
		{
			Console.WriteLine("[{0}] {1}", name, string.Format(format, args));
		}

		#endregion

		void Handle(ClientOperationItemModel op)
		{
			switch (op.op)
			{
				case GameClientOps.GameValidationRequest: GameValidation(Deserialize<ValidateGameRequestModel>(op.data)); break;
				case GameClientOps.DeviceRegistration: DeviceRegistration(Deserialize<DeviceRegistrationRequestModel>(op.data)); break;
				case GameClientOps.SessionValidation: SessionValidation(Deserialize<ValidateSessionRequestModel>(op.data)); break;
				case GameClientOps.UserAuthentication: UserAuthentication(Deserialize<AuthenticateUserRequestModel>(op.data)); break;
				case GameClientOps.UserRegistration: UserRegistration(Deserialize<RegisterUserRequestModel>(op.data)); break;
				case GameClientOps.RequestGameData: RequestGameData(); break;
				case GameClientOps.RequestAccountData: RequestAccountData(); break;
				case GameClientOps.RequestLanguageData: RequestLanguageData(Deserialize<int>(op.data)); break;
				case GameClientOps.SystemAnnouncementRequest: SystemAnnouncementRequest(); break;
				case GameClientOps.AdBannerRequest: AdBannerRequest(); break;
				case GameClientOps.SystemMailboxRequest: SystemMailboxRequest(); break;
				case GameClientOps.ChatLogRequested: ChatLogRequested(); break;
				case GameClientOps.ChatInboxRequested: ChatInboxRequested(); break;
				case GameClientOps.ChatMessageSent: ChatMessageSent(Deserialize<ChatMessage>(op.data)); break;
				case GameClientOps.FriendListRefreshRequest: FriendListRefreshRequest(); break;
				case GameClientOps.FriendRequestSent: FriendRequestSent(Deserialize<int>(op.data)); break;
				case GameClientOps.FriendRequestAccepted: FriendshipAnswered(Deserialize<int>(op.data), FriendshipTypes.FriendRequest, GameServerOps.FriendRequestAccepted); break;
				case GameClientOps.FriendRequestRejected: FriendshipAnswered(Deserialize<int>(op.data), FriendshipTypes.FriendRequest, GameServerOps.FriendRequestRejected); break;
				case GameClientOps.FriendRequestCanceled: FriendshipAnswered(Deserialize<int>(op.data), FriendshipTypes.FriendRequestSent, GameServerOps.FriendRequestCanceled); break;
				case GameClientOps.FriendRemoved: FriendshipAnswered(Deserialize<int>(op.data), FriendshipTypes.Friend, GameServerOps.FriendRemoved); break;
				case GameClientOps.PrivateMessageSent: PrivateMessageSent(Deserialize<GameMessage>(op.data)); break;
				case GameClientOps.MarkPrivateMessageAsRead: MarkPrivateMessageAsRead(Deserialize<string>(op.data)); break;
				case GameClientOps.DeletePrivateMessage: DeletePrivateMessage(Deserialize<string>(op.data)); break;
				case GameClientOps.ReferAFriendSubmitted: ReferAFriend(Deserialize<string>(op.data), false); break;
				case GameClientOps.ReferAFriendSubmissionConfirmed: ReferAFriend(Deserialize<string>(op.data), true); break;
				case GameClientOps.BattleBoostPurchased: BattleBoostPurchased(Deserialize<int[]>(op.data)); break;
				case GameClientOps.BattleFlagPurchased: BattleFlagPurchased(Deserialize<int>(op.data)); break;
				case GameClientOps.BattleFlagActivated: BattleFlagActivated(Deserialize<int>(op.data)); break;
				case GameClientOps.PurchaseGoldPackage: PurchaseGoldPackage(Deserialize<float>(op.data)); break;
				case GameClientOps.PurchaseShopBundle: PurchaseShopBundle(Deserialize<int>(op.data)); break;
				case GameClientOps.CharacterPurchase: CharacterPurchase(Deserialize<int>(op.data)); break;
				case GameClientOps.CharacterEarlyAllianceUnlock: CharacterEarlyAllianceUnlock(Deserialize<int>(op.data)); break;
				case GameClientOps.CharacterBoost: CharacterBoost(Deserialize<int[]>(op.data)); break;
				case GameClientOps.CharacterTraining: CharacterTraining(Deserialize<int>(op.data)); break;
				case GameClientOps.CharacterFinishTraining: CharacterFinishTraining(Deserialize<int[]>(op.data)); break;
				case GameClientOps.CharacterUpgrade: CharacterUpgrade(Deserialize<int>(op.data)); break;
				case GameClientOps.CharacterSkinPackagePurchase: CharacterSkinPackagePurchase(Deserialize<int[]>(op.data)); break;
				case GameClientOps.CharacterSkinPackageActivate: CharacterSkinPackageActivate(Deserialize<int[]>(op.data)); break;
				case GameClientOps.WorkshopItemUpgrade: WorkshopItemUpgrade(Deserialize<int>(op.data)); break;
				case GameClientOps.WorkshopItemUpgradeComplete: WorkshopItemUpgradeComplete(Deserialize<int>(op.data)); break;
				case GameClientOps.WorkshopItemSell: WorkshopItemSell(Deserialize<int>(op.data)); break;
				case GameClientOps.WorkshopItemSellAll: WorkshopItemSellAll(Deserialize<int>(op.data)); break;
				case GameClientOps.WorkshopItemEquip: WorkshopItemEquip(Deserialize<int[]>(op.data)); break;
				case GameClientOps.HackAddItem: HackAddItem(Deserialize<int>(op.data)); break;
				case GameClientOps.StartMissionBattle: StartMissionBattle(Deserialize<StartBattleRequestModel>(op.data)); break;
				case GameClientOps.CreateSandboxBattle: CreateSandboxBattle(Deserialize<SandboxBattleRequestModel>(op.data)); break;
				case GameClientOps.HackEnterEliteTournament: EnterEliteTournament(); break;
				case GameClientOps.HackEliteTournamentCharacterSelected: DraftCharacterSelected(Deserialize<int>(op.data)); break;
				case GameClientOps.HackEliteTournamentItemSelected: DraftItemSelected(Deserialize<int[]>(op.data)); break;
				case GameClientOps.HackEliteTournamentCompleted: DraftCompleted(); break;
				case GameClientOps.EliteTournamentStarted: EliteTournamentStarted(Deserialize<StartBattleRequestModel>(op.data)); break;
				case GameClientOps.EliteTournamentFinished: EliteTournamentFinished(); break;
				case GameClientOps.HackResetDraft: HackResetDraft(); break;
				case GameClientOps.ClientAssetLoadAction: ClientAssetLoadAction(); break;
				case GameClientOps.BattleAbilityUsedAction: BattleAbilityUsedAction(Deserialize<UseBattleAbilityModel>(op.data)); break;
				case GameClientOps.BattleActivateBoost: BattleActivateBoost(Deserialize<UseBattleAbilityModel>(op.data)); break;
				case GameClientOps.MatchForfeitAction: MatchForfeitAction(); break;
				case GameClientOps.SendBattleResults: SendBattleResults(Deserialize<BattleResultsModel>(op.data)); break;
				case GameClientOps.StartBattle: QueueForMatch(Deserialize<StartBattleRequestModel>(op.data)); break;
				case GameClientOps.TerminateBattle: DequeueForMatch(); break;
				case GameClientOps.EndRoundAction: EndRoundAction(); break;
				case GameClientOps.SendEmoteRequestAction: SendEmoteRequestAction(Deserialize<int[]>(op.data)); break;
				case GameClientOps.DuelRequestAction: RequestDuel(Deserialize<DuelRequestModel>(op.data)); break;
				case GameClientOps.DuelRequestAccepted: AcceptDuel(Deserialize<DuelRequestModel>(op.data)); break;
				case GameClientOps.DuelRequestRejected: RejectDuel(Deserialize<DuelRequestModel>(op.data)); break;
				case GameClientOps.DuelCanceled: CancelDuel(); break;
				case GameClientOps.DuelBattleStarted: DuelPlayerReady(Deserialize<StartBattleRequestModel>(op.data)); break;
				case GameClientOps.DailyQuestArenaRequested: ArenaQuestReward(); break;
				case GameClientOps.LeaderBoardDataRequested: LeaderboardData(Deserialize<LeaderboardTypes>(op.data)); break;
				case GameClientOps.TournamentInfoRequested: TournamentInfo(); break;
				case GameClientOps.ProfileItemAddOrUpdate: ProfileItemAddOrUpdate(Deserialize<KeyValuePair<string, string>>(op.data)); break;
				case GameClientOps.ProfileItemDelete: ProfileItemDelete(Deserialize<string>(op.data)); break;
				case GameClientOps.SetDisplayName: SetDisplayName(Deserialize<string>(op.data)); break;
				case GameClientOps.ResetPassword: ResetPassword(Deserialize<string>(op.data)); break;
				case GameClientOps.ChangePassword: ChangePassword(Deserialize<string>(op.data)); break;
				case GameClientOps.SystemMarkMessageAsRead: SystemMarkMessageAsRead(Deserialize<string>(op.data)); break;
				case GameClientOps.SystemMessageOpened: SystemMessageOpened(Deserialize<string>(op.data)); break;
				case GameClientOps.HackAddGold: HackAddGold(Deserialize<int>(op.data)); break;
				case GameClientOps.HackAddGems: HackAddGems(Deserialize<int>(op.data)); break;
				case GameClientOps.HackAddOrbs: HackAddOrbs(Deserialize<int>(op.data)); break;
				case GameClientOps.HackAddDust: HackAddDust(Deserialize<int>(op.data)); break;
				case GameClientOps.HackAddTokens: HackAddTokens(Deserialize<int>(op.data)); break;
				case GameClientOps.HackAddCharacter: HackAddCharacter(Deserialize<int>(op.data)); break;
				case GameClientOps.HackAddAllCharacters: HackAddAllCharacters(); break;
				case GameClientOps.HackSetTrophies: HackSetTrophies(Deserialize<int>(op.data)); break;
				case GameClientOps.HackResetDailyReward: HackResetDailyReward(); break;
				case GameClientOps.HackRequestTime: HackRequestTime(); break;
				case GameClientOps.SendAdminChest: SendAdminChest(Deserialize<AdminChestData>(op.data)); break;
				case GameClientOps.DailyGiftChestsRequested: DailyGiftChestsRequested(); break;
				case GameClientOps.SendDailyGiftChest: SendDailyGiftChest(Deserialize<int>(op.data)); break;
				case GameClientOps.CastleUpgrade: CastleUpgrade(); break;
				case GameClientOps.CastleFinishUpgrade: CastleFinishUpgrade(Deserialize<int[]>(op.data)); break;
				case GameClientOps.CharacterStartingListSet: CharacterStartingListSet(Deserialize<List<int>>(op.data)); break;
				case GameClientOps.AchievementRewardRequested: AchievementRewardRequested(Deserialize<int>(op.data)); break;
				case GameClientOps.DailyQuestRewardRequested: DailyQuestRewardRequested(Deserialize<int>(op.data)); break;
				case GameClientOps.DailyQuestCycled: DailyQuestCycled(Deserialize<int>(op.data)); break;
				case GameClientOps.DailyQuestStarted: DailyQuestStarted(Deserialize<int>(op.data)); break;
				case GameClientOps.DailyQuestSlotUnlocked: DailyQuestSlotUnlocked(); break;
				case GameClientOps.DailyRewardRequested: DailyRewardRequested(Deserialize<int>(op.data)); break;
				case GameClientOps.HackTreasureChestAdded: HackTreasureChestAdded(Deserialize<int[]>(op.data)); break;
				case GameClientOps.MapOpenLockedChestRequested: MapOpenLockedChestRequested(Deserialize<bool>(op.data)); break;
				case GameClientOps.WorkshopItemPurchaseCrateType1: WorkshopItemPurchaseCrate(TorlaNex.MightAndMayhem.Client.Models.ChestTypes.StandardGear); break;
				case GameClientOps.WorkshopItemPurchaseCrateType2: WorkshopItemPurchaseCrate(TorlaNex.MightAndMayhem.Client.Models.ChestTypes.PremiumGear); break;
				case GameClientOps.RedeemDailyGift: RedeemDailyGift(Deserialize<long>(op.data)); break;
				case GameClientOps.RedeemAllDailyGifts: RedeemAllDailyGifts(Deserialize<long>(op.data)); break;
				case GameClientOps.AllianceListRequested: AllianceListRequested(Deserialize<string>(op.data)); break;
				case GameClientOps.AllianceLeaderboardRequested: AllianceLeaderboardRequested(Deserialize<LeaderboardTypes>(op.data)); break;
				case GameClientOps.AllianceDataRequested: AllianceDataRequested(); break;
				case GameClientOps.AllianceCreated: AllianceCreated(Deserialize<NewAllianceModel>(op.data)); break;
				case GameClientOps.AllianceApplicationSubmitted: AllianceApplicationSubmitted(Deserialize<AllianceMembershipRequestModel>(op.data)); break;
				case GameClientOps.AllianceApplicationCanceled: AllianceApplicationCanceled(); break;
				case GameClientOps.AllianceApplicationAccepted: AllianceApplicationAccepted(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceApplicationRejected: AllianceApplicationRejected(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceLeft: AllianceLeft(); break;
				case GameClientOps.AllianceMemberPromoted: AllianceMemberPromoted(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceMemberDemoted: AllianceMemberDemoted(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceMemberRemoved: AllianceMemberRemoved(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceChatMessageReceived: AllianceChatMessageReceived(Deserialize<string>(op.data)); break;
				case GameClientOps.AllianceAnnouncementEdited: AllianceAnnouncementEdited(Deserialize<string[]>(op.data)); break;
				case GameClientOps.AllianceGemDepositRequested: AllianceGemDepositRequested(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceGoldDepositRequested: AllianceGoldDepositRequested(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceRaidStarted: AllianceRaidStarted(Deserialize<int>(op.data)); break;
				case GameClientOps.AllianceRaidEncounterStarted: AllianceRaidEncounterStarted(); break;
				case GameClientOps.AllianceRaidEncounterBattle: AllianceRaidEncounterBattle(Deserialize<StartBattleRequestModel>(op.data)); break;
				case GameClientOps.RequestPurchaseAllianceBoost: PurchaseAllianceBoost(Deserialize<int>(op.data)); break;
				case GameClientOps.RequestAllianceReward: AllianceReward(Deserialize<int>(op.data)); break;
				case GameClientOps.RequestPurchaseAllianceUpgrade: PurchaseAllianceUpgrade(); break;
				case GameClientOps.StartWorldEventBattleRequest: StartWorldEventBattleRequest(Deserialize<StartBattleRequestModel>(op.data)); break;
				case GameClientOps.StartWorldEventBattle: StartWorldEventWave(); break;
				case GameClientOps.ContinueWorldEventBattle: ContinueWorldEventWave(); break;
				case GameClientOps.WorkshopItemPurchaseCrateType4: PurchaseTokenCrate(false); break;
				case GameClientOps.WorkshopItemPurchaseCrateType5: PurchaseTokenCrate(true); break;
				case GameClientOps.ScreenUpdate: break;
				case GameClientOps.LogGameClientError: ClientError(Deserialize<ClientErrorLogModel>(op.data)); break;
				default: Log("op {0} ({1}) not handled; ignored", op.op, (int)op.op); break;
			}
		}

		#region Start-up and sign-in

		/// <summary>
		/// The versions the server runs and the hash of the game data it serves; offline while the
		/// server is in maintenance.
		/// </summary>
		void GameValidation(ValidateGameRequestModel request)
		{
			Log("game validation: device type {0}, application {1}; game version {2}, client reported version {3}", request.DeviceTypeID, request.ApplicationGuid, server.GameVersion, server.LastClientVersion);
			Reply(GameServerOps.GameValidation, new ValidateGameResponseModel {
				GameVersion = server.GameVersion,
				MetadataVersion = server.GameData.Version,
				ServerBuild = Server.ServerBuild,
				MetadataHash = server.GameData.Hash,
				SystemOffline = server.Maintenance
			});
		}

		/// <summary>
		/// A device seen before gets its account back; a new device gets a new guest account.
		/// Either way the device gets a new session.
		/// </summary>
		void DeviceRegistration(DeviceRegistrationRequestModel request)
		{
			if (request.DeviceGuid == Guid.Empty)
			{
				Log("device registration without a device id; refused");
				Reply(GameServerOps.Error, "Device registration needs a device id.");
				return;
			}
			ServerAccount account = server.Accounts.FindByDevice(request.DeviceGuid) ?? server.Accounts.Create(null, null, null);
			session = server.Accounts.OpenSession(account, request.DeviceGuid);
			Log("device {0} ({1}) registered to account {2}", request.DeviceGuid, request.DeviceTypeID, account.AccountId);
			// SessionEstablished is the op the client's ServerOpMappings maps to DeviceRegisteredServerOp.
			Reply(GameServerOps.SessionEstablished, SessionResponse());
		}

		void SessionValidation(ValidateSessionRequestModel request)
		{
			ServerSession found = server.Accounts.FindSession(request.SessionGuid);
			if (found == null)
			{
				Log("session {0} not found", request.SessionGuid);
				Reply(GameServerOps.SessionValidationFailed, new AuthErrorResponseModel { ErrorCode = AccountServerResponseCode.RecordNotFound, ResponseMessage = "Session not found." });
				return;
			}
			session = found;
			Log("session {0} of account {1} validated", found.SessionGuid, found.Account.AccountId);
			Reply(GameServerOps.SessionValidationCompleted, SessionResponse());
		}

		/// <summary>
		/// By e-mail and password, or by a device and the account it is bound to.
		/// </summary>
		void UserAuthentication(AuthenticateUserRequestModel request)
		{
			ServerAccount account;
			if (!string.IsNullOrEmpty(request.Email))
			{
				account = server.Accounts.FindByEmail(request.Email);
				if (account == null)
				{
					AuthenticationFailed(AccountServerResponseCode.ErrorInvalidEmail, "No account exists with that e-mail address.");
					return;
				}
				if (!account.CheckPassword(request.Password))
				{
					AuthenticationFailed(AccountServerResponseCode.ErrorInvalidLoginCredentials, "The e-mail address or password is wrong.");
					return;
				}
			}
			else if (!string.IsNullOrEmpty(request.SocialAccountID))
			{
				AuthenticationFailed(AccountServerResponseCode.ErrorInvalidLoginCredentials, "No account is bound to that social account.");
				return;
			}
			else
			{
				account = server.Accounts.Find(request.AccountGuid);
				if (account == null || request.DeviceGuid == Guid.Empty || server.Accounts.FindByDevice(request.DeviceGuid) != account)
				{
					AuthenticationFailed(AccountServerResponseCode.ErrorInvalidLoginCredentials, "The device is not bound to that account.");
					return;
				}
			}
			session = server.Accounts.OpenSession(account, request.DeviceGuid);
			Log("account {0} signed in", account.AccountId);
			Reply(GameServerOps.AccountAuthenticated, SessionResponse());
		}

		void AuthenticationFailed(AccountServerResponseCode code, string message)
		{
			Log("authentication failed: {0}", message);
			Reply(GameServerOps.AccountAuthenticationFailed, new AuthErrorResponseModel { ErrorCode = code, ResponseMessage = message });
		}

		/// <summary>
		/// Registers the guest account named in the request (or a new one) with an e-mail and a
		/// password; the password rule is the client's own (ModalRegisterAccount: 8 characters).
		/// </summary>
		void UserRegistration(RegisterUserRequestModel request)
		{
			string email = request.Email == null ? string.Empty : request.Email.Trim();
			ServerAccount account = server.Accounts.Find(request.AccountGuid);
			if (email.Length < 3 || !email.Contains("@"))
				RegistrationFailed(AccountServerResponseCode.InvalidEmailAddress, "That is not an e-mail address.");
			else if (request.Password == null || request.Password.Length < 8)
				RegistrationFailed(AccountServerResponseCode.InvalidUsernameAndOrPassword, "The password needs at least 8 characters.");
			else if (server.Accounts.FindByEmail(email) != null)
				RegistrationFailed(AccountServerResponseCode.EmailAddressInUse, "That e-mail address is in use.");
			else if (account != null && account.IsRegistered)
				RegistrationFailed(AccountServerResponseCode.AccountAlreadyBound, "The account is already registered.");
			else
			{
				if (account == null)
					account = server.Accounts.Create(request.DisplayName, null, null);
				server.Accounts.Register(account, email, request.Password, request.DisplayName);

				ServerSession current = server.Accounts.FindSession(request.SessionGuid);
				if (current == null || current.Account != account)
					current = server.Accounts.OpenSession(account, request.DeviceGuid != Guid.Empty ? request.DeviceGuid : session != null ? session.DeviceGuid : Guid.Empty);
				session = current;
				Log("account {0} registered as {1}", account.AccountId, email);
				Reply(GameServerOps.AccountRegistered, SessionResponse());
			}
		}

		void RegistrationFailed(AccountServerResponseCode code, string message)
		{
			Log("registration failed: {0}", message);
			Reply(GameServerOps.AccountRegistrationFailed, new AuthErrorResponseModel { ErrorCode = code, ResponseMessage = message });
		}

		AuthSessionResponseModel SessionResponse()
		{
			ServerAccount account = session.Account;
			return new AuthSessionResponseModel {
				SessionGuid = session.SessionGuid,
				AccountGuid = account.AccountGuid,
				DeviceGuid = session.DeviceGuid,
				IsRegistered = account.IsRegistered,
				DisplayName = account.DisplayName,
				AccountID = account.AccountId,
				AccountEmail = account.Email,
				IsTempPassword = account.IsTempPassword,
				Role = account.Role,
				GameStructureVersion = server.GameData.Version,
				GameBuildVersion = server.GameVersion,
				GameServerVersion = Server.ServerBuild
			};
		}

		#endregion

		#region Game and account data

		void RequestGameData()
		{
			Log("game data sent ({0} bytes)", server.GameData.Compressed.Length);
			ReplyRaw(GameServerOps.GameMetadataLoad, server.GameData.Compressed);
		}

		/// <summary>
		/// Whether the connection has a session; without one the request gets an Error op.
		/// </summary>
		bool SignedIn(string what)
		{
			if (session != null)
				return true;
			Log("{0} before signing in; refused", what);
			Reply(GameServerOps.Error, what + " needs a signed-in session.");
			return false;
		}

		/// <summary>
		/// The signed-in account's data, stamped with the server's time, its daily quests filled.
		/// </summary>
		void RequestAccountData()
		{
			if (!SignedIn("account data"))
				return;
			ServerAccount account = session.Account;
			lock (account)
			{
				account.Data.account.CurrentServerTime = DateTime.UtcNow;
				UpdateWorldEventWave(account.Data.account);
				FillDailyQuests(account.Data.account);
				account.Data.account.DisplayName = account.DisplayName;
				Reply(GameServerOps.AccountDataLoad, account.Data);
			}
		}

		void RequestLanguageData(int languageId)
		{
			LanguageData language = server.GameData.Strings(languageId);
			Log("language {0}: {1} strings", languageId, language.Strings.Count);
			Reply(GameServerOps.SendLanguageData, language);
		}

		#endregion

		#region Messages and chat

		void SystemAnnouncementRequest()
		{
			if (server.GameData.Announcement != null)
				Reply(GameServerOps.SystemAnnoucementReceived, server.GameData.Announcement);
		}

		/// <summary>
		/// The server holds no ad banner, so there is nothing to answer.
		/// </summary>
		void AdBannerRequest()
		{
		}

		void SystemMailboxRequest()
		{
			if (!SignedIn("mailbox"))
				return;
			lock (session.Account)
				Reply(GameServerOps.SystemMailboxReceived, new List<GameMessage>(session.Account.Mailbox));
		}

		void ChatLogRequested()
		{
			lock (server.Accounts.ChatLog)
				Reply(GameServerOps.ChatLogReceived, new List<ChatMessage>(server.Accounts.ChatLog));
		}

		void ChatInboxRequested()
		{
			if (!SignedIn("chat inbox"))
				return;
			lock (session.Account)
				Reply(GameServerOps.ChatInboxReceived, new List<GameMessage>(session.Account.Inbox));
		}

		void ClientError(ClientErrorLogModel error)
		{
			Log("client error (account {0}, device {1}): {2}\n{3}", error.AccountGuid, error.DeviceGuid, error.ErrorMessage, error.StackTrace);
		}

		#endregion
	}
}
