/*
 * Starts to the hall and checks that App.Prop and the hall labels hold the server's player, that a
 * remote call is recorded with its arguments, and how PlayerProp splits total exp.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The login fills App.Prop from the game server stand-in; calls reach it.
/// </summary>
public class ServerTests
{
    [Fact]
    public void StartReachesTheHallWithTheServersPlayer()
    {
        Harness.StartToHall();
        Assert.Equal("Tester", App.Prop.Player.Name);
        Assert.Equal(5, App.Prop.Player.Level);
        Assert.Equal(6, App.Prop.Heros.Count);
        Assert.Equal("Tester", Harness.Text("HallFrame/TopPanel/NameBG/Name"));
        Assert.Equal("12000", Harness.Text("HallFrame/TopPanel/Coin"));
        Assert.Equal("300", Harness.Text("HallFrame/TopPanel/Gold"));
    }

    [Fact]
    public void RemoteCallArrivesWithItsArgumentsAndItsAnswerClosesConnecting()
    {
        Harness.StartToHall();
        // The connecting frame is opened by hand; the call's answer must close it.
        App.UI.Active(FrameID.CONNECTING_FRAME);
        App.RPC.Remote.pveBattleStart(3, new long[] { 2002, 2001, 0, 0, 0 });
        Harness.Run(() => App.UI.GetActivedFrame(FrameID.CONNECTING_FRAME) == null);
        // The long array is recorded in brackets with no spaces, the form the other tests match
        // on.
        Assert.Equal("pveBattleStart(3,[2002,2001,0,0,0])", Harness.Calls.Last());
    }

    /// <summary>
    /// A total is split into exp within the level and exp still needed: 59 gives 59 and 1, 60
    /// starts the next level at 0 needing 90, 450 gives 30 and 170; from 2120 on nothing more is
    /// needed.
    /// </summary>
    [Theory]
    [InlineData(59, 59, 1)]
    [InlineData(60, 0, 90)]
    [InlineData(450, 30, 170)]
    [InlineData(2120, 0, 0)]
    [InlineData(2200, 80, 0)]
    public void ExpSplitsIntoTheCurrentLevelAndWhatTheNextNeeds(int total, int cur, int toNext)
    {
        Harness.StartToHall();
        Assert.Equal(cur, PlayerProp.CalcCurExp(total));
        Assert.Equal(toNext, PlayerProp.CalcExpToLvUP(total));
    }
}
