/*
 * End-to-end xUnit tests that drive the game client through StartTests against one GameServer
 * process shared by the whole class, with the admin and forgetful accounts seeded by the Server
 * fixture. Each test gets its own StartTests device, presses buttons by name and polls the
 * client's state with RunUntil. A restart then shows whether what the server saved comes back.
 * Several tests call ReloadAccount before restarting, and Dispose tears the device down after each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;
using Xunit;

/// <summary>
/// The account's own jobs on a device as StartTests starts it, against a GameServer with two more
/// accounts, an admin and one that forgets its password: guest play and its resume, password reset, the display name,
/// the news and system mail, the console and the admin chest. A restart is the same device started
/// again, as the Player's next start on the same data folder.
/// </summary>
[Collection("Engine")]
public class AccountTests : IClassFixture<AccountTests.Server>, IDisposable
{
	/// <summary>
	/// Both accounts exist only because the Server fixture passes them in its --account arguments;
	/// the sign-in tests depend on this password matching.
	/// </summary>
	const string AdminEmail = "admin@example.test", AdminPassword = "staff-only1";
	const string ForgetfulEmail = "forgetful@example.test";

	readonly Server server;
	readonly StartTests start;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts a fresh device, while the
	/// Server fixture lives for the whole class.
	/// </summary>
	public AccountTests(Server server)
	{
		this.server = server;
		start = new StartTests(server);
	}

	[Fact]
	public void GuestPlay_ThenARestart_GoesStraightBackToTheMainMenu()
	{
		StartTests.Press(start.StartToTheLoginScreen(), "startQuest");
		// Waits for the profile flag too, so the guest's finished tutorial is recorded before the
		// reload and restart.
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null && Account.GetProfileItem("tutOver") == "true", "the main menu, the tutorial over");
		// Serves as a barrier: once the new account data has arrived, the earlier writes have been
		// handled, so the restart sees the saved state.
		ReloadAccount();

		start.Restart();

		Assert.True(MainMenu.ActiveInstance != null);
		// No login screen after the restart means the guest session resumed on its own.
		Assert.True(iLogin.ins == null);
		Assert.False(AuthManager.IsRegistered);
		Assert.False(AuthManager.IsModOrAdmin);
	}

	[Fact]
	public void ResetPassword_ForAnUnknownEmailFails_AndForAKnownOneSucceeds()
	{
		iLogin login = start.StartToTheLoginScreen();

		login._ForgotPasswordEmailInput.text = "nobody@example.test";
		StartTests.Press(login, "resetPasswordSubmit");
		StartTests.RunUntil(() => iAlert.ActiveAlert != null, "an alert");
		Assert.Equal("Invalid Email", iAlert.ActiveAlert._Title.text);

		login._ForgotPasswordEmailInput.text = ForgetfulEmail;
		StartTests.Press(login, "resetPasswordSubmit");
		// Waits for the title to change because the first alert is still active; a plain non-null
		// check would pass at once.
		StartTests.RunUntil(() => iAlert.ActiveAlert._Title.text != "Invalid Email", "a second alert");
		Assert.Equal("Password Successfully Reset!", iAlert.ActiveAlert._Title.text);
		Assert.Contains(ForgetfulEmail, iAlert.ActiveAlert._Body.text);
	}

	[Fact]
	public void NewDisplayName_ShowsInTheSettingsAccountPanel_AfterARestart()
	{
		StartTests.SignIn(start.StartToTheLoginScreen(), AdminEmail, AdminPassword);
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");

		// As the console's showmenu opens it.
		iManager.DisplayUI("ModalSetDisplayName");
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ModalSetDisplayName>().Length > 0, "the name dialog");
		ModalSetDisplayName dialog = UnityEngine.Object.FindObjectsOfType<ModalSetDisplayName>()[0];
		WaitSeconds(0.6);
		dialog.NameInput.text = "Zorander";
		StartTests.Press(dialog, "submit");
		ReloadAccount();
		start.Restart();
		StartTests.Press(MainMenu.ActiveInstance, "settings");
		StartTests.RunUntil(() => SettingsMenu.ActiveInstance != null, "the settings menu");

		Assert.Equal("Zorander", Account.DisplayName);
		// The account panel's text holds the display name, then a newline, then more account text.
		Assert.StartsWith("Zorander\n", SettingsMenu.ActiveInstance.RegisteredEmail.text);
	}

	[Fact]
	public void News_ShowsTheAnnouncementAndTheWelcomeMessage_AndOnceClosedNoneIsNew_AlsoAfterARestart()
	{
		StartTests.Press(start.StartToTheLoginScreen(), "startQuest");
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null && Account.SystemMailbox.Count > 0, "the main menu and its mail");
		Assert.Equal("1", MainMenu.ActiveInstance.NewsAlertCount.text);

		StartTests.Press(MainMenu.ActiveInstance, "news");
		StartTests.RunUntil(() => NewsMenu.ActiveInstance != null, "the news");
		NewsMenu news = NewsMenu.ActiveInstance;
		Assert.Equal("Welcome to the realm!", news.SystemAnnouncementTitle.text);
		Assert.Equal("Welcome, hero!", news.GetComponentsInChildren<iSystemMessage>().Single().Title.text);
		WaitSeconds(0.6);
		StartTests.Press(news, "closeButton");
		// Either condition counts as closed: the menu's static instance is cleared, or that
		// instance is no longer among iManager's active UIs.
		StartTests.RunUntil(() => NewsMenu.ActiveInstance == null || !iManager.ActiveUIs.ContainsValue(news), "the news closed");
		Assert.Equal("0", MainMenu.ActiveInstance.NewsAlertCount.text);
		ReloadAccount();

		start.Restart();
		// After a restart the mail arrives later, and reading the count before it arrives would
		// show 0 for the wrong reason.
		StartTests.RunUntil(() => Account.SystemMailbox.Count > 0, "the mail");
		Assert.Equal("0", MainMenu.ActiveInstance.NewsAlertCount.text);
	}

	[Fact]
	public void ConsoleAddGold_RaisesTheGold_WhichStaysAfterARestart()
	{
		StartTests.Press(start.StartToTheLoginScreen(), "startQuest");
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");
		// The starting gold is read so that the check holds whatever amount a new guest starts
		// with.
		int gold = Account.Gold;

		iConsole.ShowConsole();
		StartTests.RunUntil(() => iConsole.ActiveInstance != null, "the console");
		// The command goes in as typed text; the result is checked through Account.Gold, not the
		// console's output.
		iConsole.ActiveInstance.OnSubmit("addgold 500");
		StartTests.RunUntil(() => Account.Gold == gold + 500, "the gold");
		start.Restart();

		Assert.Equal(gold + 500, Account.Gold);
	}

	[Fact]
	public void AdminChest_FromTheFriendRowOfAnotherPlayer_ReachesThatPlayerAsAGiftChest()
	{
		StartTests.SignIn(start.StartToTheLoginScreen(), AdminEmail, AdminPassword);
		StartTests.RunUntil(() => MainMenu.ActiveInstance != null, "the main menu");
		// A second client that talks raw ops to the fixture's TCP port, standing in for the other
		// player.
		using (var other = new SocialTests.OtherDevice(server.TcpPort))
		{
			// The friend request comes from the other device, so accepting it here puts that
			// player in the friend list.
			other.Send(GameClientOps.FriendRequestSent, Account.AccountID);
			StartTests.RunUntil(() => Account.FriendList.ContainsKey(other.AccountId), "the friend request");
			Account.AcceptFriendRequest(other.AccountId);
			StartTests.RunUntil(() => Account.FriendList[other.AccountId].FriendshipType == FriendshipTypes.Friend, "the friendship");

			// The social menu's row of the friend pressed.
			SocialMenu.Show();
			StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<iFriend>().Length > 0, "the friend's row");
			UnityEngine.Object.FindObjectsOfType<iFriend>().Single().OnPress(false);
			StartTests.RunUntil(() => iContextMenu.ActiveInstance != null, "the context menu");
			Assert.Contains(iContextMenu.ButtonData, b => b.Title == "Send Admin Chest");
			SocialTests.TapMenu("Send Admin Chest");
			StartTests.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ModalAdminChest>().Length > 0, "the admin chest");
			ModalAdminChest chest = UnityEngine.Object.FindObjectsOfType<ModalAdminChest>()[0];
			WaitSeconds(0.6);
			// Every field is zeroed first, so the chest carries only the 25 gems set next.
			foreach (var input in new[] { chest.GemsInput, chest.GoldInput, chest.OrbsInput, chest.TokensInput, chest.StandardItemCrateInput, chest.PremiumItemCrateInput, chest.StandardCharacterCrateInput, chest.PremiumCharacterCrateInput })
				input.text = "0";
			chest.GemsInput.text = "25";
			chest.OnConfirmTapped();

			// Checked from the receiving side: the notification names the admin chest and this
			// account as sender, and a later gift request lists exactly that one gift.
			DailyGiftItem gift = other.Expect<DailyGiftItem>(GameServerOps.DailyGiftNotification);
			Assert.Equal(DailyGiftTypes.AdminChest, gift.GiftType);
			Assert.Equal(Account.AccountID, gift.SenderID);
			other.Send(GameClientOps.DailyGiftChestsRequested, 0);
			Assert.Equal(gift.DailyGiftID, other.Expect<List<DailyGiftItem>>(GameServerOps.DailyGiftsReceived).Single().DailyGiftID);
		}
	}

	/// <summary>
	/// The account data again from the server, after the ops sent so far (the queue keeps their
	/// order).
	/// </summary>
	static void ReloadAccount()
	{
		// The old reference is kept so that the wait ends only when a new AccountData object
		// replaces it; a load that only updated the old object would never end the wait.
		AccountData before = Account.account;
		GameOperations.RequestAccountDataLoad();
		StartTests.RunUntil(() => !ReferenceEquals(Account.account, before), "the account data again");
	}

	/// <summary>
	/// Frames for a while: a dialog takes its buttons once its opening has run.
	/// </summary>
	static void WaitSeconds(double seconds)
	{
		// Measures wall-clock time, not game time; frames keep running for as long as RunUntil
		// polls.
		var clock = Stopwatch.StartNew();
		StartTests.RunUntil(() => clock.Elapsed.TotalSeconds > seconds, "the end of the wait");
	}

	public void Dispose()
	{
		start.Dispose();
	}

	public sealed class Server : StartTests.GameServerProcess
	{
		/// <summary>
		/// Each --account is followed by one colon-separated account spec: the admin's has an empty
		/// field and then Admin, and the forgetful account gives only an email and a password.
		/// </summary>
		public Server() : base("--account", AdminEmail + ":" + AdminPassword + "::Admin", "--account", ForgetfulEmail + ":forgot-it1")
		{
		}
	}
}
