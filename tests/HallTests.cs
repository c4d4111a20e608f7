/*
 * Boots to the hall and checks HallFrame through its shown view. The tests cover the player's
 * values and hint dots, features that push frames onto the hall state's UIStack, and Back that
 * pops them. They also cover locked features and shops, what a stacked frame hides, wheel
 * dragging, buying vigor, the vigor tooltip, the fold-out menu, the unlock banner, the boss
 * request, the platform toolbar and the debug component of a local test build. The helpers reach
 * view objects by path through Host.Find, and Click steps three frames after each click so the
 * handler and the frame changes it starts have run before any assert.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main hall (HallFrame) from the start, through App.UI and its shipped view.
/// </summary>
public class HallTests
{
    /// <summary>
    /// Gives access to hall methods that have no button to click, such as OpenShop, SetUnlockName
    /// and Refresh.
    /// </summary>
    static HallFrame Hall { get { return (HallFrame)App.UI.GetFrame(FrameID.HALL_FRAME); } }

    /// <summary>
    /// Its UIStack lists the frames opened over the hall in the order they were opened, as the
    /// Guild test reads it.
    /// </summary>
    static HallState State { get { return (HallState)App.State.GetState(StateID.HALL_STATE); } }

    static GameObject Obj(string path) { return Host.Find(path).gameObject; }

    static UIEventListener Listener(string path) { return Obj(path).GetComponent<UIEventListener>(); }

    static string Sprite(string path) { return Obj(path).GetComponent<UISprite>().spriteName; }

    /// <summary>
    /// The hall's error label; it reads string.Empty when no error was shown, which the shop test
    /// relies on.
    /// </summary>
    static string Error { get { return App.UI.Root.ErrorMsgLabel.text; } }

    static void Click(string path)
    {
        Harness.Click(path);
        // Three frames let the click handler and the frame changes it starts settle; tests that
        // wait for an animation step Seconds on top.
        Harness.Frames(3);
    }

    [Fact]
    public void TheHallShowsThePlayerAndAFeatureOpensOnTheStackAndBackReturns()
    {
        Harness.StartToHall();
        // Extra frames give the top panel time to fill from the server's player, whose name,
        // level, coins and vigor are read below.
        Harness.Frames(2);
        Assert.Equal("Tester", Harness.Text("HallFrame/TopPanel/NameBG/Name"));
        Assert.Equal("5", Harness.Text("HallFrame/TopPanel/Head/Level"));
        Assert.Equal("12000", Harness.Text("HallFrame/TopPanel/Coin"));
        Assert.Equal("[ffffff]40[-]/60", Harness.Text("HallFrame/TopPanel/VigorBG/Vigor"));
        Assert.True(Obj("HallFrame/TopPanel/Vip").activeSelf);
        Assert.Equal("hero_1", Obj("HallFrame/TopPanel/Head/Icon").GetComponent<UITexture>().material.mainTexture.name);
        // Hint dots follow the server's hints (CanEquip, FreeGacha, DailySign).
        Assert.True(Obj("HallFrame/MenuBar/BtnHero/Hint").GetComponent<UISprite>().enabled);
        Assert.True(Obj("HallFrame/Components/PanTreasurebox/Hint").GetComponent<UISprite>().enabled);
        Assert.False(Obj("HallFrame/Components/PanMailbox/Hint").GetComponent<UISprite>().enabled);
        // Feature labels carry an NGUI colour prefix, and Arena and Guild are expected with
        // different ones.
        Assert.Equal("[ffdc14]Arena", Harness.Text("HallFrame/Components/PanArena/Label"));
        Assert.Equal("[e1cda0]Guild", Harness.Text("HallFrame/Components/PanGuild/Label"));
        Assert.True(Harness.Shown(FrameID.CHATROOM_FRAME) && Harness.Shown(FrameID.MORALE_FRAME));

        // Opening Arena pushes exactly one entry, shows Back and hides the battle panel and the
        // chat room.
        Click("HallFrame/Components/PanArena");
        Assert.True(Harness.Shown(FrameID.ARENA_FRAME));
        Assert.Equal(FrameID.ARENA_FRAME, State.UIStack.Single().ID);
        Assert.True(Obj("HallFrame/BtnBack").activeSelf);
        Assert.False(Obj("HallFrame/Components/PanBattle").activeSelf);
        Assert.False(Harness.Shown(FrameID.CHATROOM_FRAME));

        // Back empties the stack and brings back the elements the stacked frame hid.
        Click("HallFrame/BtnBack");
        Assert.False(Harness.Shown(FrameID.ARENA_FRAME));
        Assert.Empty(State.UIStack);
        Assert.False(Obj("HallFrame/BtnBack").activeSelf);
        Assert.True(Obj("HallFrame/Components/PanBattle").activeSelf);
        Assert.True(Harness.Shown(FrameID.CHATROOM_FRAME) && Harness.Shown(FrameID.MORALE_FRAME));
    }

    [Fact]
    public void BackClosesTheTopFrameAndShowsTheOneBelowIt()
    {
        Harness.StartToHall();
        // Raised so that the Guild panel opens instead of giving the locked-level error.
        App.Prop.Player.Level = 10;
        Click("HallFrame/Components/PanGuild");
        // The add-coin button stays in the background-only chrome and keeps the stack.
        Click("HallFrame/TopPanel/BtnAddCoin");
        // MAKE_COIN_FRAME sits over GUILD_FRAME, so Back closes only the top one and Guild shows
        // again.
        Assert.Equal(new[] { FrameID.GUILD_FRAME, FrameID.MAKE_COIN_FRAME }, State.UIStack.Select(d => d.ID));
        Click("HallFrame/BtnBack");
        Assert.False(Harness.Shown(FrameID.MAKE_COIN_FRAME));
        Assert.True(Harness.Shown(FrameID.GUILD_FRAME));
    }

    [Fact]
    public void ALockedFeatureSaysItsLevelAndOpensNothing()
    {
        Harness.StartToHall();
        Click("HallFrame/Components/PanCavernsOfTime");
        // The message is the level 6, a TextConfig text and the feature name, while the player
        // starts at level 5.
        Assert.Equal("6" + TextConfig.dic[2505].value + "Caverns of Time", Error);
        Assert.False(Harness.Shown(FrameID.STAGE_INFO_FRAME));
        Assert.Empty(State.UIStack);
    }

    [Theory]
    [InlineData(ShopProp.ShopType.goblin, true)]
    [InlineData(ShopProp.ShopType.black, false)]
    public void OnlyAnOpenShopOpensAClosedOneSays306(ShopProp.ShopType type, bool opens)
    {
        Harness.StartToHall();
        // Called directly, because a closed black market has no panel to click, as the last assert
        // shows.
        Hall.OpenShop(type);
        Harness.Frames(3);
        Assert.Equal(opens, Harness.Shown(FrameID.SHOP_FRAME));
        Assert.Equal(opens ? string.Empty : TextConfig.dic[306].value, Error);
        // A black market that is closed is not on the wheel.
        Assert.False(Obj("HallFrame/Components/PanBlackMarket").activeSelf);
    }

    [Fact]
    public void TheTeamFrameHidesTheTitleAndShowsBackTheSignFrameTheReverse()
    {
        Harness.StartToHall();
        Vector3 title = Obj("HallFrame/TopPanel").transform.localPosition;
        TeamFrame.ActiveFrameByDef();
        Harness.Frames(3);
        // While TeamFrame is up the top panel is expected at x 10000; Back later restores the
        // position saved above.
        Assert.Equal(10000, Obj("HallFrame/TopPanel").transform.localPosition.x);
        Assert.True(Obj("HallFrame/BtnBack").activeSelf);
        Assert.False(Obj("HallFrame/BtnMenu").activeSelf);
        Assert.False(Obj("HallFrame/BtnSign").activeSelf);

        Click("HallFrame/BtnBack");
        // SignFrame is the reverse case: it opens without moving the title and without showing
        // Back.
        Click("HallFrame/BtnSign");
        Assert.True(Harness.Shown(FrameID.SIGN_FRAME));
        Assert.Equal(title, Obj("HallFrame/TopPanel").transform.localPosition);
        Assert.False(Obj("HallFrame/BtnBack").activeSelf);
        Assert.False(Obj("HallFrame/BtnMenu").activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LeavingTheTeamFrameReleasesTheBattleMapUnlessABattleStarts(bool intoBattle)
    {
        Harness.StartToHall();
        TeamFrame.ActiveFrameByPVP(3);
        // Waits until the PVP team frame has loaded the battle map, so that whether it gets
        // released can be seen.
        Harness.Run(() => BattleSceneMgr.Map != null);
        // With true the map is expected to stay for the battle, and with false to be released, as
        // the final assert checks.
        HallFrame.ClickBack(intoBattle);
        Harness.Frames(3);
        Assert.False(Harness.Shown(FrameID.TEAM_FRAME));
        Assert.Equal(intoBattle, BattleSceneMgr.Map != null);
    }

    [Fact]
    public void AClickThatEndsADragOpensNothingAndTheWheelEasesBackIntoRange()
    {
        Harness.StartToHall();
        // A 5 px drag makes the next click count as the end of a drag and open nothing.
        Host.Run("drag HallFrame/Components/PanBattle 5");
        // Called straight on the listener so that no new tap clears the drag first.
        Listener("HallFrame/Components/PanBattle").onClick(Obj("HallFrame/Components/PanBattle"));
        Harness.Frames(3);
        Assert.False(Harness.Shown(FrameID.STAGE_INFO_FRAME));

        // Dragged 800 px right the wheel turns to its start, then eases back to 8 % of its arc.
        Host.Run("drag HallFrame/BGRoot/BGDrag 800");
        Harness.Frames(2);
        // Just after the drag the angle reads above 300, a small negative rotation wrapped by
        // eulerAngles.
        Assert.True(Obj("HallFrame/BGRoot").transform.localRotation.eulerAngles.z > 300);
        Harness.Seconds(3);
        // Subtracting 360 turns the wrapped angle back to negative degrees. Worked range:
        // 0.08·69.45 − 27.6 − 0.5 ≈ −22.54 and 0.09·69.45 − 27.6 + 0.5 ≈ −20.85, so z must fall
        // between these.
        float z = Obj("HallFrame/BGRoot").transform.localRotation.eulerAngles.z - 360;
        Assert.InRange(z, 0.08f * 69.45f - 27.6f - 0.5f, 0.09f * 69.45f - 27.6f + 0.5f);

        // A new tap clears the drag.
        Click("HallFrame/Components/PanBattle");
        Assert.True(Harness.Shown(FrameID.STAGE_INFO_FRAME));
    }

    [Theory]
    [InlineData(0, "Buy 120 vigor for 20 gold?\nBuys left today: 3/3", "buyEnergy()")]
    [InlineData(3, "You bought vigor 3 times today, the daily limit. Raise your VIP level to buy more.", null)]
    public void BuyingVigorAsksWithPriceAndLeftUntilTheLimitThenOffersRecharge(int bought, string text, string call)
    {
        Harness.StartToHall();
        // DailyVigor is the number bought today: 0 leaves 3 of 3 buys, and 3 reaches the limit, so
        // the box offers recharge instead.
        App.Prop.Player.DailyVigor = bought;
        Click("HallFrame/TopPanel/BtnAddVigor");
        Assert.Equal(text, Harness.Text("MsgFrame/Body/Desc"));
        // The confirm caption differs between the buy case and the recharge case.
        Assert.Equal(call == null ? TextConfig.dic[2004].value : TextConfig.dic[2511].value, Harness.Text("MsgFrame/Body/BtnYes/Label"));
        Click("MsgFrame/Body/BtnYes");
        // Half a second lets the box close and its Yes action run before the result is checked.
        Harness.Seconds(0.5f);
        if (call != null)
        {
            // The buy goes to the server; Calls holds only calls since this boot, so an earlier
            // test's buyEnergy() does not count.
            Harness.Run(() => Harness.Calls.Contains(call));
        }
        Assert.Equal(call == null, Harness.Shown(FrameID.RECHARGE_FRAME));
    }

    [Fact]
    public void HoldingTheVigorPanelShowsTheRecoveryTooltip()
    {
        Harness.StartToHall();
        GameObject vigor = Obj("HallFrame/TopPanel/VigorBG");
        // The tooltip follows the press: onPress true shows it and false hides it.
        Listener("HallFrame/TopPanel/VigorBG").onPress(vigor, true);
        Harness.Frames(2);
        string[] lines = App.UI.Root.TooltipLabel.text.Split('\n');
        Assert.True(App.UI.Root.TooltipLabel.gameObject.activeSelf);
        Assert.Equal(5, lines.Length);
        Assert.Equal(TextConfig.dic[3183].value + "0/3", lines[1]);
        Assert.Equal(TextConfig.dic[3186].value + "6" + TextConfig.dic[3187].value, lines[4]);
        Listener("HallFrame/TopPanel/VigorBG").onPress(vigor, false);
        Harness.Frames(1);
        Assert.False(App.UI.Root.TooltipLabel.gameObject.activeSelf);
    }

    [Fact]
    public void TheMenuFoldsAndUnfoldsAndTheMaskFoldsIt()
    {
        Harness.StartToHall();
        Click("HallFrame/BtnMenu");
        Harness.Seconds(0.3f);
        Assert.Equal("jiantou_guan", Sprite("HallFrame/BtnMenu/Arrow"));
        // Checked after 0.3 s so the fold animation has ended with MenuBar at y scale 0.
        Assert.Equal(0, Obj("HallFrame/MenuBar").transform.localScale.y);
        Assert.False(Obj("HallFrame/MenuMask").activeSelf);

        // Over a stacked frame the unfolded menu brings the mask; a click on it folds the menu.
        Click("HallFrame/MenuBar/BtnHero");
        Click("HallFrame/BtnMenu");
        Harness.Seconds(0.3f);
        Assert.Equal("jiantou_kai", Sprite("HallFrame/BtnMenu/Arrow"));
        Assert.Equal(1, Obj("HallFrame/MenuBar").transform.localScale.y);
        Assert.True(Obj("HallFrame/MenuMask").activeSelf);
        // Only Click's three frames pass after the mask click, so the arrow and mask change
        // without waiting for an animation.
        Click("HallFrame/MenuMask");
        Assert.Equal("jiantou_guan", Sprite("HallFrame/BtnMenu/Arrow"));
        Assert.False(Obj("HallFrame/MenuMask").activeSelf);
    }

    [Theory]
    [InlineData("Goblin Shop", 0, "Now open: Goblin Shop", "icon_goblin")]
    [InlineData("Nothing", 6, "New feature: Caverns of Time", "icon_shiguang")]
    public void TheUnlockBannerShowsOnceAndAClickHidesIt(string name, int level, string text, string icon)
    {
        Harness.StartToHall();
        // Name and level are set directly and Refresh shows the banner; the rows cover a named
        // unlock at level 0 and a level unlock whose name matches nothing.
        Hall.SetUnlockName(name);
        Hall.SetUnlockLevel(level);
        Hall.Refresh();
        Harness.Frames(2);
        Assert.True(Obj("HallFrame/Unlock").activeSelf);
        Assert.Equal(text, Harness.Text("HallFrame/Unlock/Label"));
        Assert.Equal(icon, Sprite("HallFrame/Unlock/Img"));
        // After the click, a second Refresh does not bring the banner back, so it shows once.
        Click("HallFrame/Unlock");
        Hall.Refresh();
        Harness.Frames(2);
        Assert.False(Obj("HallFrame/Unlock").activeSelf);
    }

    [Fact]
    public void TheBossButtonAsksTheServerUntilItAnswers()
    {
        Harness.StartToHall();
        App.Prop.Player.Level = 9;
        // Harness.Click steps no frames, so the connecting frame must appear at once, before any
        // step.
        Harness.Click("HallFrame/Components/PanBoss");
        Assert.True(App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) != null);
        Harness.Run(() => App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) == null);
        Assert.Contains("BossInfo()", Harness.Calls);
    }

    [Fact]
    public void TheHeadOpensPlayerInfoAndTheToolBarButtonCallsThePlatform()
    {
        // These platform flags are static; finally resets ShowToolBarButton so later boots do not
        // get the toolbar button.
        PlatformSDK.ShowToolBarButton = true;
        PlatformSDK.ToolBarShown = false;
        try
        {
            Harness.StartToHall();
            Click("HallFrame/TopPanel/Head");
            Assert.True(Harness.Shown(FrameID.PLAYER_INFO_FRAME));
            Click("HallFrame/BtnToolBar");
            Assert.True(PlatformSDK.ToolBarShown);
        }
        finally
        {
            PlatformSDK.ShowToolBarButton = false;
        }
    }

    [Fact]
    public void ALocalTestBuildGetsTheBattleDebugger()
    {
        // Both boots share this folder, so the second boot reads the settings the first one saved
        // there.
        string persistent = Harness.NewFolder();
        Harness.StartToHall(persistent);
        Assert.Null(App.Instance.GetComponent<DebugBattle>());
        // Saves the settings, then appends LOCAL_TEST; only the second boot is expected to add
        // DebugBattle.
        SysConf.SaveConf();
        File.AppendAllText(Path.Combine(persistent, "res", "webplayer", "config.txt"), "LOCAL_TEST=True\n");
        Harness.StartToHall(persistent);
        Assert.NotNull(App.Instance.GetComponent<DebugBattle>());
    }
}
