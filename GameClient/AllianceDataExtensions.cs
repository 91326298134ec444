using System;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Rules the alliance screens read from an alliance's data together with the game data.
/// </summary>
public static class AllianceDataExtensions
{
	/// <summary>
	/// True while the raid's cooldown, begun at the time RaidCooldowns holds for it, runs: the raid's
	/// CooldownTime in seconds, with a running raid-cooldown sale applied as the raid screen shows it.
	/// </summary>
	public static bool RaidOnCooldown(this AllianceData alliance, int raidId)
	{
		if (alliance.RaidCooldowns == null || !alliance.RaidCooldowns.ContainsKey(raidId) || !GameMetadata.AllianceRaids.ContainsKey(raidId))
			return false;
		int seconds = GameMetadata.GetCostAdjustmentForSaleType(SaleTypes.RaidCooldown, GameMetadata.AllianceRaids[raidId].CooldownTime);
		return ServerTime.Now - alliance.RaidCooldowns[raidId] < TimeSpan.FromSeconds(seconds);
	}
}
