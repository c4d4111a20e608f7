using System;
using System.Diagnostics;

/// <summary>
/// The game clock (App.Clock): the server's time taken at login plus the real time elapsed since.
/// Before any login it runs from this machine's clock.
/// </summary>
public class Clock
{
    private long _serverMillis;
    private readonly Stopwatch _sinceSync = new Stopwatch();

    public Clock()
    {
        Sync(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }

    /// <summary>Sets the clock to the server's time (Unix milliseconds, UTC).</summary>
    public void Sync(long serverUTCMillis)
    {
        _serverMillis = serverUTCMillis;
        _sinceSync.Restart();
    }

    /// <summary>Now, as Unix milliseconds (UTC).</summary>
    public long LocalUTCMillis
    {
        get { return _serverMillis + _sinceSync.ElapsedMilliseconds; }
    }

    /// <summary>Now, as this machine's local time.</summary>
    public DateTime LocalTime
    {
        get { return DateTimeOffset.FromUnixTimeMilliseconds(LocalUTCMillis).LocalDateTime; }
    }
}
