/*
 * Two players on one GameServer: the game, signed in to the main menu with the StartTests account,
 * and OtherDevice, a raw TCP client that registers a fresh guest device and exchanges
 * length-prefixed NetworkMessages. Each test calls the game's Account and GameOperations methods
 * or presses its UI, and the other device sends ops and waits for the server's replies with
 * Expect. Expect runs the game's frames through StartTests.RunUntil while it reads, so the game's
 * queued ops go out and its replies are handled during the wait. Every OtherDevice opened is kept
 * in a list so that Dispose closes each connection before the game is torn down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using ProtoBuf;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Auth;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using Xunit;

/// <summary>
/// Chat, friends, gift chests, private messages and refer-a-friend between two players on one
/// GameServer: the game (signed in on the main menu, as StartTests starts it) and a second device
/// that speaks the game's protocol on its own connection.
/// </summary>
[Collection("Engine")]
public class SocialTests : IClassFixture<StartTests.GameServerProcess>, IDisposable
{
	readonly StartTests start;
	readonly StartTests.GameServerProcess server;
	/// <summary>
	/// Every device a test opens, so Dispose can close them all even when an assertion fails
	/// midway.
	/// </summary>
	readonly List<OtherDevice> others = new List<OtherDevice>();

	public SocialTests(StartTests.GameServerProcess server)
	{
		// Kept for its TcpPort, which each OtherDevice connects to.
		this.server = server;
		start = new StartTests(server);
	}

	[Fact]
	public void ChatLine_ReachesTheOtherPlayer_AndANewSignInGetsTheLog()
	{
		SignInToTheMainMenu();
		OtherDevice other = Other();
		StartTests.RunUntil(() => iChatTab.ActiveInstance != null, "the chat tab");

		iChatTab.ActiveInstance.ChatInput.text = "hello from the game";
		// The tab takes no press while it builds the lines of the log (earlier tests' lines), so
		// the send is pressed until it empties the input.
		StartTests.RunUntil(() => { StartTests.Press(iChatTab.ActiveInstance, "submitChat"); return iChatTab.ActiveInstance.ChatInput.text.Length == 0; }, "the line sent");
		// Expect passes over other replies, such as the earlier chat log, until this op arrives.
		ChatMessage line = other.Expect<ChatMessage>(GameServerOps.ChatMessageReceived);
		other.Send(GameClientOps.ChatMessageSent, new ChatMessage { Message = "hello back" });

		Assert.Equal("hello from the game", line.Message);
		Assert.Equal(Account.AccountID, line.SourceId);
		StartTests.RunUntil(() => Account.ChatLog.Values.Any(m => m.Message == "hello back" && m.SourceId == other.AccountId), "the other player's line");
		// The server's log, as a later sign-in receives it, must already hold the game's line.
		other.Send(GameClientOps.ChatLogRequested, 0);
		Assert.Contains(other.Expect<List<ChatMessage>>(GameServerOps.ChatLogReceived), m => m.Message == "hello from the game");
	}

	[Fact]
	public void FriendRequest_AcceptedThenAGiftChestFromTheChatLine_ThenRemoved_ReachesBothPlayers()
	{
		SignInToTheMainMenu();
		OtherDevice other = Other();

		// The other device asks to befriend the game: the sender is answered with
		// FriendRequestSent, and the game's list gets a FriendRequest entry.
		other.Send(GameClientOps.FriendRequestSent, Account.AccountID);
		Assert.Equal(FriendshipTypes.FriendRequestSent, other.Expect<Friendship>(GameServerOps.FriendRequestSent).FriendshipType);
		StartTests.RunUntil(() => Account.FriendList.ContainsKey(other.AccountId), "the friend request");
		Assert.Equal(FriendshipTypes.FriendRequest, Account.FriendList[other.AccountId].FriendshipType);

		Account.AcceptFriendRequest(other.AccountId);
		// The acceptance reaches the requester carrying the accepter's account id.
		Friendship accepted = other.Expect<Friendship>(GameServerOps.FriendRequestAccepted);
		StartTests.RunUntil(() => Account.FriendList[other.AccountId].FriendshipType == FriendshipTypes.Friend, "the accepted friendship");
		Assert.Equal(Account.AccountID, accepted.AccountID);
		Assert.Equal(FriendshipTypes.Friend, accepted.FriendshipType);

		// The friend's chat line offers the friend's menu; its gift chest reaches the friend, who opens it.
		other.Send(GameClientOps.ChatMessageSent, new ChatMessage { Message = "a friend's line" });
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<iChatMessage>().Any(m => m.Message.text == "a friend's line"), "the friend's chat line");
		iChatMessage line = UnityEngine.Object.FindObjectsOfType<iChatMessage>().Single(m => m.Message.text == "a friend's line");
		// A press down and then up acts as a tap on the line, which opens the friend's context
		// menu.
		line.OnPress(true);
		line.OnPress(false);
		Assert.Equal(new[] { "Send Message", "Request Duel", "Gift Chest!", "Ignore User" }, iContextMenu.ButtonData.Select(b => b.Title));
		TapMenu("Gift Chest!");
		DailyGiftItem gift = other.Expect<DailyGiftItem>(GameServerOps.DailyGiftNotification);
		Assert.Equal(Account.AccountID, gift.SenderID);
		// The friend redeems by the gift's id; the chest it receives must carry gold.
		other.Send(GameClientOps.RedeemAllDailyGifts, gift.DailyGiftID);
		Assert.True(other.Expect<RedeemedDailyGiftItem>(GameServerOps.DailyChestRedeemed).Chest.Gold > 0);
		// Sending the gift uses up the game's available gift chest.
		Assert.False(Account.account.GiftChestAvailable);

		Account.RemoveFriend(other.AccountId);
		// The removed friend is told the remover's account id.
		Assert.Equal(Account.AccountID, other.Expect<int>(GameServerOps.FriendRemoved));
		// A fresh friend list from the server must no longer hold the game's account.
		other.Send(GameClientOps.FriendListRefreshRequest, 0);
		Assert.DoesNotContain(other.Expect<List<Friendship>>(GameServerOps.FriendList), f => f.AccountID == Account.AccountID);
		Assert.False(Account.FriendList.ContainsKey(other.AccountId));
	}

	[Fact]
	public void PrivateMessage_ReachesTheFriend_StandsInTheInbox_IsMarkedReadAndDeleted()
	{
		SignInToTheMainMenu();
		OtherDevice other = Other();
		other.Send(GameClientOps.FriendRequestSent, Account.AccountID);
		StartTests.RunUntil(() => Account.FriendList.ContainsKey(other.AccountId), "the friend request");
		Account.AcceptFriendRequest(other.AccountId);
		StartTests.RunUntil(() => Account.FriendList[other.AccountId].FriendshipType == FriendshipTypes.Friend, "the friendship");

		Account.SendPrivateMessage(other.AccountId, "a private word");
		GameMessage sent = other.Expect<GameMessage>(GameServerOps.PrivateMessageReceived);
		Assert.Equal("a private word", sent.Message);
		Assert.Equal(Account.AccountID, sent.SourceId);

		// The reply is addressed to the game's account as a private message.
		other.Send(GameClientOps.PrivateMessageSent, new GameMessage { DestinationId = Account.AccountID, Message = "a word back", MessageType = MessageTypes.Private });
		StartTests.RunUntil(() => Account.ChatInbox.Values.Any(m => m.SourceId == other.AccountId), "the other player's message");
		GameMessage received = Account.ChatInbox.Values.Single(m => m.SourceId == other.AccountId);
		Account.MarkMessageAsRead(received.MessageId);
		GameOperations.RequestChatInbox();
		// It waits until the entry at that id compares unequal to the message read earlier, the
		// test's sign that a new inbox has replaced it, so HasViewed is read from the server's
		// copy.
		StartTests.RunUntil(() => Account.ChatInbox.ContainsKey(received.MessageId) && Account.ChatInbox[received.MessageId] != received, "the inbox again");
		Assert.True(Account.ChatInbox[received.MessageId].HasViewed);

		string deleted = null;
		Action<string> onDeleted = id => deleted = id;
		// The event is static, so the handler is removed in the finally block to keep it from
		// outliving this test.
		GameOperations.OnPrivateMessageDeleted += onDeleted;
		try
		{
			Account.DeletePrivateMessage(received.MessageId);
			StartTests.RunUntil(() => deleted != null, "the deletion");
		}
		finally
		{
			GameOperations.OnPrivateMessageDeleted -= onDeleted;
		}
		Assert.Equal(received.MessageId, deleted);
		Assert.False(Account.ChatInbox.ContainsKey(received.MessageId));
	}

	[Fact]
	public void ReferAFriendCode_OfAnotherAccount_ShowsItsName()
	{
		SignInToTheMainMenu();
		OtherDevice other = Other();
		SocialMenu.Show();
		StartTests.RunUntil(() => SocialMenu.ActiveInstance != null, "the social menu");
		StartTests.Press(SocialMenu.ActiveInstance, "referAFriend");
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ModalReferAFriend>().Length > 0, "the refer-a-friend screen");

		ModalEnterReferAFriendCode.Show();
		StartTests.RunUntil(() => ModalEnterReferAFriendCode.ActiveInstance != null, "the code dialog");
		ModalEnterReferAFriendCode dialog = ModalEnterReferAFriendCode.ActiveInstance;
		// The other account's own code, which the dialog should resolve to that account's display
		// name.
		dialog.CodeInput.text = FriendCodes.Encode(other.AccountId);
		var opened = System.Diagnostics.Stopwatch.StartNew();
		StartTests.RunUntil(() => opened.Elapsed.TotalSeconds > 0.6, "the end of the dialog's opening");
		// The submit is called directly once the 0.6 s wait is over.
		dialog.OnSubmitTapped();

		StartTests.RunUntil(() => dialog.Response.activeSelf, "the response");
		Assert.Equal(other.DisplayName, dialog.FriendName.text.text);
	}

	/// <summary>
	/// Taps the open context menu's entry of that title, as its button does.
	/// </summary>
	internal static void TapMenu(string title)
	{
		StartTests.RunUntil(() => iContextMenu.ActiveInstance != null, "the context menu");
		// First throws InvalidOperationException when no child of the menu carries that title as
		// its Sid.
		iContextMenu.ActiveInstance.OnButtonTapped(iContextMenu.ActiveInstance.GetComponentsInChildren<UnityEngine.Transform>().First(t => t.gameObject.GetSid() == title).gameObject);
	}

	void SignInToTheMainMenu()
	{
		StartTests.SignIn(start.StartToTheLoginScreen(), StartTests.Email, StartTests.Password);
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");
	}

	OtherDevice Other()
	{
		// Each call opens a new connection and a new guest account.
		var other = new OtherDevice(server.TcpPort);
		others.Add(other);
		return other;
	}

	public void Dispose()
	{
		foreach (OtherDevice other in others)
			other.Dispose();
		start.Dispose();
	}

	/// <summary>
	/// A second device on its own connection: a new guest account, sending ops and reading the
	/// server's replies as the game's message processor frames them. Waiting for a reply runs the
	/// game's frames, so the game's own requests go out meanwhile.
	/// </summary>
	internal sealed class OtherDevice : IDisposable
	{
		readonly TcpClient tcp;
		readonly NetworkStream stream;
		readonly List<ServerOperationItemModel> received = new List<ServerOperationItemModel>();
		public readonly int AccountId;
		public readonly string DisplayName;

		public OtherDevice(int port)
		{
			// A loopback connection to the fixture's port, which is separate from the game's own
			// connection.
			tcp = new TcpClient("127.0.0.1", port);
			stream = tcp.GetStream();
			// A new device guid makes the server create a new guest account; the constructor
			// blocks until the session is established and keeps its id and name.
			Send(GameClientOps.DeviceRegistration, new DeviceRegistrationRequestModel { DeviceGuid = Guid.NewGuid() });
			AuthSessionResponseModel session = Expect<AuthSessionResponseModel>(GameServerOps.SessionEstablished);
			AccountId = session.AccountID;
			DisplayName = session.DisplayName;
		}

		public void Send<T>(GameClientOps op, T data)
		{
			var request = new GameOpRequestModel();
			// One op per request, its data serialized on its own and then wrapped in the request.
			request.Ops.Add(new ClientOperationItemModel { op = op, data = OpSerializer<T>.Serialize(data) });
			var message = new NetworkMessage { MessageType = NetworkMessageTypes.GameOperation, Data = OpSerializer<GameOpRequestModel>.Serialize(request) };
			// Written with a fixed 32-bit length prefix, which Expect reads back in the same
			// style.
			new MnMSerializer().SerializeWithLengthPrefix(stream, message, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);
		}

		/// <summary>
		/// The data of the next reply with this op; other replies are passed over.
		/// </summary>
		public T Expect<T>(GameServerOps op)
		{
			ServerOperationItemModel found = null;
			StartTests.RunUntil(() =>
			{
				// Every message available now is read, and each may carry several ops.
				while (stream.DataAvailable)
				{
					var message = (NetworkMessage)new MnMSerializer().DeserializeWithLengthPrefix(stream, null, typeof(NetworkMessage), PrefixStyle.Fixed32, 0);
					received.AddRange(OpSerializer<ServerOpResponseModel>.Deserialize(message.Data).Ops);
				}
				// The earliest buffered reply with this op is taken; the others stay buffered for
				// later Expect calls.
				found = received.FirstOrDefault(o => o.op == op);
				return found != null;
			}, op + " on the other device");
			// Only the matched reply is removed, so a later Expect for the same op gets the next
			// one.
			received.Remove(found);
			return OpSerializer<T>.Deserialize(found.data);
		}

		public void Dispose()
		{
			// Disposing the TcpClient closes its connection and the stream taken from it.
			tcp.Dispose();
		}
	}
}
