using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// The player's own state (App.Prop.Player), from the login answer. Vigor recovers one point per
/// SysTimeConfig vigorTime seconds of App.Clock time while under MaxVigor.
/// </summary>
public class PlayerProp
{
    private int _vigor;
    private long _vigorStampMillis;

    public long UID { get; set; }
    public string Name { get; set; }
    public int Level { get; set; }
    /// <summary>All exp ever gained; CalcCurExp/CalcExpToLvUP split it by level.</summary>
    public int ExpTotal { get; set; }
    public string Icon { get; set; }
    public long ArenaUID { get; set; }
    public int Coin { get; set; }
    public int Gold { get; set; }
    public int VIP { get; set; }
    public int VIPExp { get; set; }
    public int MonthCard { get; set; }
    /// <summary>Vigor buys used today.</summary>
    public int DailyVigor { get; set; }
    public bool GuildStatus { get; set; }
    public long GuildUID { get; set; }

    public LevelConfig LevelConf { get { return LevelConfig.dic[Level]; } }

    public VIPConfig VIPConf { get { return VIPConfig.dic[VIP]; } }

    public int MaxVigor { get { return LevelConf.maxVigor; } }

    /// <summary>
    /// The vigor now: the value last set plus one point per vigorTime seconds since then, up to
    /// MaxVigor (a value already above MaxVigor stays as it is). Setting it restarts the recovery.
    /// </summary>
    public int Vigor
    {
        get
        {
            int vigorTime = VigorTime;
            if (vigorTime <= 0 || _vigor >= MaxVigor)
            {
                return _vigor;
            }
            long recovered = ElapsedVigorSec / vigorTime;
            return (int)Math.Min(MaxVigor, _vigor + recovered);
        }
        set
        {
            _vigor = value;
            _vigorStampMillis = App.Clock.LocalUTCMillis;
        }
    }

    /// <summary>Seconds until the next vigor point; 0 when vigor is full.</summary>
    public int RemainVigorSec
    {
        get
        {
            int vigorTime = VigorTime;
            if (vigorTime <= 0 || Vigor >= MaxVigor)
            {
                return 0;
            }
            return (int)(vigorTime - ElapsedVigorSec % vigorTime);
        }
    }

    private static int VigorTime
    {
        get { return SysTimeConfig.arr.Count > 0 ? SysTimeConfig.arr[0].vigorTime : 0; }
    }

    private long ElapsedVigorSec
    {
        get { return Math.Max(0, App.Clock.LocalUTCMillis - _vigorStampMillis) / 1000; }
    }

    /// <summary>
    /// The exp gained inside the current level: expTotal less the exp of every level passed
    /// (LevelConfig.arr's exp column, in table order). At the last level, all exp left over.
    /// </summary>
    public static int CalcCurExp(int expTotal)
    {
        int cur, toNext;
        SplitExp(expTotal, out cur, out toNext);
        return cur;
    }

    /// <summary>The exp still needed for the next level; 0 at the last level.</summary>
    public static int CalcExpToLvUP(int expTotal)
    {
        int cur, toNext;
        SplitExp(expTotal, out cur, out toNext);
        return toNext;
    }

    private static void SplitExp(int expTotal, out int cur, out int toNext)
    {
        int rest = Math.Max(0, expTotal);
        var arr = LevelConfig.arr;
        for (int i = 0; i < arr.Count - 1; i++)
        {
            int need = arr[i].exp;
            if (rest < need)
            {
                cur = rest;
                toNext = need - rest;
                return;
            }
            rest -= need;
        }
        cur = rest;
        toNext = 0;
    }

    /// <summary>Fills from the login state (keys as in the server stand-in's player.json).</summary>
    public void Load(JObject state)
    {
        UID = (long?)state["uid"] ?? 0;
        Name = (string)state["name"] ?? string.Empty;
        Level = (int?)state["level"] ?? 1;
        ExpTotal = (int?)state["exp"] ?? 0;
        Icon = (string)state["icon"] ?? string.Empty;
        ArenaUID = (long?)state["arenaUID"] ?? 0;
        Coin = (int?)state["coin"] ?? 0;
        Gold = (int?)state["gold"] ?? 0;
        VIP = (int?)state["vip"] ?? 0;
        VIPExp = (int?)state["vipExp"] ?? 0;
        MonthCard = (int?)state["monthCard"] ?? 0;
        DailyVigor = (int?)state["dailyVigor"] ?? 0;
        GuildStatus = (bool?)state["guildStatus"] ?? false;
        GuildUID = (long?)state["guildUID"] ?? 0;
        Vigor = (int?)state["vigor"] ?? 0;
    }
}
