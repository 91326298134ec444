// Stand-in for the game's server: which connection each account is signed in on, so that what one
// player does reaches another (a chat line, a friend request, an alliance application).
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public sealed partial class Accounts
	{
		readonly Dictionary<int, Session> online = new Dictionary<int, Session>();

		/// <summary>
		/// The account's latest connection; an earlier one of the same account is replaced.
		/// </summary>
		public void SetOnline(ServerAccount account, Session connection)
		{
			lock (online)
			{
				foreach (int id in online.Where(e => e.Value == connection && e.Key != account.AccountId).Select(e => e.Key).ToList())
					online.Remove(id);
				online[account.AccountId] = connection;
			}
		}

		public void SetOffline(Session connection)
		{
			lock (online)
			{
				foreach (int id in online.Where(e => e.Value == connection).Select(e => e.Key).ToList())
					online.Remove(id);
			}
		}

		/// <summary>
		/// The connection the account is signed in on, or null when it is offline.
		/// </summary>
		public Session Online(int accountId)
		{
			lock (online)
			{
				Session connection;
				return online.TryGetValue(accountId, out connection) ? connection : null;
			}
		}

		/// <summary>
		/// Every signed-in connection, for what goes to all players.
		/// </summary>
		public List<Session> AllOnline()
		{
			lock (online)
				return online.Values.Distinct().ToList();
		}
	}
}
