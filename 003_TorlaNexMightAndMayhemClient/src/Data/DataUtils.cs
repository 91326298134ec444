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
    }
}
