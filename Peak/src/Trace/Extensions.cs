/*
 * Adds microsecond arithmetic to DateTime and TimeSpan, and two-digit hex text for bytes. The
 * static constructor fills the shared tick factor and a 256-entry table of hex strings once, and
 * the methods afterwards only read them.
 */
namespace Peak.Trace
{
    using System;
    using System.Diagnostics;


    public static class Extensions
    {
        private static string[] m_HexCache;

        /// <summary>
        /// A tick is 100 ns, so one microsecond is 10 ticks.
        /// </summary>
        public static readonly long TicksPerMicrosecond;

        static Extensions()
        {
            TicksPerMicrosecond = 10;

            m_HexCache = new string[256];
            for (int i = 0; i < 256; i++)
            {
                m_HexCache[i] = i.ToString("X2");
            }
        }

        public static DateTime AddMicroseconds(this DateTime datetime, int value)
        {
            // The int is widened to long before the multiply, so 5 µs adds 50 ticks, and the Kind
            // is kept. A result outside the DateTime range throws.
            return new DateTime(datetime.Ticks + value * TicksPerMicrosecond, datetime.Kind);
        }

        public static DateTime RemoveMicroseconds(this DateTime datetime, int value)
        {
            return new DateTime(datetime.Ticks - value * TicksPerMicrosecond, datetime.Kind);
        }

        public static TimeSpan AddMicroseconds(this TimeSpan timespan, int value)
        {
            return new TimeSpan(timespan.Ticks + value * TicksPerMicrosecond);
        }

        public static TimeSpan RemoveMicroseconds(this TimeSpan timespan, int value)
        {
            return new TimeSpan(timespan.Ticks - value * TicksPerMicrosecond);
        }

        /// <summary>
        /// Looks the byte up in the table built by the static constructor, so 10 gives "0A" and 255
        /// gives "FF".
        /// </summary>
        public static string ToHexString(this byte value)
        {
            return m_HexCache[value];
        }
    }
}
