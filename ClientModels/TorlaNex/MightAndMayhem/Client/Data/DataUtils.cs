using System;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    /// <summary>
    /// Game rules shared by the data models: sentinels and the prices that are derived from
    /// levels and times.
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// Time that never comes: marks a defeated character's CompletionTime and a timer that
        /// is switched off.
        /// </summary>
        public static DateTime MaxValue
        {
            get { return DateTime.MaxValue; }
        }

        /// <summary>
        /// Gold the castle can store: 1000 per castle level, and at least 1000, so the cap is
        /// never 0.
        /// </summary>
        public static int GetCastleGoldCap(int castleLevel)
        {
            return Math.Max(1, castleLevel) * 1000;
        }

        /// <summary>
        /// Gems that buy off the given number of seconds: one gem per started minute, 0 for no
        /// time left.
        /// </summary>
        public static int ConvertTimeToGems(int seconds)
        {
            if (seconds <= 0)
                return 0;
            return (seconds + 59) / 60;
        }

        /// <summary>
        /// The highest character level; the screens show "?" for levels above it (bosses).
        /// </summary>
        public const int MaximumCharacterLevel = 100;

        /// <summary>
        /// The castle's last level: the one whose character level cap (5 per castle level plus 5)
        /// reaches MaximumCharacterLevel.
        /// </summary>
        public const int CastleLevelCap = (MaximumCharacterLevel - 5) / 5;

        /// <summary>
        /// Gold that raises the castle from this level: a full treasury at this level.
        /// </summary>
        public static int GetCastleUpgradeCost(int castleLevel)
        {
            return GetCastleGoldCap(castleLevel);
        }

        /// <summary>
        /// Seconds the castle upgrade from this level takes: an hour per level.
        /// </summary>
        public static int GetCastleUpgradeTimeCost(int castleLevel)
        {
            return Math.Max(1, castleLevel) * 3600;
        }

        /// <summary>
        /// Gems that buy this much gold: one gem per 100 gold, a started hundred counting when
        /// roundUp is set (only whole hundreds otherwise). No gold costs nothing.
        /// </summary>
        public static int ConvertGoldToGems(int gold, bool roundUp = true)
        {
            if (gold <= 0)
                return 0;
            return roundUp ? (gold + 99) / 100 : gold / 100;
        }

        /// <summary>
        /// Orbs a mission of this level gives (before its multiplier).
        /// </summary>
        public static int ConvertLevelToOrbs(int level)
        {
            return Math.Max(1, level) * 5;
        }

        /// <summary>
        /// Gold a mission of this level gives (before its multipliers).
        /// </summary>
        public static int ConvertLevelToGold(int level)
        {
            return Math.Max(1, level) * 2;
        }

        private static readonly Random random = new Random();

        /// <summary>
        /// A random number from min up to, not including, max.
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            lock (random)
                return random.Next(min, max);
        }

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1 January 1970.
        /// </summary>
        public static int DateTimeToInt(this DateTime time)
        {
            return (int)(time - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// A message time as the chat shows it: the time of day for today, else the date.
        /// </summary>
        public static string AutoConvertTimeToDate(this DateTime time)
        {
            DateTime local = time.ToLocalTime();
            if (local.Date == DateTime.Now.Date)
                return local.ToString("HH:mm");
            return local.ToString("MMM d");
        }

        /// <summary>
        /// The two largest units of a span: "2d 5h", "3h 10m", "4m 30s", "12s".
        /// </summary>
        public static string TimeSpanToShortString(TimeSpan span)
        {
            if (span.Ticks < 0)
                span = TimeSpan.Zero;
            if (span.TotalDays >= 1)
                return string.Format("{0}d {1}h", (int)span.TotalDays, span.Hours);
            if (span.TotalHours >= 1)
                return string.Format("{0}h {1}m", (int)span.TotalHours, span.Minutes);
            if (span.TotalMinutes >= 1)
                return string.Format("{0}m {1}s", (int)span.TotalMinutes, span.Seconds);
            return string.Format("{0}s", span.Seconds);
        }

        /// <summary>
        /// A span in full: "3d 04:05:06".
        /// </summary>
        public static string TimeSpanToString(this TimeSpan span)
        {
            return string.Format("{0}d {1:D2}:{2:D2}:{3:D2}", (int)span.TotalDays, span.Hours, span.Minutes, span.Seconds);
        }

        /// <summary>
        /// How long ago a day was: "Today", "1 day ago", "5 days ago".
        /// </summary>
        public static string DaysElapsedString(this DateTime since)
        {
            int days = Math.Max(0, (int)(ServerTime.Now.Date - since.Date).TotalDays);
            if (days == 0)
                return "Today";
            return days == 1 ? "1 day ago" : string.Format("{0} days ago", days);
        }
    }
}
