/*
 * Holds one static tick offset, zero until set, that shifts server times to local ones and UTC
 * back to server time.
 */
using System;

namespace TorlaNex.MightAndMayhem.Client.Data
{
    public class ServerTime
    {
        private static long ServerTimeOffset = 0;
        
        public static void SetServerTimeOffset(long value)
        {
            ServerTimeOffset = value;
        }

        /// <summary>
        /// With an offset of 10,000,000 ticks (one second), 12:00:00 server time becomes 12:00:01;
        /// Now subtracts that same second.
        /// </summary>
        public static DateTime ToLocalTime(DateTime serverTime)
        {
            return serverTime.AddTicks(ServerTimeOffset);
        }

        public static DateTime Now
        {
           get { return DateTime.UtcNow.AddTicks(-ServerTimeOffset); }
        }
    }
}
