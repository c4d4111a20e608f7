/*
 * Opens the recharge store from the hall, checks the pay cards, prices and the purchase path up to
 * the platform's pay callback, and pages through the VIP levels. OpenStore sets the player's VIP
 * and month card after reaching the hall. It clears the static Answers list and wraps
 * PlatformSDK.onPayResult so every pay result is recorded before reaching the handler that was
 * set. Active and Hot read widget visibility and a card's hot badge.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The recharge store and VIP pages, opened from the hall, on the billing stand-in.
/// </summary>
public class RechargeTests
{
    /// <summary>
    /// Cards under this grid are named by two-digit position, "00" to "04".
    /// </summary>
    const string Grid = "RechargeFrame/RechargeView/Grid/";

    /// <summary>The platform's answers to Pay ("id paid|unpaid"), recorded on the way to the game.</summary>
    static readonly List<string> Answers = new List<string>();

    /// <summary>Starts to the hall with the player's VIP and month card set, opens the store.</summary>
    static void OpenStore(string button = "HallFrame/BtnRecharge", int vip = 1, int monthCard = 0)
    {
        Harness.StartToHall();
        App.Prop.Player.VIP = vip;
        App.Prop.Player.MonthCard = monthCard;
        Answers.Clear();
        // The current handler is captured before it is replaced, so the game still gets every
        // result after it is recorded.
        System.Action<bool, string> game = PlatformSDK.onPayResult;
        PlatformSDK.onPayResult = (paid, id) => { Answers.Add(id + (paid ? " paid" : " unpaid")); game(paid, id); };
        Harness.Click(button);
        Harness.Run(() => Harness.Shown(FrameID.RECHARGE_FRAME));
    }

    static bool Active(string path)
    {
        // activeInHierarchy is false when any parent is inactive, which is how a hidden view's
        // children are judged.
        return Host.Find(path).gameObject.activeInHierarchy;
    }

    static bool Hot(string card)
    {
        // Reads the sprite's enabled flag, not whether its object is active.
        return Host.Find(Grid + card + "/IconHot").GetComponent<UISprite>().enabled;
    }

    [Theory]
    [InlineData("HallFrame/BtnRecharge", false)]
    [InlineData("HallFrame/TopPanel/BtnAddGold", true)]
    public void StoreShowsThePayGroupsCardsAndABuyComesBackUnpaid(string button, bool needPayId)
    {
        // NeedPayID is static; the finally block puts it back to false for other tests.
        PlatformSDK.NeedPayID = needPayId;
        try
        {
            OpenStore(button);
            // Only active cards are listed, each as object name plus title.
            List<string> cards = Host.Find("RechargeFrame/RechargeView/Grid").Cast<Transform>()
                .Where(t => t.gameObject.activeSelf).Select(t => t.name + " " + t.Find("Title").GetComponent<UILabel>().text).ToList();
            Assert.Equal(new[] { "00 60 Gold", "01 300 Gold", "02 980 Gold", "03 Month Card", "04 Gold Pouch" }, cards);
            Assert.Equal(TextConfig.dic[3701].value, Harness.Text("RechargeFrame/BtnState/Label"));

            Harness.Click(Grid + "00");
            // Card 00 sells its first-charge variant, 101, not yet bought.
            if (needPayId)
            {
                // The loading frame waits for the server's order id, which goes to Pay.
                Assert.NotNull(App.UI.GetActivedFrame(FrameID.SLOADING_FRAME));
                // With NeedPayID the purchase waits for the order id from buyGoodsM, so the test
                // waits for the pay answer.
                Harness.Run(() => Answers.Count > 0);
                Assert.Contains("buyGoodsM(\"" + App.Prop.Account.Name + "\",\"101\")", Harness.Calls);
                // The answer carries the 36-character order id, not the product id 101.
                Assert.Matches("^[0-9a-f-]{36} unpaid$", Answers.Single());
            }
            else
            {
                // Without NeedPayID, product 101 goes to Pay directly and buyGoodsM is never
                // called.
                Assert.Equal(new[] { "101 unpaid" }, Answers);
                Assert.DoesNotContain(Harness.Calls, c => c.StartsWith("buyGoodsM"));
            }
            Assert.Null(App.UI.GetActivedFrame(FrameID.SLOADING_FRAME));
            // The purchase comes back unpaid, so gold stays at the starting 300.
            Assert.Equal(300, App.Prop.Player.Gold);

            Harness.Click("RechargeFrame/BtnClose");
            Assert.False(Harness.Shown(FrameID.RECHARGE_FRAME));
            Assert.True(Harness.Shown(FrameID.HALL_FRAME));
        }
        finally
        {
            PlatformSDK.NeedPayID = false;
        }
    }

    [Fact]
    public void CentPricesShowWithTwoDecimalsOthersAsTheNumber()
    {
        OpenStore();
        // Card 04's price shows two decimals (6.48), while card 01 shows a plain number (30).
        Assert.Equal("6.48", Harness.Text(Grid + "04/Cost"));
        Assert.Equal("30", Harness.Text(Grid + "01/Cost"));
    }

    [Theory]
    [InlineData(null, "First buy: 60 gold and 60 more.", true)]
    [InlineData(0, "First buy: 60 gold and 60 more.", true)]
    [InlineData(1, "Get 60 gold.", false)]
    public void CardShowsItsFirstChargeVariantUntilThatIsBought(int? bought, string desc, bool hot)
    {
        OpenStore();
        if (bought != null)
        {
            App.Prop.RechargeDic[101] = bought.Value;
        }
        // Closing and reopening the store makes the card read the changed RechargeDic.
        Harness.Click("RechargeFrame/BtnClose");
        Harness.Click("HallFrame/BtnRecharge");
        Harness.Click(Grid + "00");
        Assert.Equal(desc, Harness.Text(Grid + "00/Desc"));
        Assert.Equal(hot, Hot("00"));
        Assert.False(Hot("01"));
        Assert.Equal((hot ? "101" : "1") + " unpaid", Answers.Single());
    }

    [Theory]
    [InlineData(4, "", false)]
    [InlineData(3, "", true)]
    [InlineData(4, "9.9.9", true)]
    public void MonthCardWithMoreThanThreeDaysLeftIsRefusedOutsideVerifyBuilds(int daysLeft, string version, bool sold)
    {
        OpenStore(monthCard: daysLeft);
        // The shipped version is saved so VERSION_INT is restored in finally even if a check
        // fails.
        string shipped = SysConf.VERSION;
        try
        {
            if (version != "")
            {
                // With VERSION_INT taken from "9.9.9" the 4-day card is sold; with the shipped
                // version only 3 or fewer days left allow a sale.
                SysConf.VERSION_INT = SysConf.parseVersionInt(version);
            }
            Harness.Click(Grid + "03");
            Assert.Equal("120 gold now,\nthen 20 gold a day for 30 days.\n(" + daysLeft + " days left)", Harness.Text(Grid + "03/Desc"));
            Assert.True(Hot("03"));
            Assert.Equal(sold ? new[] { "4 unpaid" } : new string[0], Answers);
            // A refusal shows ErrorMsg with text entry 711; a sale shows no such message.
            Assert.Equal(!sold, Active("ErrorMsg") && Harness.Text("ErrorMsg") == TextConfig.dic[711].value);
        }
        finally
        {
            SysConf.VERSION_INT = SysConf.parseVersionInt(shipped);
        }
    }

    /// <summary>
    /// VIP 0 opens at page 1 with 0/60 exp and 60 needed; VIP 5 opens at page 5 with 120/120 and
    /// nothing needed.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "0/60", 60)]
    [InlineData(5, 5, "120/120", 0)]
    public void VipPagesStartAtThePlayersLevelAndTheArrowsHideAtTheEnds(int vip, int first, string exp, int needed)
    {
        OpenStore(vip: vip);
        // VIP exp is set after the store opens but before the VIP view does, so the view reads the
        // new value.
        App.Prop.Player.VIPExp = vip == 0 ? 0 : 120;
        Harness.Click("RechargeFrame/BtnState");
        Assert.True(Active("RechargeFrame/VipView"));
        Assert.False(Active("RechargeFrame/RechargeView"));
        Assert.Equal(TextConfig.dic[3700].value, Harness.Text("RechargeFrame/BtnState/Label"));
        Assert.Equal(exp, Harness.Text("RechargeFrame/Vip/VipExp"));
        Assert.Equal(TextConfig.dic[3702].value + needed, Harness.Text("RechargeFrame/Vip/VipNextCount"));

        // Pages from the first one to each end: the arrow toward an end hides there.
        foreach (string arrow in new[] { "VipR", "VipL" })
        {
            int step = arrow == "VipR" ? 1 : -1;
            int lv = first;
            Assert.Equal(lv.ToString(), Harness.Text("RechargeFrame/VipView/VipM"));
            while (Active("RechargeFrame/VipView/" + arrow))
            {
                // Each pass clicks twice and waits, then expects the page to have moved by exactly
                // one level.
                Harness.Click("RechargeFrame/VipView/" + arrow);
                Harness.Click("RechargeFrame/VipView/" + arrow);
                Harness.Seconds(0.5f);
                lv += step;
                Assert.Equal(lv.ToString(), Harness.Text("RechargeFrame/VipView/VipM"));
                Assert.Equal(VIPConfig.dic[lv].desc.Replace("\\n", "\n"), Harness.Text("RechargeFrame/VipView/VipDesc"));
            }
            // Paging right ends at level 5 and paging left ends at 1; the left pass starts where
            // the right pass ended.
            Assert.Equal(step > 0 ? 5 : 1, lv);
            first = lv;
        }
    }
}
