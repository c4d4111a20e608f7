/*
 * Boots to the hall and drives frames through App.UI. A counting BaseFrame subclass checks how
 * often Init, Active, Refresh and RealRefresh run, and that closing waits for a scale-out. The
 * message box tests check its text, button captions, which handler a button fires and whether the
 * box stays shown. Each test steps game time with Harness.Frames or Harness.Seconds so that
 * deferred refreshes and close animations have run before the asserts.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Frames open through App.UI with their shipped views; the message box.
/// </summary>
public class FrameTests
{
    /// <summary>
    /// Path prefix of the message box view; tests append a child such as Desc or BtnYes/Label.
    /// </summary>
    const string Body = "MsgFrame/Body/";

    /// <summary>
    /// A blank screen that counts what BaseFrame calls, closing after a scale-out as the dialogs do.
    /// </summary>
    class CountingFrame : BaseFrame
    {
        /// <summary>
        /// Each override only increments its own counter, so the counts show exactly how often
        /// BaseFrame calls in.
        /// </summary>
        public int Inits, Actives, Refreshes, RealRefreshes;

        public CountingFrame() : base(FrameID.SIGN_FRAME, "SignFrame") { }
        public override void Init() { Inits++; }
        public override void Active() { Actives++; }
        public override void Refresh() { Refreshes++; }
        protected override void RealRefresh() { RealRefreshes++; }
        /// <summary>
        /// Sets the base class flag that the first test expects to produce one RealRefresh a couple
        /// of frames later, not at once.
        /// </summary>
        public void NeedFresh() { _needFresh = true; }
        /// <summary>
        /// The base close runs only in the ScaleObj callback, so the frame still counts as active
        /// until the scale-out ends, which the first test checks before and after
        /// Harness.Seconds(0.3f).
        /// </summary>
        public override void DeActive() { ScaleObj(FrameObj, false, go => base.DeActive()); }
    }

    [Fact]
    public void FrameLoadsItsViewOnceThenRefreshesOnEachActivation()
    {
        Harness.StartToHall();
        CountingFrame frame = new CountingFrame();
        App.UI.Register(frame);
        App.UI.Active(FrameID.SIGN_FRAME);
        Harness.Run(() => Harness.Shown(FrameID.SIGN_FRAME));
        App.UI.Active(FrameID.SIGN_FRAME);
        // Two activations but one Init: the view loads once, while Active and Refresh run on every
        // activation.
        Assert.Equal(new[] { 1, 2, 2 }, new[] { frame.Inits, frame.Actives, frame.Refreshes });

        frame.NeedFresh();
        Assert.Equal(0, frame.RealRefreshes);
        // Two frames are stepped because the deferred refresh is expected after them, not on the
        // NeedFresh call itself.
        Harness.Frames(1);
        Harness.Frames(1);
        Assert.Equal(1, frame.RealRefreshes);

        App.UI.DeActive(FrameID.SIGN_FRAME);
        Assert.True(frame.Actived);
        // 0.3 s of game time is meant to outlast the scale-out; Seconds steps one frame more than
        // the whole frames that fit in it.
        Harness.Seconds(0.3f);
        Assert.False(frame.Actived);
        Assert.False(frame.FrameObj.activeSelf);
    }

    [Fact]
    public void YesNoBoxShowsItsTextAndCaptionsAndYesClosesBeforeTheCallback()
    {
        Harness.StartToHall();
        bool closingAtYes = false;
        // The escaped \\n is expected to show as a real line break, and the Yes handler records
        // whether the box is still animating when it runs, which proves the close began before the
        // callback.
        MsgFrame.ActiveYesNo("line 1\\nline 2", () => closingAtYes = ((MsgFrame)App.UI.GetFrame(FrameID.MSG_FRAME)).InScaleAnim());
        Harness.Run(() => Harness.Shown(FrameID.MSG_FRAME));
        Assert.Equal("line 1\nline 2", Harness.Text(Body + "Desc"));
        // A yes/no box hides its OK button.
        Assert.False(Host.Find(Body + "BtnOk").gameObject.activeSelf);
        Assert.Equal(TextConfig.dic[2511].value, Harness.Text(Body + "BtnYes/Label"));
        Assert.Equal(TextConfig.dic[8195].value, Harness.Text(Body + "BtnNo/Label"));

        Harness.Click(Body + "BtnYes");
        Assert.True(closingAtYes);
        Harness.Seconds(0.3f);
        Assert.False(Harness.Shown(FrameID.MSG_FRAME));
    }

    [Theory]
    [InlineData(true, "BtnOk", true, false)]
    [InlineData(false, "BtnOk", true, true)]
    [InlineData(false, "BtnNo", false, false)]
    public void OkFollowsDeActiveOnOkAndNoAlwaysCloses(bool deActiveOnOK, string button, bool okCalled, bool staysUp)
    {
        Harness.StartToHall();
        bool ok = false, cancel = false;
        // BtnOk exists only in an OK box, so the BtnOk rows use MSG_OK and the BtnNo row uses
        // MSG_YESNO; the caption "Go" lands on whichever button confirms.
        MsgFrame.MsgType type = button == "BtnOk" ? MsgFrame.MsgType.MSG_OK : MsgFrame.MsgType.MSG_YESNO;
        MsgFrame.ActiveFrame("x", type, () => ok = true, () => cancel = true, "Go", deActiveOnOK);
        Harness.Run(() => Harness.Shown(FrameID.MSG_FRAME));
        Assert.Equal("Go", Harness.Text(Body + (type == MsgFrame.MsgType.MSG_OK ? "BtnOk" : "BtnYes") + "/Label"));
        Harness.Click(Body + button);
        Harness.Seconds(0.3f);
        // Exactly one handler fires. With deActiveOnOK false the box stays shown after OK, while
        // No closes it in every row.
        Assert.Equal(new[] { okCalled, !okCalled }, new[] { ok, cancel });
        Assert.Equal(staysUp, Harness.Shown(FrameID.MSG_FRAME));
    }

    [Fact]
    public void ASecondBoxBeforeTheAnswerReplacesTextAndHandlersAndPivotResetsOnClose()
    {
        Harness.StartToHall();
        string answered = null;
        // This box passes Pivot.Center, which puts Desc at the origin.
        MsgFrame.ActiveFrame("first", MsgFrame.MsgType.MSG_OK, () => answered = "first", null, null, true, UIWidget.Pivot.Center);
        Harness.Run(() => Harness.Shown(FrameID.MSG_FRAME));
        Assert.Equal(Vector3.zero, Host.Find(Body + "Desc").localPosition);
        // A second call before any answer reuses the open box, replacing its text, caption and OK
        // handler, so the click reports "second".
        MsgFrame.ActiveOK("second", () => answered = "second");
        Assert.Equal("second", Harness.Text(Body + "Desc"));
        Assert.Equal(TextConfig.dic[2511].value, Harness.Text(Body + "BtnOk/Label"));
        Harness.Click(Body + "BtnOk");
        Assert.Equal("second", answered);
        Harness.Seconds(0.3f);
        MsgFrame.ActiveOK("third");
        Harness.Run(() => Harness.Shown(FrameID.MSG_FRAME));
        // After the box closed, a plain ActiveOK is expected to put Desc back at this position, so
        // the centred pivot did not carry over.
        Assert.Equal(new Vector3(-209, 5, -1), Host.Find(Body + "Desc").localPosition);
    }
}
