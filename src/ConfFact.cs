using System;
using UnityFramework.Resource;

/// <summary>
/// Loads the config tables: each table's Load() asks for its file here, and its OnLoaded reports
/// back through OnConfLoaded once the rows are in.
/// </summary>
internal static class ConfFact
{
    static int _requested;
    static int _loaded;

    /// <summary>True when every table asked for so far has reported its rows in.</summary>
    public static bool AllLoaded { get { return _requested > 0 && _loaded >= _requested; } }

    /// <summary>
    /// Loads every table, TextConfig first: the failure dialogs of the other loads read it.
    /// </summary>
    public static void LoadAll()
    {
        _requested = 0;
        _loaded = 0;
        TextConfig.Load();
        FightConstParam.Load();
        FigureUnitConfig.Load();
        GachaConfig.Load();
        GoldFingerConfig.Load();
        GoldStoreConfig.Load();
        GuildInitConfig.Load();
        GuildLogFormat.Load();
        GuildRankAwardConfig.Load();
        LevelConfig.Load();
        PurchaseConfig.Load();
        VIPConfig.Load();
        SysTimeConfig.Load();
        PVEConfig.Load();
        TeamConfig.Load();
        CampConfig.Load();
        BossDataConfig.Load();
        RandNameConfig.Load();
        HeroConfig.Load();
    }

    /// <summary>
    /// Reads conf/&lt;file&gt; under the bundled resources and hands its text to onLoaded. A file that
    /// fails to load is logged and never reports in.
    /// </summary>
    public static void ReqConf(string file, Action<string> onLoaded)
    {
        _requested++;
        string url = ResPathManager.GetResPath(ResPathManager.ConfPath, file);
        UFResource.ReqText(url, onLoaded, () => Logger.LogError("config table not loaded: " + url));
    }

    /// <summary>Called by a table when all its rows are in.</summary>
    public static void OnConfLoaded()
    {
        _loaded++;
    }
}
