/*
 * Drives the player info screen, the hero icon picker and the name or gift-code dialog by clicking
 * widgets on a started program, then checks texts, recorded server calls, saved settings and
 * message boxes. OpenInfo gets to the hall, lets a test change App.Prop, clicks the head and waits
 * for the info frame. OpenDialog builds on it to open the name or gift-code dialog and can type
 * into it. Type, Ok and Yes act on the dialog and message box, while Input, Error and Box read
 * them back, with null meaning not shown.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player info screen, the hero icon picker and the name / gift-code dialog, opened
/// from the hall's head on the started program.
/// </summary>
public class PlayerTests
{
    /// <summary>
    /// Path prefixes joined with child names such as "Name" or "BtnOK" to reach widgets in the two
    /// frames.
    /// </summary>
    const string Info = "PlayerInfoFrame/Main/";
    const string Dialog = "PlayerNameFrame/Dialog/";

    /// <summary>Starts, lets the test change the player, then clicks the hall's head.</summary>
    static void OpenInfo(Action before = null, string persistent = null)
    {
        Harness.StartToHall(persistent);
        // The action runs after the hall is reached but before the head click, so App.Prop changes
        // are in place when the info screen reads them.
        if (before != null) { before(); }
        Harness.Click("HallFrame/TopPanel/Head");
        Harness.Run(() => Harness.Shown(FrameID.PLAYER_INFO_FRAME));
        // A fixed 0.3 s pause after the frame is shown, which the dialog and message helpers
        // repeat, before a test touches the new frame.
        Harness.Seconds(0.3f);
    }

    /// <summary>Opens the dialog from the info screen (gift code or name) and types into it.</summary>
    static void OpenDialog(bool gift, string typed = null, Action before = null)
    {
        OpenInfo(before);
        Harness.Click(Info + (gift ? "BtnGiftKey" : "BtnChangeName"));
        Harness.Run(() => Harness.Shown(FrameID.PLAYER_NAME_FRAME));
        Harness.Seconds(0.3f);
        // With typed null the input keeps what the dialog put there, which tests check: the
        // current name, a random name, or empty for a gift code.
        if (typed != null) { Type(typed); }
    }

    static void Type(string text)
    {
        // Sets the UIInput text directly instead of sending keys; the following frame lets the
        // dialog react, such as cutting the text to length.
        Host.Find(Dialog + "Input").GetComponent<UIInput>().text = text;
        Harness.Frames(1);
    }

    static string Input { get { return Host.Find(Dialog + "Input").GetComponent<UIInput>().text; } }

    /// <summary>
    /// Null when the error label is inactive, so a null expected value asserts that no error was
    /// shown.
    /// </summary>
    static string Error { get { return App.UI.Root.ErrorMsgLabel.gameObject.activeSelf ? App.UI.Root.ErrorMsgLabel.text : null; } }

    static string Box { get { return Harness.Shown(FrameID.MSG_FRAME) ? Harness.Text("MsgFrame/Body/Desc") : null; } }

    static void Ok()
    {
        Harness.Click(Dialog + "BtnOK");
        Harness.Seconds(0.3f);
    }

    static void Yes()
    {
        Harness.Click("MsgFrame/Body/BtnYes");
        Harness.Seconds(0.3f);
    }

    /// <summary>Waits for the server stand-in to have received the call.</summary>
    static void Sent(string call)
    {
        // Matches the whole call text, arguments included, so a wrong argument keeps the wait from
        // ending.
        Harness.Run(() => Harness.Calls.Contains(call));
        Harness.Seconds(0.3f);
    }

    /// <summary>
    /// With 450 total exp the player is 30 into the level and needs 170 more, so the label reads 30
    /// out of a 200 span; a large total shows "Max level".
    /// </summary>
    [Theory]
    [InlineData(450, "30 [dc0000]/ 200")]
    [InlineData(100000, "Max level")]
    public void HeadOpensThePlayerInfoScreen(int exp, string expText)
    {
        OpenInfo(() => App.Prop.Player.ExpTotal = exp);
        Assert.Equal("Tester", Harness.Text(Info + "Name"));
        Assert.Equal(App.Prop.Player.Level.ToString(), Harness.Text(Info + "Level"));
        Assert.Equal(App.Prop.Player.LevelConf.maxHeroLv.ToString(), Harness.Text(Info + "LvMax"));
        Assert.Equal("guest", Harness.Text(Info + "Account"));
        Assert.Equal(expText, Harness.Text(Info + "Exp"));
        Assert.Equal("Change Icon", Harness.Text(Info + "BtnChangeIcon/Label"));
        Assert.Equal("Exit", Harness.Text(Info + "BtnExit/Label"));
        // The head icon is drawn with the Custom/ColoredMask shader and must have a texture
        // assigned.
        Material mat = Host.Find(Info + "Head").GetComponent<UITexture>().material;
        Assert.Equal("Custom/ColoredMask", mat.shader.name);
        Assert.NotNull(mat.mainTexture);
    }

    [Fact]
    public void SoundToggleIsSavedAtOnceAndKeptAfterARestart()
    {
        // The same folder goes to both starts, so the second start reads what the first saved.
        string folder = Harness.NewFolder();
        OpenInfo(null, folder);
        // The toggle is checked at once, before any restart, so it must be applied right on the
        // click.
        Harness.Click(Info + "BtnSound");
        Assert.False(App.Prop.Account.SoundOpen);

        Harness.StartToHall(folder);
        Assert.False(App.Prop.Account.SoundOpen);
        // Console output is captured during the back click; "play sound" must not appear while
        // sound is off.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            HallFrame.ClickBack();
            Harness.Frames(3);
        }
        finally
        {
            // Restoring in finally keeps later tests writing to the real console even if the click
            // throws.
            Console.SetOut(console);
        }
        Assert.DoesNotContain("play sound", log.ToString());
    }

    [Fact]
    public void ChangeIconPicksAHeroAndSendsItsIcon()
    {
        OpenInfo();
        Harness.Click(Info + "BtnChangeIcon");
        Harness.Run(() => Harness.Shown(FrameID.SELECT_HERO_FRAME));
        Transform grid = Host.Find("SelectHeroFrame/IconGrid");
        // One icon per hero with a positive UID; heroes with UID 0 are not offered.
        Assert.Equal(App.Prop.Heros.Count(h => h.UID > 0), grid.childCount);
        // The second icon's object name is the icon id that is sent and then stored on the player.
        string icon = grid.GetChild(1).name;
        Harness.Click("SelectHeroFrame/IconGrid/" + icon);
        Sent("playerResetIcon(\"" + icon + "\")");
        Assert.False(Harness.Shown(FrameID.SELECT_HERO_FRAME));
        Harness.Run(() => App.Prop.Player.Icon == icon);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ExitQuitsUnlessHiddenAndSettingsOpensTheSettingsScreen(bool showExit)
    {
        // SHOW_EXIT_BUTTON is static, so it is put back to true in finally; it only needs to be
        // set while the screen is built.
        PlayerInfoFrame.SHOW_EXIT_BUTTON = showExit;
        try
        {
            OpenInfo();
        }
        finally
        {
            PlayerInfoFrame.SHOW_EXIT_BUTTON = true;
        }
        Harness.Click(Info + "BtnSetting");
        Harness.Run(() => Harness.Shown(FrameID.SYS_SETTING_FRAME));
        Assert.Equal(showExit, Host.Find(Info + "BtnExit").gameObject.activeSelf);
        if (showExit)
        {
            Assert.False(Application.isQuitting);
            Harness.Click(Info + "BtnExit");
            Assert.True(Application.isQuitting);
        }
    }

    [Fact]
    public void RenameAsksThenSendsTheNameWithoutTheCharactersTheFontLacks()
    {
        OpenDialog(false);
        Assert.Equal("Enter a name", Harness.Text(Dialog + "Title"));
        Assert.Equal("Tester", Input);
        Assert.Equal("OK", Harness.Text(Dialog + "BtnOK/Label"));
        // The space and "!" are dropped before sending, so "Neo Ace!" is sent and shown as
        // "NeoAce".
        Type("Neo Ace!");
        Ok();
        // Renaming first asks for confirmation with text entry 12; nothing is sent until Yes.
        Assert.Equal(TextConfig.dic[12].value, Box);
        Yes();
        Sent("playerResetName(\"NeoAce\")");
        Harness.Run(() => !Harness.Shown(FrameID.PLAYER_NAME_FRAME));
        Assert.Equal("NeoAce", Harness.Text(Info + "Name"));
    }

    /// <summary>
    /// Names are cut at 14 units with wide characters counting two: 16 letters keep 14, 13 letters
    /// plus one wide character make 15 so the wide one goes, and 7 wide characters make exactly 14;
    /// gift codes are not cut.
    /// </summary>
    [Theory]
    [InlineData(false, "abcdefghijklmnop", "abcdefghijklmn")]
    [InlineData(false, "abcdefghijklm张", "abcdefghijklm")]
    [InlineData(false, "张王李赵刘陈杨", "张王李赵刘陈杨")]
    [InlineData(true, "abcdefghijklmnop", "abcdefghijklmnop")]
    public void TypingANameIsCutAtFourteenWithWideCharactersCountingTwo(bool gift, string typed, string kept)
    {
        OpenDialog(gift, typed);
        Assert.Equal(kept, Input);
    }

    [Theory]
    [InlineData(false, "", "Please enter a name.", null)]
    [InlineData(false, "   ", "Please enter a name.", null)]
    [InlineData(false, "a'b", null, "Names may not contain quotes or backslashes.")]
    [InlineData(false, "a\"b", null, "Names may not contain quotes or backslashes.")]
    [InlineData(false, "a\\b", null, "Names may not contain quotes or backslashes.")]
    [InlineData(false, "MyBadWord1", null, "That name contains a blocked word.")]
    [InlineData(true, "", "Enter a gift code", null)]
    public void RefusedInputSaysWhyAndSendsNothing(bool gift, string typed, string error, string box)
    {
        OpenDialog(gift, typed);
        Ok();
        Assert.Equal(error, Error);
        Assert.Equal(box, Box);
        Assert.True(Harness.Shown(FrameID.PLAYER_NAME_FRAME));
        // Only the blocked-word refusal clears the input; the other refusals leave the typed text.
        Assert.Equal(box == "That name contains a blocked word." ? "" : typed, Input);
        Harness.Frames(10);
        // Ten frames give a late send time to show up; calls starting with "login" come from
        // startup.
        Assert.DoesNotContain(Harness.Calls, c => !c.StartsWith("login"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CancelAndMaskCloseUnlessCancelIsDisabled(bool disabled)
    {
        OpenInfo();
        foreach (string path in new[] { Dialog + "BtnCancel", "PlayerNameFrame/Mask" })
        {
            // Each pass reopens the frame, so Cancel and the mask are each tried on a fresh
            // dialog; when disabled the frame stays and asks for a name.
            PlayerNameFrame.ActiveFrame(false, disabled);
            Harness.Seconds(0.3f);
            Harness.Click(path);
            Harness.Seconds(0.3f);
            Assert.Equal(disabled, Harness.Shown(FrameID.PLAYER_NAME_FRAME));
            Assert.Equal(disabled ? "Please enter a name." : null, Error);
        }
    }

    [Fact]
    public void RenameWithUnderAHundredGoldOffersTheRechargeScreen()
    {
        // Gold is set to 99 before the dialog opens; after the rename is confirmed, message 501
        // appears, and its Yes opens the recharge screen instead of sending the rename.
        OpenDialog(false, "Neo", () => App.Prop.Player.Gold = 99);
        Ok();
        Yes();
        Assert.Equal(TextConfig.dic[501].value, Box);
        Yes();
        Harness.Run(() => Harness.Shown(FrameID.RECHARGE_FRAME));
        Assert.DoesNotContain(Harness.Calls, c => c.StartsWith("playerResetName"));
    }

    [Fact]
    public void TheSameNameJustCloses()
    {
        // Entering the current name closes the dialog with no confirmation box and no call.
        OpenDialog(false, "Tester");
        Ok();
        Assert.False(Harness.Shown(FrameID.PLAYER_NAME_FRAME));
        Assert.Null(Box);
        Assert.DoesNotContain(Harness.Calls, c => !c.StartsWith("login"));
    }

    [Fact]
    public void FirstNamingStartsWithARandomNameAndCreatesTheArenaTeam()
    {
        // An empty name with ArenaUID 0 is treated as a first naming: the input is prefilled with
        // a first and last name from RandNameConfig.
        OpenDialog(false, null, () => { App.Prop.Player.Name = ""; App.Prop.Player.ArenaUID = 0; });
        Assert.Contains(RandNameConfig.arr, r => Input.StartsWith(r.firstName));
        Assert.Contains(RandNameConfig.arr, r => Input.EndsWith(r.lastName));
        string name = Input;
        Ok();
        Assert.Null(Box);
        // OK sends pvpCreateTeam with the name and the five hero ids directly, with no
        // confirmation box.
        Sent("pvpCreateTeam(\"" + name + "\",[2001,2002,2003,2004,2005])");
    }

    [Fact]
    public void GiftCodeClosesTheDialogAndAsksForTheAward()
    {
        OpenDialog(true);
        Assert.Equal("Enter a gift code", Harness.Text(Dialog + "Title"));
        // In gift mode the random-name button is hidden and the input starts empty.
        Assert.False(Host.Find(Dialog + "BtnRand").gameObject.activeSelf);
        Assert.Equal("", Input);
        Type("GIFT 42");
        Ok();
        Assert.False(Harness.Shown(FrameID.PLAYER_NAME_FRAME));
        // The code is sent exactly as typed, space included, after the dialog has closed.
        Sent("getAcAward(\"GIFT 42\")");
    }
}
