using System.Linq;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Statistic identifiers are given explicit values because the numbers, not the names, identify
    /// a statistic. Existing values must stay fixed, and a new statistic should take the next
    /// number after 21. Collected and spent figures are tracked separately per currency: orbs are 1
    /// and 5, gems are 2 and 6, gold is 3 and 4. Unlike the running totals above it, MaxTrophies
    /// holds a peak value, so it is replaced with a larger value rather than added to.
    /// </summary>
    public enum AccountStatistics : int
    {
        /// <summary>
        /// The total number of orbs this account has collected.
        /// </summary>
        OrbsCollected = 1,

        /// <summary>
        /// The total number of gems this account has collected.
        /// </summary>
        GemsCollected = 2,

        /// <summary>
        /// The total number of gold this account has collected.
        /// </summary>
        GoldCollected = 3,

        /// <summary>
        /// The total number of gold this account has spent.
        /// </summary>
        GoldSpent = 4,

        /// <summary>
        /// The total number of orbs this account has spent.
        /// </summary>
        OrbsSpent = 5,

        /// <summary>
        /// The total number of gems this account has spent.
        /// </summary>
        GemsSpent = 6,

        /// <summary>
        /// Total number of PvP knock-outs.
        /// </summary>
        TotalPvpKnockouts = 7,

        /// <summary>
        /// Total number of PvE knock-outs.
        /// </summary>
        TotalPveKnockouts = 8,

        /// <summary>
        /// Total number of PvP troops lost.
        /// </summary>
        TotalPvpTroopsLost = 9,

        /// <summary>
        /// Total number of PvE troops lost.
        /// </summary>
        TotalPveTroopsLost = 10,

        /// <summary>
        /// Total number of PvP wins.
        /// </summary>
        TotalPvpWins = 11,

        /// <summary>
        /// Total number of items found.
        /// </summary>
        ItemsFound = 12,

        /// <summary>
        /// Total number of battle boosts used.
        /// </summary>
        BattleBoostsUsed = 13,

        /// <summary>
        /// Total number of loot bags collected.
        /// </summary>
        LootBagsCollected = 14,

        /// <summary>
        /// Total amount of gold collected from loot bags 
        /// </summary>
        GoldFromLootBags = 15,

        /// <summary>
        /// The total amount of flawless PvP victories.
        /// </summary>
        FlawlessPvpVictories = 16,

        /// <summary>
        /// The total number of chests gifted.
        /// </summary>
        ChestsGifted = 17,

        /// <summary>
        /// The total number of PvP battles that have been played.
        /// </summary>
        TotalPvpBattles = 18,

        /// <summary>
        /// The total number of chests received.
        /// </summary>
        ChestsReceived = 19,

        /// <summary>
        /// The total amount of flawless PvE victories.
        /// </summary>
        FlawlessPveVictories = 20,

        /// <summary>
        /// The account's current max trophies
        /// </summary>
        MaxTrophies = 21,
        /// <summary>
        /// The total number of upgrade parts this account has found.
        /// </summary>
        UpgradePartsFound = 22,
        /// <summary>
        /// Another name for TotalPvpWins.
        /// </summary>
        PvpVictories = TotalPvpWins,
        /// <summary>
        /// Another name for TotalPvpBattles.
        /// </summary>
        PvpBattles = TotalPvpBattles,
        /// <summary>
        /// Another name for TotalPvpKnockouts.
        /// </summary>
        PvpKnockouts = TotalPvpKnockouts,
        /// <summary>
        /// Another name for TotalPvpTroopsLost.
        /// </summary>
        PvpTroopsLost = TotalPvpTroopsLost,
        /// <summary>
        /// Another name for TotalPveKnockouts.
        /// </summary>
        OtherKnockouts = TotalPveKnockouts,
        /// <summary>
        /// Another name for TotalPveTroopsLost.
        /// </summary>
        PveTroopsLost = TotalPveTroopsLost,
        /// <summary>
        /// Another name for MaxTrophies.
        /// </summary>
        HigestTrophyCount = MaxTrophies
    }
}
