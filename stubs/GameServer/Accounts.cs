// Stand-in for the game's server: the accounts, devices and sessions it holds, in memory only
// (a restart forgets them all).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;

namespace GameServer
{
	/// <summary>
	/// One player account: its sign-in data and the FullAccountData the client loads.
	/// </summary>
	public sealed class ServerAccount
	{
		public Guid AccountGuid;
		public int AccountId;
		public string DisplayName;
		public string Email;
		public bool IsRegistered;
		public FullAccountData Data;
		public List<GameMessage> Mailbox = new List<GameMessage>();
		public List<GameMessage> Inbox = new List<GameMessage>();
		/// <summary>
		/// "Admin" or "Moderator" for the staff; null for a player.
		/// </summary>
		public string Role;
		public bool IsModOrAdmin { get { return string.Equals(Role, "Admin", StringComparison.OrdinalIgnoreCase) || string.Equals(Role, "Moderator", StringComparison.OrdinalIgnoreCase); } }
		public bool IsTempPassword;
		/// <summary>
		/// Gift chests sent to the account and not yet redeemed, and what each holds.
		/// </summary>
		public List<DailyGiftItem> Gifts = new List<DailyGiftItem>();
		public Dictionary<long, TreasureChest> GiftChests = new Dictionary<long, TreasureChest>();
		byte[] passwordSalt;
		byte[] passwordHash;

		public void SetPassword(string password)
		{
			passwordSalt = RandomNumberGenerator.GetBytes(16);
			passwordHash = Hash(passwordSalt, password);
		}

		public bool CheckPassword(string password)
		{
			return passwordHash != null && password != null && CryptographicOperations.FixedTimeEquals(passwordHash, Hash(passwordSalt, password));
		}

		static byte[] Hash(byte[] salt, string password)
		{
			return SHA256.HashData(salt.Concat(Encoding.UTF8.GetBytes(password)).ToArray());
		}
	}

	/// <summary>
	/// A signed-in session: which account, on which device.
	/// </summary>
	public sealed class ServerSession
	{
		public Guid SessionGuid;
		public Guid DeviceGuid;
		public ServerAccount Account;
	}

	/// <summary>
	/// Everything the server keeps between connections. All members lock the instance, since each
	/// connection runs on its own thread.
	/// </summary>
	public sealed partial class Accounts
	{
		readonly GameData gameData;
		readonly Dictionary<Guid, ServerAccount> accounts = new Dictionary<Guid, ServerAccount>();
		readonly Dictionary<Guid, ServerAccount> devices = new Dictionary<Guid, ServerAccount>();
		readonly Dictionary<Guid, ServerSession> sessions = new Dictionary<Guid, ServerSession>();
		int lastAccountId;

		public readonly List<ChatMessage> ChatLog = new List<ChatMessage>();

		public Accounts(GameData gameData)
		{
			this.gameData = gameData;
		}

		/// <summary>
		/// A new account, with the starting currencies and characters of the game data. Without an
		/// e-mail it is a guest account of its device.
		/// </summary>
		public ServerAccount Create(string displayName, string email, string password)
		{
			lock (this)
			{
				var account = new ServerAccount {
					AccountGuid = Guid.NewGuid(),
					AccountId = ++lastAccountId,
					Email = email,
					IsRegistered = !string.IsNullOrEmpty(email),
				};
				account.DisplayName = string.IsNullOrEmpty(displayName) ? "Player " + account.AccountId : displayName;
				if (password != null)
					account.SetPassword(password);
				account.Data = gameData.NewAccountData(account.AccountGuid, account.AccountId, account.DisplayName);
				Welcome(account);
				accounts.Add(account.AccountGuid, account);
				return account;
			}
		}

		public ServerAccount Find(Guid accountGuid)
		{
			lock (this)
			{
				ServerAccount account;
				return accounts.TryGetValue(accountGuid, out account) ? account : null;
			}
		}

		public ServerAccount FindByEmail(string email)
		{
			lock (this)
			{
				return accounts.Values.FirstOrDefault(a => a.Email != null && string.Equals(a.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
			}
		}

		public ServerAccount FindByDevice(Guid deviceGuid)
		{
			lock (this)
			{
				ServerAccount account;
				return devices.TryGetValue(deviceGuid, out account) ? account : null;
			}
		}

		public ServerSession FindSession(Guid sessionGuid)
		{
			lock (this)
			{
				ServerSession session;
				return sessions.TryGetValue(sessionGuid, out session) ? session : null;
			}
		}

		/// <summary>
		/// Binds the device to the account and opens a new session for it; the device's earlier
		/// sessions end (one session per device).
		/// </summary>
		public ServerSession OpenSession(ServerAccount account, Guid deviceGuid)
		{
			lock (this)
			{
				if (deviceGuid != Guid.Empty)
				{
					devices[deviceGuid] = account;
					foreach (Guid old in sessions.Values.Where(s => s.DeviceGuid == deviceGuid).Select(s => s.SessionGuid).ToList())
						sessions.Remove(old);
				}
				var session = new ServerSession { SessionGuid = Guid.NewGuid(), DeviceGuid = deviceGuid, Account = account };
				sessions.Add(session.SessionGuid, session);
				return session;
			}
		}

		/// <summary>
		/// Turns a guest account into a registered one with this e-mail, password and name.
		/// </summary>
		public void Register(ServerAccount account, string email, string password, string displayName)
		{
			lock (this)
			{
				account.Email = email.Trim();
				account.SetPassword(password);
				account.IsRegistered = true;
				if (!string.IsNullOrEmpty(displayName))
				{
					account.DisplayName = displayName;
					account.Data.account.DisplayName = displayName;
				}
			}
		}
	}
}
