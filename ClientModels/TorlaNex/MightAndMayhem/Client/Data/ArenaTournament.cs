/*
 * Maps arena standings to ranks and rewards using fixed threshold tables. Season rank comes from a
 * percentile checked against GetSeasonRankRequirement, from the highest rank down, and
 * GetSeasonRankReward gives the amount for that rank. Trophy rank, rank name, reward type and
 * progress toward the next rank all read the same GetTrophyRankRequirement table. Its thresholds
 * must rise with rank for the if-chains to pick the right band.
 */
using ProtoBuf;

namespace TorlaNex.MightAndMayhem.Client.Data {
  public class ArenaTournament {
    #region Season
    public static int MaxSeasonRank {
      get {
        return 3;
      }
    }

    /// <summary>
    /// Checks the highest rank first: a percentile of 96 fails 98, passes 95 and returns 2.
    /// Anything under 90 returns 0.
    /// </summary>
    public static int GetSeasonRank(int percentile) {
      if (percentile >= GetSeasonRankRequirement(3)) {
        return 3;
      } else if (percentile >= GetSeasonRankRequirement(2)) {
        return 2;
      } else if (percentile >= GetSeasonRankRequirement(1)) {
        return 1;
      } else {
        return 0;
      }
    }

    /// <summary>
    /// Ranks outside 1 to 3 fall to 0, which any non-negative percentile meets.
    /// </summary>
    public static int GetSeasonRankRequirement(int rank) {
      switch (rank) {
      case 3: return 98;
      case 2: return 95;
      case 1: return 90;
      default: return 0;
      }
    }

    public static int GetSeasonRankReward(int rank) {
      switch (rank) {
      case 3: return 500;
      case 2: return 250;
      case 1: return 100;
      default: return 0;
      }
    }
    #endregion

    #region Trophy
    public static int MaxTrophyRank {
      get { return 6; }
    }

    /// <summary>
    /// Bands are half-open: 0 to 149 is rank 1, 150 to 399 is rank 2, and so on up to 2000 and
    /// above as rank 6. Negative counts land in rank 1.
    /// </summary>
    public static int GetTrophyRank(int trophies) {
      if (trophies < GetTrophyRankRequirement(2)) {
        return 1;
      } else if (trophies < GetTrophyRankRequirement(3)) {
        return 2;
      } else if (trophies < GetTrophyRankRequirement(4)) {
        return 3;
      } else if (trophies < GetTrophyRankRequirement(5)) {
        return 4;
      } else if (trophies < GetTrophyRankRequirement(6)) {
        return 5;
      } else {
        return 6;
      }
    }

    public static int GetTrophyRankRequirement(int rank) {
      switch (rank) {
      case 6: return 2000;
      case 5: return 1250;
      case 4: return 750;
      case 3: return 400;
      case 2: return 150;
      default: return 0;
      }
    }

    /// <summary>
    /// Any rank other than 2 to 6, including 0 or 7, is named Rookie.
    /// </summary>
    public static string GetTrophyRankName(int rank) {
      switch (rank) {
      case 6: return "Paragon";
      case 5: return "Master";
      case 4: return "Hero";
      case 3: return "Knight";
      case 2: return "Brawler";
      default: return "Rookie";
      }
    }

    public static ArenaTournamentRewardTypes GetTrophyRankReward(int rank) {
      // Rank 1 maps to enum value 0 and rank 6 to value 5. Ranks outside 1 to 6 give values the
      // enum may not define.
      return (ArenaTournamentRewardTypes)(rank - 1);
    }

    /// <summary>
    /// Returns the trophies still needed for the next rank: 500 trophies sits in rank 3, so this
    /// returns 750 − 500 = 250. At 2000 or more it returns 0.
    /// </summary>
    public static int GetProgressToNextTrophyRank(int trophies) {
      if (trophies >= GetTrophyRankRequirement(6)) {
        return 0;
      } else if (trophies >= GetTrophyRankRequirement(5)) {
        return GetTrophyRankRequirement(6) - trophies;
      } else if (trophies >= GetTrophyRankRequirement(4)) {
        return GetTrophyRankRequirement(5) - trophies;
      } else if (trophies >= GetTrophyRankRequirement(3)) {
        return GetTrophyRankRequirement(4) - trophies;
      } else if (trophies >= GetTrophyRankRequirement(2)) {
        return GetTrophyRankRequirement(3) - trophies;
      } else {
        return GetTrophyRankRequirement(2) - trophies;
      }
    }

    /// <summary>
    /// Compares its argument against the trophy thresholds and returns the fraction of the current
    /// band completed; the float cast avoids integer division. For 500: (500 − 400) / 350 ≈ 0.286.
    /// At the top rank it returns 0, not 1.
    /// </summary>
    public static float GetProgressToNextTrophyRankRatio(int victories) {
      if (victories >= GetTrophyRankRequirement(6)) {
        return 0;
      } else if (victories >= GetTrophyRankRequirement(5)) {
        return (victories - GetTrophyRankRequirement(5)) / (float)(GetTrophyRankRequirement(6) - GetTrophyRankRequirement(5));
      } else if (victories >= GetTrophyRankRequirement(4)) {
        return (victories - GetTrophyRankRequirement(4)) / (float)(GetTrophyRankRequirement(5) - GetTrophyRankRequirement(4));
      } else if (victories >= GetTrophyRankRequirement(3)) {
        return (victories - GetTrophyRankRequirement(3)) / (float)(GetTrophyRankRequirement(4) - GetTrophyRankRequirement(3));
      } else if (victories >= GetTrophyRankRequirement(2)) {
        return (victories - GetTrophyRankRequirement(2)) / (float)(GetTrophyRankRequirement(3) - GetTrophyRankRequirement(2));
      } else {
        return victories / (float)GetTrophyRankRequirement(2);
      }
    }
    #endregion
  }

  [ProtoContract()]
  public class ArenaTournamentSeasonReward {
    /// <summary>
    /// Tags 1 to 3 are the protobuf field numbers for the crate and gem counts.
    /// </summary>
    [ProtoMember(1)] public int StandardCrates;
    [ProtoMember(2)] public int PremiumCrates;
    [ProtoMember(3)] public int Gems;
  }
}
