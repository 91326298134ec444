// Stand-in for the game's server: sandbox battles, test battles that a developer sets up by hand
// (SandboxMenu): both sides, the scene and the AP rules come from the request.
using System;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

namespace GameServer
{
	public sealed partial class Session
	{
		/// <summary>
		/// The battle the request describes, the player's side first and beginning; it pays
		/// nothing and costs no character (SendBattleResults).
		/// </summary>
		void CreateSandboxBattle(SandboxBattleRequestModel request)
		{
			if (!SignedIn("sandbox battle"))
				return;
			if (request.Player1 == null || request.Player2 == null || request.Player1.ID != session.Account.AccountId)
			{
				BattleRefused("the sandbox's first side is not this player's");
				return;
			}
			var data = new BattleDataModel {
				BattleGuid = Guid.NewGuid(),
				BattleType = BattleTypes.Sandbox,
				MissionID = request.MissionID,
				Difficulty = request.Difficulty,
				PrefabName = request.PrefabName,
				Player1 = request.Player1,
				Player2 = request.Player2,
				ActiveTeamId = request.Player1.ID,
				StartingAP = request.StartingAP,
				APPerRound = request.APPerRound,
				APLimit = request.APLimit
			};
			Log("sandbox AP rules: {0} to start, {1} a round, limit {2}", data.StartingAP, data.APPerRound, data.APLimit);
			StartBattle(new ServerBattle { Data = data });
		}
	}
}
