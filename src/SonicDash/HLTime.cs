/*
 * The game's clock. Once the server has told the time (UpdateTimeFromTrustedSource) the clock
 * follows the server, and the time it gives is marked trusted; until then it is the device clock.
 * Times are UTC.
 */
using System;

public static class HLTime
{
    public struct HLDateTime
    {
        public HLDateTime(DateTime currentTime, bool isTrustedTime)
        {
            CurrentTime = currentTime;
            IsTrustedTime = isTrustedTime;
        }

        public DateTime CurrentTime { get; private set; }
        public bool IsTrustedTime { get; private set; }
    }

    private static TimeSpan s_serverOffset = TimeSpan.Zero;
    private static bool s_trusted;

    public static HLDateTime GetCurrentTime()
    {
        return new HLDateTime(DateTime.UtcNow + s_serverOffset, s_trusted);
    }

    /// <summary>
    /// Sets the clock from the server's time in seconds since 1970 when trusted is true; false marks
    /// the clock as no longer trusted and leaves it running as it is.
    /// </summary>
    public static void UpdateTimeFromTrustedSource(long serverTimeSeconds, bool trusted)
    {
        if (trusted)
        {
            s_serverOffset = DateTimeOffset.FromUnixTimeSeconds(serverTimeSeconds).UtcDateTime - DateTime.UtcNow;
        }
        s_trusted = trusted;
    }
}
