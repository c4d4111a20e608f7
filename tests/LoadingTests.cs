/*
 * Checks how App loads its config tables, settings file, server list and shaders. Some tests do a
 * full boot to the hall on the shipped data, others use a temporary folder that BootOver fills
 * with chosen files. Loads complete over frames, so each test starts a load and steps with
 * Harness.Run until a row count or loaded flag is reached. Some tests also change the current
 * culture, the platform or PlayerPrefs to reach parser and fallback edge cases.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The config tables, settings, translation, server list and shaders, loaded
/// from App's start on the shipped res/android/ data or on a bundled folder made for the test.
/// </summary>
public class LoadingTests
{
    /// <summary>
    /// Boots App over a bundled folder holding only the given files (path, text); App's own start
    /// stops at the missing UI root, so the test drives the loading class itself.
    /// </summary>
    static string BootOver(params string[] files)
    {
        // Pairs: files[i] is a path below res/android and files[i + 1] is its text.
        string root = Harness.NewFolder();
        for (int i = 0; i < files.Length; i += 2)
        {
            string path = Path.Combine(root, "res", "android", files[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, files[i + 1]);
        }
        // dataPath is set after Boot, because Boot points it at the shipped example, and the
        // loaders must read the test's files instead.
        Harness.Boot();
        Application.dataPath = Path.Combine(root, "example", "Assets");
        return root;
    }

    [Fact]
    public void GivenTableIsReadFromItsDkFileIntoDicAndArr()
    {
        Harness.Boot();
        FightConstParam.Load();
        // Waits for three rows; dic[1] and arr[0] are the same object, so both views share the
        // rows.
        Harness.Run(() => FightConstParam.arr.Count == 3);
        Assert.Equal(1.5, FightConstParam.dic[1].constparameter);
        Assert.Equal("Seconds per battle wave", FightConstParam.arr[2].explanation);
        Assert.Same(FightConstParam.arr[0], FightConstParam.dic[1]);
    }

    [Fact]
    public void StartLoadsEveryTableSettingsServersAndShadersThenReachesTheHall()
    {
        Harness.StartToHall();
        Assert.True(ConfFact.AllLoaded);
        Assert.NotEmpty(TextConfig.dic);
        Assert.NotEmpty(HeroConfig.arr);
        Assert.Equal("1.0.0", SysConf.VERSION);
        Assert.Equal("http://127.0.0.1:8000/announcement.txt", SysConf.ANNOUNCEMENT_URL);
        Assert.Equal("Hall", TextDictionary.GetText("Hall"));
        Assert.Equal(7000, ServerConf.ServerList.Single().Port);
        Assert.NotNull(App.Instance.GetComponent<GraphicsResMgr>().GetShader("Custom/ColoredMask"));
    }

    [Fact]
    public void TableRowsFollowTheGeneratedRules()
    {
        // In FightConstParam, row 3's empty fields read as 0, and the empty line before it yields
        // no row, since only ids 1, 3 and 4 are expected.
        BootOver("conf/FightConstParam.dk", "1,0.5,kept a\\u2cb\n2,1,x,1\n\n3,,\n4,1,1 kept",
                 "conf/FigureUnitConfig.dk", "7,n,d,a\\u2c\\u2cb,,1,1,1,,5,,,,,,,,1,1,0,,,,1",
                 "conf/GuildRankAwardConfig.dk", "1,1,2\\u2c4,100\\u2c50",
                 "conf/GuildInitConfig.dk", "1,g,20,500,100,8,60,12,500,2,50,80,30,20,5,50,0.01,200,300,3,2\\u2c4,"
                     + "100\\u2c50,2\\u2c4,80\\u2c40,2\\u2c4,60\\u2c30,2,20,1,4,5,2,40,2,10");
        // The culture is saved and restored in finally so later tests parse with the original one.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A device whose locale writes decimals with a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            FightConstParam.Load();
            FigureUnitConfig.Load();
            GuildRankAwardConfig.Load();
            GuildInitConfig.Load();
            // AllLoaded is waited for as well, so the loaders started here have all reported in.
            Harness.Run(() => ConfFact.AllLoaded && FightConstParam.arr.Count == 3 && FigureUnitConfig.arr.Count == 1
                && GuildRankAwardConfig.arr.Count == 1 && GuildInitConfig.arr.Count == 1);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        // Only a column past the table's own, starting with 1, disables a row: row 2 is dropped,
        // while a last own column starting with 1 is data. \u2c is a comma, an empty number reads 0.
        Assert.Equal(new[] { 1, 3, 4 }, FightConstParam.arr.Select(c => c.id));
        Assert.True(FigureUnitConfig.dic[7].EPBarColor);
        Assert.Equal(new[] { 100, 50 }, GuildRankAwardConfig.dic[1].awardCount);
        // The GuildInitConfig row's last field, 10, is expected to land in PveGroupDailyTimes.
        Assert.Equal(10, GuildInitConfig.dic[1].PveGroupDailyTimes);
        // Decimals read with a point whatever the locale.
        Assert.Equal(0.5, FightConstParam.dic[1].constparameter);
        Assert.Equal(0.01, GuildInitConfig.dic[1].PumpedInfo);
        Assert.Equal("kept a,b", FightConstParam.dic[1].explanation);
        Assert.Equal(0, FightConstParam.dic[3].constparameter);
        // Empty list items keep their slots; an empty list column gives an empty list.
        Assert.Equal(new[] { "a", null, "b" }, FigureUnitConfig.dic[7].icon);
        Assert.Empty(FigureUnitConfig.dic[7].unitCollectionName);
    }

    [Fact]
    public void PersistentFoldersOnAnUnlistedPlatformLandInRes()
    {
        Harness.Boot();
        // Switched after Boot, to a platform that is expected to get its persistent folders
        // directly under res.
        Application.platform = RuntimePlatform.WindowsWebPlayer;
        SysConf.InitPersistentFolder();
        Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "res", "conf")));
    }

    [Theory]
    [InlineData("1,0.5,a\nx,1,b\n3,1,c")]
    [InlineData("1,0.5,a\n1,1,b\n3,1,c")]
    public void BadRowOrDuplicateIdStopsItsTableWithoutReportingIn(string text)
    {
        BootOver("conf/FightConstParam.dk", text);
        // A row with a non-numeric id or a repeated id stops the table. Row 1 is kept, and
        // AllLoaded stays false because the table never reports in.
        ConfFact.LoadAll();
        Harness.Frames(5);
        Assert.Equal(new[] { 1 }, FightConstParam.arr.Select(c => c.id));
        Assert.False(ConfFact.AllLoaded);
    }

    [Fact]
    public void SettingsKeysAreUpperCasedLinesWithTwoEqualsDroppedAndUrlsOverride()
    {
        string root = Harness.NewFolder();
        // The URLS_CONFIG file's lower-case time_zone=3 is upper-cased and overrides TIME_ZONE=5
        // from config.txt.
        File.WriteAllText(Path.Combine(root, "urls.txt"), "time_zone=3");
        // The # line is skipped and " version " is trimmed and upper-cased. ANNOUNCEMENT_URL=a=b
        // has two equals signs, so it is dropped and the value stays empty.
        BootOver("config.txt", "# comment\n version = 2.3.4\nANNOUNCEMENT_URL=a=b\nTIME_ZONE=5\nURLS_CONFIG=file://" + root + "/urls.txt");
        bool loaded = false;
        SysConf.onLoaded = () => loaded = true;
        SysConf.Load();
        Harness.Run(() => loaded);
        Assert.Equal("2.3.4", SysConf.VERSION);
        // Worked: 2.3.4 packs as 2·1000000 + 3·1000 + 4 = 2003004, while a two-part "1.2" gives 0.
        Assert.Equal(2003004, SysConf.VERSION_INT);
        Assert.Equal(string.Empty, SysConf.ANNOUNCEMENT_URL);
        Assert.Equal(3, SysConf.TIME_ZONE);
        Assert.Equal(0, SysConf.parseVersionInt("1.2"));
    }

    [Theory]
    [InlineData("2.0.0", "2.0.0")]
    [InlineData("1.0.0", "1.0.0")]
    [InlineData("0.9.0", "1.0.0")]
    public void SavedSettingsAreKeptUnlessTheBundledVersionIsNewer(string saved, string expected)
    {
        string persistent = Harness.NewFolder();
        Harness.StartToHall(persistent);
        // The saved version is forced before SaveConf and PLATFORM=saved is appended. The second
        // boot keeps a saved file whose version is at least the bundled 1.0.0, and takes the
        // bundled values, PLATFORM "app", when it is older.
        SysConf.VERSION_INT = SysConf.parseVersionInt(saved);
        SysConf.SaveConf();
        File.AppendAllText(Path.Combine(persistent, "res", "webplayer", "config.txt"), "PLATFORM=saved\n");

        Harness.StartToHall(persistent);
        Assert.Equal(expected, SysConf.VERSION);
        Assert.Equal(expected == saved ? "saved" : "app", SysConf.PLATFORM);
    }

    [Fact]
    public void UnreachableUrlSettingsShowTheRetryBox()
    {
        Harness.StartToHall();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "res", "webplayer", "config.txt"),
            "VERSION=5.0.0\nURLS_CONFIG=http://127.0.0.1:9/urls.txt\n");
        // The flag makes Load use the saved file, whose URLS_CONFIG points at port 9; that address
        // is expected to be unreachable, so the retry box should show within 10 seconds.
        PlayerPrefs.SetInt(SysConf.FLAG_SAVE_CONFIG, 1);
        SysConf.Load();
        Harness.Run(() => Harness.Shown(FrameID.MSG_FRAME), 10);
        Assert.Equal(TextConfig.dic[8116].value, Harness.Text("MsgFrame/Body/Desc"));
    }

    [Fact]
    public void ServerListSkipsCommentsAndMalformedLinesAndAReloadReplacesIt()
    {
        string root = Harness.NewFolder();
        // The # and empty lines are skipped and "broken line" lacks the name=fields form, leaving
        // servers A and B.
        File.WriteAllText(Path.Combine(root, "servers.txt"), "# c\n\nA=1:127.0.0.1:7001:1\nbroken line\nB=2:10.0.0.9:7002:0\n");
        File.WriteAllText(Path.Combine(root, "urls.txt"), "");
        BootOver("config.txt", "ONLINE_RES_URL=file://" + root + "/\nURLS_CONFIG=file://" + root + "/urls.txt");
        SysConf.Load();
        Harness.Run(() => SysConf.Loaded);
        ServerConf.Load();
        // Loaded twice: the second load replaces the list, so A and B appear once each.
        ServerConf.Load();
        Harness.Run(() => ServerConf.Loaded);
        Assert.Equal(new[] { "A", "B" }, ServerConf.ServerList.Select(s => s.Name));
        Assert.True(ServerConf.HasServerInfo(new ServerConf.ServerInfo("other=9:10.0.0.9:7002:1")));
        Assert.False(ServerConf.HasServerInfo(new ServerConf.ServerInfo("B=2:10.0.0.9:7003:0")));
    }
}
