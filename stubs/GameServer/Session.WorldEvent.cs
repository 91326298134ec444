// Stand-in for the game's server: the world event's waves and its token shop. The event runs on
// the client's own calendar (WorldEvent: cycles of WorldEventDowntimeDuration, each event running
// WorldEventDuration); an account's wave is ready to begin while its event runs, runs for a time
// (its battle can start), ends with its battle's results or its time, then cools down (or is
// continued at once for gems, as Account.ContinueWorldEventWave pays). Each step sends the account
// data again, where the client reads the wave state.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace GameServer
{
	public sealed partial class GameData
	{
		/// <summary>
		/// The event of the current cycle, picked as GameMetadata.CurrentWorldEventId picks it.
		/// </summary>
		public WorldEvent CurrentWorldEvent
		{
			get
			{
				if (file.WorldEvents == null || file.WorldEvents.Count == 0)
					return null;
				long cycle = WorldEvent.WorldEventDowntimeDuration.Ticks;
				return file.WorldEvents[(int)(ServerTime.Now.Ticks % (file.WorldEvents.Count * cycle) / cycle)];
			}
		}
	}

	public sealed partial class Session
	{
		#region World event

		/// <summary>
		/// How long a wave runs and how long it cools down after (the sources give no lengths).
		/// </summary>
		static readonly TimeSpan WaveDuration = TimeSpan.FromMinutes(15), WaveDowntime = TimeSpan.FromMinutes(30);

		/// <summary>
		/// Token prices of the event shop's crates (Account.PurchaseTokenStandardCrate/PremiumCrate).
		/// </summary>
		const int StandardCrateCost = 25, PremiumCrateCost = 250;

		/// <summary>
		/// The wave state as the event and the time leave it: no event running is Finished; a wave
		/// past its time cools down, a cooled-down one (its knockout bonus lost) is ready to begin,
		/// as is an account without a state while the event runs.
		/// </summary>
		public static void UpdateWorldEventWave(AccountData account)
		{
			DateTime now = ServerTime.Now, waveEnd = account.WorldEventWaveStart + account.WorldEventWaveDuration;
			if (account.WorldEventWaveState == WorldEventWaveStates.InWave && now >= waveEnd)
				account.WorldEventWaveState = WorldEventWaveStates.Cooldown;
			if (!WorldEvent.CurrentWorldEventActive)
				account.WorldEventWaveState = WorldEventWaveStates.Finished;
			else if (account.WorldEventWaveState != WorldEventWaveStates.InWave
				&& (account.WorldEventWaveState != WorldEventWaveStates.Cooldown || now >= waveEnd + account.WorldEventWaveDowntime))
			{
				account.WorldEventWaveState = WorldEventWaveStates.AtStart;
				account.WorldEventWaveBonus = 1;
			}
		}

		/// <summary>
		/// Runs a wave step on the signed-in account; the step returns null when done, or why it was
		/// refused. The account data goes back either way.
		/// </summary>
		void WorldEventWave(string what, Func<AccountData, string> step)
		{
			if (!SignedIn(what))
				return;
			lock (session.Account)
			{
				AccountData account = session.Account.Data.account;
				UpdateWorldEventWave(account);
				string refused = step(account);
				if (refused != null)
					Log("{0} refused: {1}", what, refused);
				else
					Log("{0}: wave state {1}, bonus {2}x, {3} gems", what, account.WorldEventWaveState, account.WorldEventWaveBonus, account.Gems);
				account.CurrentServerTime = DateTime.UtcNow;
				Reply(GameServerOps.AccountDataLoad, session.Account.Data);
			}
		}

		/// <summary>
		/// Begins a wave: free when one is ready, for the rest of the cooldown in gems during one
		/// (which keeps the knockout bonus).
		/// </summary>
		void StartWorldEventWave()
		{
			WorldEventWave("world event wave", account => {
				if (account.WorldEventWaveState == WorldEventWaveStates.Cooldown)
					return ContinueWave(account);
				if (account.WorldEventWaveState != WorldEventWaveStates.Available)
					return "no wave is ready (" + account.WorldEventWaveState + ")";
				BeginWave(account);
				return null;
			});
		}

		void ContinueWorldEventWave()
		{
			WorldEventWave("world event cooldown", account => account.WorldEventWaveState != WorldEventWaveStates.Cooldown
				? "the wave is not cooling down (" + account.WorldEventWaveState + ")" : ContinueWave(account));
		}

		static string ContinueWave(AccountData account)
		{
			int cost = account.ContinueWorldEventWaveCost;
			if (account.Gems < cost)
				return "not enough gems (" + cost + ")";
			account.Gems -= cost;
			BeginWave(account);
			return null;
		}

		static void BeginWave(AccountData account)
		{
			account.WorldEventWaveState = WorldEventWaveStates.InWave;
			account.WorldEventWaveStart = ServerTime.Now;
			account.WorldEventWaveDuration = WaveDuration;
			account.WorldEventWaveDowntime = WaveDowntime;
			account.EventMultiplier = 0;
		}

		/// <summary>
		/// The scene of the event's battles (the event data names none; the campaign's first).
		/// </summary>
		const string WorldEventScene = "e1_1";

		/// <summary>
		/// Tokens a won wave battle pays, times the knockout bonus.
		/// </summary>
		const int WaveTokens = 10;

		/// <summary>
		/// The running wave's battle, against the event's team at the level of the player's team.
		/// Its results end the wave: a win pays tokens times the knockout bonus and raises the bonus
		/// (kept if the next wave begins during the cooldown), a loss resets it.
		/// </summary>
		void StartWorldEventBattleRequest(StartBattleRequestModel request)
		{
			if (!SignedIn("world event battle"))
				return;
			WorldEvent worldEvent = server.GameData.CurrentWorldEvent;
			BattleAccountModel player;
			lock (session.Account)
			{
				AccountData account = session.Account.Data.account;
				UpdateWorldEventWave(account);
				string refused = null;
				player = worldEvent == null || account.WorldEventWaveState != WorldEventWaveStates.Ready ? null : PlayerSide(account, request.Team, request.BattleBoostID, out refused);
				if (player == null)
				{
					BattleRefused(refused ?? "no wave is running (" + account.WorldEventWaveState + ")");
					return;
				}
			}
			int level = (int)player.Team.Characters.Average(c => c.Level);
			BattleAccountModel bot = BotSide(worldEvent.EventTitle, worldEvent.EventTeamCharacters.Select(id => new CharacterData(id, level)), AITypes.Smart);
			var data = new BattleDataModel {
				BattleGuid = Guid.NewGuid(),
				BattleType = BattleTypes.WorldEvent,
				MissionID = -1,
				PrefabName = WorldEventScene,
				Player1 = player,
				Player2 = bot,
				ActiveTeamId = player.ID
			};
			StartBattle(new ServerBattle { Data = data, Reward = WorldEventReward });
		}

		void WorldEventReward(AccountData account, BattleResultsModel results)
		{
			if (results.Victory)
			{
				account.Tokens += WaveTokens * Math.Max(1, account.WorldEventWaveBonus);
				account.WorldEventWaveBonus = Math.Max(1, account.WorldEventWaveBonus) + 1;
			}
			else
				account.WorldEventWaveBonus = 1;
			if (account.WorldEventWaveState == WorldEventWaveStates.InWave)
			{
				account.WorldEventWaveState = WorldEventWaveStates.Cooldown;
				account.WorldEventWaveDuration = ServerTime.Now - account.WorldEventWaveStart;
			}
			Log("world event battle: {0}; {1} tokens, bonus {2}x, wave state {3}", results.Victory ? "won" : "lost", account.Tokens, account.WorldEventWaveBonus, account.WorldEventWaveState);
			account.CurrentServerTime = DateTime.UtcNow;
			Reply(GameServerOps.AccountDataLoad, session.Account.Data);
			Reply(GameServerOps.TokensModified, account.Tokens);
		}

		/// <summary>
		/// An event shop crate for tokens: one of the items of its quality (the standard crate's are
		/// common, the premium crate's better), then the new token total.
		/// </summary>
		void PurchaseTokenCrate(bool premium)
		{
			Shop(premium ? "premium token crate" : "standard token crate", account => {
				int cost = premium ? PremiumCrateCost : StandardCrateCost;
				List<Item> items = server.GameData.Items.Where(i => premium ? i.Quality > 1 : i.Quality <= 1).ToList();
				if (items.Count == 0)
					return "no item for the crate";
				if (!Pay(account, CurrencyTypes.Tokens, cost))
					return "not enough tokens";
				Item item = items[Random.Shared.Next(items.Count)];
				AddItem(account, item.ID, DateTime.UtcNow);
				Log("token crate: item {0} for {1} tokens; {2} left", item.ID, cost, account.Tokens);
				Reply(GameServerOps.ItemAdded, item.ID);
				return null;
			}, false);
			if (session != null)
				lock (session.Account)
					Reply(GameServerOps.TokensModified, session.Account.Data.account.Tokens);
		}

		#endregion
	}
}
