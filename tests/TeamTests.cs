/*
 * Opens TeamFrame through its PVE, boss, camp, guild and PVP entry points and picks heroes by
 * clicking bag, slot, tab and mercenary widgets. It then checks the shown icons, combat, messages,
 * recorded calls and the loaded battle scene. Open runs the entry action and waits for the frame,
 * and Click does the same for clicks, with three frames each so the view can update. Bag and Merc
 * build zero-padded child names, and Icons lists icon texture names in order, which is how slot
 * order and tab filters are asserted.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Team selection and the battle start (TeamFrame), opened through its entry points on
/// the started program and driven through its shipped view.
/// </summary>
public class TeamTests
{
    static void Open(Action entry)
    {
        entry();
        Harness.Run(() => Harness.Shown(FrameID.TEAM_FRAME));
        Harness.Frames(3);
    }

    static void Click(string path)
    {
        // Paths inside MsgFrame are used as given; every other path is under TeamFrame.
        Harness.Click(path.StartsWith("MsgFrame") ? path : "TeamFrame/" + path);
        Harness.Frames(3);
    }

    /// <summary>
    /// Bag children use four digits, so Bag(5) is "0005"; mercenary children use five, so Merc(0)
    /// is "00000".
    /// </summary>
    static string Bag(int i) { return "Bag/HeroGrid/" + i.ToString("D4"); }

    static string Merc(int i) { return "Mercenary/MercGrid/" + i.ToString("D5"); }

    static HeroIconScript BagIcon(int i) { return Host.Find("TeamFrame/" + Bag(i)).GetComponent<HeroIconScript>(); }

    /// <summary>The figures shown by the active hero icons under the path, in order.</summary>
    static string Icons(string path)
    {
        // GetComponentsInChildren skips inactive icons by default; with no icons the result is an
        // empty string.
        return string.Join(" ", Host.Find("TeamFrame/" + path).GetComponentsInChildren<HeroIconScript>()
            .Select(s => s.Icon.material.mainTexture.name));
    }

    /// <summary>
    /// The combat label holds a caption line and the number; only the number after the first
    /// newline is returned.
    /// </summary>
    static string Combat { get { return Harness.Text("TeamFrame/Team/Combat").Split('\n')[1]; } }

    static string Msg { get { return Harness.Text("MsgFrame/Body/Desc"); } }

    static void Called(string call)
    {
        Harness.Run(() => Harness.Calls.Contains(call));
    }

    [Fact]
    public void PickingTwoHeroesAndStartingSavesTheTeamAndStartsTheStageInSlotOrder()
    {
        Harness.StartToHall();
        Open(() => TeamFrame.ActiveFrameByPVE(1));
        // The bag is sorted by level, grade and star; the saved team 1 is preselected.
        Assert.Equal("hero_1 hero_2 hero_3 hero_4 hero_5 hero_6", Icons("Bag"));
        Assert.Equal("hero_1 hero_2 hero_3", Icons("Team/Slots"));
        Assert.True(BagIcon(0).SelectSprite.enabled);
        Assert.False(BagIcon(3).SelectSprite.enabled);

        Click(Bag(5));   // 2006, row 3
        Click(Bag(3));   // 2004, row 2
        // Slots follow hero rows, not click order: 2006 was clicked first but lands after 2004.
        Assert.Equal("hero_1 hero_2 hero_3 hero_4 hero_6", Icons("Team/Slots"));
        Assert.Equal("3120", Combat);
        Click("Team/BtnStart");
        // The stage start and the saved team carry the same ids in slot order; the PVE 1 map and
        // unit assets are loaded.
        Called("pveBattleStart(1,[2001,2002,2003,2004,2006])");
        Assert.Contains("heroTeams(1,[2001,2002,2003,2004,2006])", Harness.Calls);
        Assert.Equal("scene_201", BattleSceneMgr.Map.mainAsset.name);
        Assert.Contains(PreLoaderMgr.Units, u => u.mainAsset.name == "pve_1");
    }

    [Fact]
    public void AtMostFiveHeroesNoSecondCopyOfAHeroAndASlotClickRemoves()
    {
        Harness.StartToHall();
        // Hero 2006 now shares ConfID 1 with 2001, and 2007 is added as bag entry 6.
        App.Prop.Heros[5].ConfID = 1;   // 2006 is a second copy of hero 1 (2001)
        App.Prop.Heros.Add(new HeroProp { UID = 2007, ConfID = 7, FigureID = 7, Level = 1 });
        Open(() => TeamFrame.ActiveFrameByPVE(1));
        // The copy already shows as selected while 2001 is on the team, and clicking it adds
        // nothing.
        Assert.True(BagIcon(5).SelectSprite.enabled);

        Click(Bag(5));
        Click(Bag(3));
        Click(Bag(4));
        // Bag(3) and Bag(4) fill the team to five, so this sixth click is ignored.
        Click(Bag(6));   // a sixth
        Assert.Equal("hero_1 hero_2 hero_3 hero_4 hero_5", Icons("Team/Slots"));

        Click("Team/Slots/Slot0/HeroIconTmp(Clone)");
        Harness.Seconds(0.3f);
        Assert.Equal("hero_2 hero_3 hero_4 hero_5", Icons("Team/Slots"));
        Assert.False(BagIcon(0).SelectSprite.enabled);
        // With 2001 removed, the copy is allowed and takes the first slot, keeping its own figure
        // hero_6.
        Click(Bag(5));   // the copy of hero 1 may come in now, into the first slot (row 1, id 1)
        Assert.Equal("hero_6 hero_2 hero_3 hero_4 hero_5", Icons("Team/Slots"));
    }

    [Theory]
    [InlineData(1, "hero_1 hero_2 hero_3 hero_4 hero_6", "hero_1 hero_2")]
    [InlineData(2, "hero_1 hero_3", "hero_1")]            // team 2: male heroes only
    [InlineData(3, "hero_1 hero_2", "hero_1 hero_2")]     // team 3: level 5 and above
    public void TheBagHoldsTheHeroesTheTeamAllowsAndTabsFilterByRow(int pve, string bag, string row1)
    {
        Harness.StartToHall();
        // Entry 4 is hero 2005, which drops out of every list below.
        App.Prop.Heros[4].UID = 0;      // 2005: never listed
        Open(() => TeamFrame.ActiveFrameByPVE(pve));
        Assert.Equal(bag, Icons("Bag"));
        Click("Tabs/Tab1");
        Assert.Equal(row1, Icons("Bag"));
    }

    [Fact]
    public void ACoolingBossHeroShowsItsCountdownCantBePickedAndTheReviveBoxCosts()
    {
        Harness.StartToHall();
        // The pattern accepts 03:50 to 03:59, so a few seconds passing during the test do not
        // break the check.
        App.Prop.Heros[0].LastBossTime = App.Clock.LocalUTCMillis - 60500;   // 239.5 of 300 s left
        Open(TeamFrame.ActiveFrameByBoss);
        Assert.True(BagIcon(0).BossReviveTime.gameObject.activeSelf);
        Assert.Matches(@"^\[ff0000\]03:5\d$", BagIcon(0).BossReviveTime.text);
        Assert.False(BagIcon(1).BossReviveTime.gameObject.activeSelf);
        Click(Bag(0));
        // A hero still cooling down cannot be put in a slot.
        Assert.Equal("", Icons("Team/Slots"));

        Click("BtnBossRevive");
        Assert.Equal("Revive your heroes for 20 gold?", Msg);
        Click("MsgFrame/Body/BtnYes");
        Called("BossRevive()");

        // Moving the clock 240 s passes the 239.5 s left, ending the cooldown.
        App.Clock.Sync(App.Clock.LocalUTCMillis + 240000);
        Harness.Frames(2);
        Assert.False(BagIcon(0).BossReviveTime.gameObject.activeSelf);
        Click("BtnBossRevive");
        Assert.Equal("All heroes are ready to fight.", Msg);
        Click(Bag(0));
        Click("Team/BtnStart");
        // The boss start sends only BossStartBattle, saves no team and sets IsConServToBattle.
        Called("BossStartBattle([2001,0,0,0,0])");
        Assert.DoesNotContain(Harness.Calls, c => c.StartsWith("heroTeams"));
        Assert.True(BossFrame.IsConServToBattle);
        Assert.Equal("scene_116", BattleSceneMgr.Map.mainAsset.name);
    }

    [Fact]
    public void CampModeShowsHpRefusesHeroesWithoutAndStartsTheCampBattle()
    {
        Harness.StartToHall();
        Open(() => TeamFrame.ActiveFrameByCamp(1));
        Assert.Equal("Heroes keep their HP between camp battles.", Harness.Text("TeamFrame/Tip"));
        // An HP of 0 is shown in red and that hero is refused, while the hero with 80 HP can be
        // picked.
        Assert.Equal("[ff0000]HP 0", BagIcon(5).HpLabel.text);
        Assert.Equal("HP 80", BagIcon(3).HpLabel.text);
        Click(Bag(5));
        Click(Bag(3));
        Assert.Equal("hero_4", Icons("Team/Slots"));
        Click("Team/BtnStart");
        Called("campBattleStart(1,[2004,0,0,0,0])");
        // The camp team is saved as team 9, and the PVP team below as team 8.
        Assert.Contains("heroTeams(9,[2004,0,0,0,0])", Harness.Calls);
        Assert.Equal("scene_301", BattleSceneMgr.Map.mainAsset.name);
    }

    /// <summary>
    /// Only the "second" case adds a mercenary (9002), raising combat to 2840; the refused ones
    /// leave it at 2190.
    /// </summary>
    [Theory]
    [InlineData("second", 9352, "2840")]   // one mercenary a team (9002 picked first)
    [InlineData("hired", 9351, "2190")]    // 9001's lender was hired from
    [InlineData("level", 9350, "2190")]    // 9001 is above the player's level
    public void MercenaryRefusals(string why, int text, string combat)
    {
        Harness.StartToHall();
        if (why == "hired") { App.Prop.Guild.MarkHired(new long[] { 9001 }); }
        if (why == "level") { App.Prop.Player.Level = 4; }
        Open(() => TeamFrame.ActiveFrameByPVE(1));
        Click("Tabs/Tab4");
        Assert.Equal(why == "second" ? "" : "Hired", Host.Find("TeamFrame/" + Merc(0) + "/HeroIcon/Merc").GetComponent<UILabel>().text);
        if (why == "second") { Click(Merc(1)); }
        Click(Merc(0));
        Assert.Equal(TextConfig.dic[text].value, Msg);
        Assert.Equal(combat, Combat);
    }

    [Fact]
    public void APickedMercenaryIsHiredThroughTheDialogThenTheBattleStarts()
    {
        Harness.StartToHall();
        Open(() => TeamFrame.ActiveFrameByPVE(1));
        Click("Tabs/Tab4");
        Assert.Equal("1800", Harness.Text("TeamFrame/" + Merc(0) + "/Price"));
        Assert.Equal("Guildmate A", Harness.Text("TeamFrame/" + Merc(0) + "/Name"));
        Click(Merc(0));
        Click("Team/BtnStart");
        Assert.Equal("Hire a hero from Guildmate A?", Harness.Text("TeamFrame/HireConfirm/Line1"));
        Assert.Equal("Hero: Frost Archer", Harness.Text("TeamFrame/HireConfirm/Line2"));
        Assert.Equal("X 1800", Harness.Text("TeamFrame/HireConfirm/Price"));
        Click("HireConfirm/BtnHireOK");
        // The mercenary goes into the battle start but is saved as 0 in the team, and hireHero is
        // sent before heroTeams.
        Called("pveBattleStart(1,[2001,2002,2003,9001,0])");
        Assert.Equal(new[] { "hireHero([9001],0)", "heroTeams(1,[2001,2002,2003,0,0])" },
            Harness.Calls.Where(c => c.StartsWith("hireHero") || c.StartsWith("heroTeams")));
        Assert.False(Host.Find("TeamFrame/HireConfirm").gameObject.activeSelf);
    }

    [Fact]
    public void GuildModePaysForHiresStartsTenSlotsAndTimesOutToTheGuildMap()
    {
        Harness.StartToHall();
        Open(() => TeamFrame.ActiveFrameByGuildPVE(1));
        // The countdown may already read 59 when checked, so both values are accepted.
        Assert.Matches("^(59|60) s left to pick your team$", Harness.Text("TeamFrame/Tip"));
        Click(Bag(0));
        Click("Tabs/Tab4");
        Click(Merc(0));
        Assert.Equal("hero_1", Icons("Guild/MySlots"));
        Assert.Equal("hero_7", Icons("Guild/HireSlots"));
        Assert.EndsWith("\n1760", Harness.Text("TeamFrame/Guild/Combat"));

        Click("Guild/BtnGuildStart");
        Assert.Equal("Hire 1 heroes for 1800 gold?", Msg);
        Click("MsgFrame/Body/BtnYes");
        // Guild battles send ten slots: the player's heroes, then the hired ones.
        Called("teamBtStart(1,[2001,9001,0,0,0,0,0,0,0,0])");
        Assert.Contains("hireHero([9001],0)", Harness.Calls);

        // Moving the clock 61 s passes the 60 s pick time, which closes the frame and opens the
        // guild map.
        App.Clock.Sync(App.Clock.LocalUTCMillis + 61000);
        Harness.Frames(3);
        Assert.False(Harness.Shown(FrameID.TEAM_FRAME));
        Assert.True(Harness.Shown(FrameID.GUILD_PVE_MAP_FRAME));
    }

    [Fact]
    public void AnEmptyTeamSaysSoAndSendsNothingThenTheArenaBattleStarts()
    {
        Harness.StartToHall();
        Open(() => TeamFrame.ActiveFrameByPVP(3));
        // An empty team shows an error and saves nothing.
        Click("Team/BtnStart");
        Assert.Equal("Pick at least one hero.", App.UI.Root.ErrorMsgLabel.text);
        Assert.DoesNotContain(Harness.Calls, c => c.StartsWith("heroTeams"));
        Click(Bag(0));
        Click("Team/BtnStart");
        // The PVP start puts the hero ids first and the arena id 3 last.
        Called("pvpBattleStart([2001,0,0,0,0],3)");
        Assert.Contains("heroTeams(8,[2001,0,0,0,0])", Harness.Calls);
        Assert.Equal("scene_103", BattleSceneMgr.Map.mainAsset.name);
    }

    [Fact]
    public void InLocalTestTheBattleStateTakesTheStageAndTheHeroes()
    {
        string persistent = Harness.NewFolder();
        Harness.StartToHall(persistent);
        // The first start writes config.txt through SaveConf, and LOCAL_TEST=true is then appended
        // so the second start reads it.
        SysConf.SaveConf();
        File.AppendAllText(Path.Combine(persistent, "res", "webplayer", "config.txt"), "LOCAL_TEST=true\n");
        Harness.StartToHall(persistent);
        Open(() => TeamFrame.ActiveFrameByPVE(1));
        Click("Team/BtnStart");
        // In local test the battle state is entered with the stage id and the picked heroes, and
        // no pveBattleStart is sent; the team is still saved.
        BattleState battle = (BattleState)App.State.Current;
        Assert.Equal(1, battle.PveID);
        Assert.Equal(new long[] { 2001, 2002, 2003 }, battle.Heros.Select(h => ((HeroProp)h).UID));
        Assert.False(Harness.Shown(FrameID.TEAM_FRAME));
        Called("heroTeams(1,[2001,2002,2003,0,0])");
        Assert.DoesNotContain(Harness.Calls, c => c.StartsWith("pveBattleStart"));
    }
}
