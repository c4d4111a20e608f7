/*
 * Shows the player's profile panel and wires its buttons. Init binds the handlers, which open the
 * naming and gift-code dialog, toggle and save the sound setting, pick a new icon, open settings
 * and quit. Init also sets the button captions. Refresh fills in the name, level, account and
 * experience from App.Prop and loads the head icon asynchronously. Active and DeActive animate the
 * main panel in and out around the base calls.
 */
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

internal class PlayerInfoFrame : BaseFrame
{
    /// <summary>
    /// Only Init reads this, so it must be set before the frame is first initialised to affect the
    /// exit button.
    /// </summary>
    public static bool SHOW_EXIT_BUTTON = true;

    public PlayerInfoFrame() : base(FrameID.PLAYER_INFO_FRAME, "PlayerInfoFrame")
    {
    }

    PlayerInfoFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<PlayerInfoFrameNGUI>() : null; }
    }

    public override void Init()
    {
        base.Init();
        if (Script)
        {
            Script.BtnCloseListener.onClick = go =>
                {
                    App.UI.DeActive(ID);
                };
            Script.BtnChangeNameListener.onClick = go =>
                {
                    // The first argument chooses gift-code mode (true) or naming mode (false). The
                    // second argument keeps cancelling allowed.
                    PlayerNameFrame.ActiveFrame(false, false);
                };
            Script.BtnGiftKeyListener.onClick = go =>
                {
                    PlayerNameFrame.ActiveFrame(true, false);
                };
            Script.BtnSoundListener.onClick = go =>
                {
                    // Flips the setting, saves it, and then refreshes so the panel shows the new
                    // state.
                    App.Prop.Account.SoundOpen = !App.Prop.Account.SoundOpen;
                    App.Prop.Account.SaveSetting();
                    Refresh();
                };
            Script.BtnChangeIconListener.onClick = go =>
                {
                    // Opens the hero picker. The chosen icon goes to the server by RPC, and the
                    // panel is not refreshed here.
                    SelectHeroFrame.ActiveFrame(icon =>
                        {
                            App.RPC.Remote.playerResetIcon(icon);
                        });
                };
            NGUITools.SetActive(Script.BtnExitListener.gameObject, SHOW_EXIT_BUTTON);
            Script.BtnExitListener.onClick = go => { Application.Quit(); };
            Script.BtnSettingListener.onClick = go => App.UI.Active(FrameID.SYS_SETTING_FRAME);
            // The gift-code button is hidden whenever SysConf.IS_VERIFY_VERSION is set.
            Script.BtnGiftKeyListener.gameObject.SetActive(!SysConf.IS_VERIFY_VERSION);
        }

        Script.BtnChangeIconListener.GetComponentInChildren<UILabel>().text = TextConfig.dic[8166].value;
        Script.BtnChangeNameListener.GetComponentInChildren<UILabel>().text = TextConfig.dic[8167].value;
        Script.BtnSettingListener.GetComponentInChildren<UILabel>().text = TextConfig.dic[8168].value;
        Script.BtnExitListener.GetComponentInChildren<UILabel>().text = TextConfig.dic[8169].value;
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.LabNameLabel.text = App.Prop.Player.Name;
            Script.LabLevelLabel.text = App.Prop.Player.Level.ToString();
            Script.LabLvMaxLabel.text = App.Prop.Player.LevelConf.maxHeroLv.ToString();
            Script.LabAccountLabel.text = App.Prop.Account.Name;
            int curLvExp = PlayerProp.CalcCurExp(App.Prop.Player.ExpTotal);
            int needExp = PlayerProp.CalcExpToLvUP(App.Prop.Player.ExpTotal);
            // With 30 exp into the level and 70 still needed, the label reads "30 [dc0000]/ 100",
            // using an NGUI colour tag on the separator. When needExp is 0 or less, text entry
            // 3600 is shown instead.
            Script.LabExpLabel.text = needExp > 0
                                          ? curLvExp +
                                            " [dc0000]/ " + (curLvExp + needExp).ToString()
                                          : TextConfig.dic[3600].value;

            // Loads the icon bundle by name. When it arrives, the texture gets a ColoredMask
            // material whose mask is copied from the UI root's hero-icon template.
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, App.Prop.Player.Icon + ".bundle"),
                tex =>
                    {
                        Material mat = tex.GetMaterial(Shader.Find("Custom/ColoredMask")," iconMask");
                        mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                        Script.HeadIconTexture.material = mat;
                    });
        }
    }

    public override void Active()
    {
        base.Active();
        // Unlike DeActive, this activates the base first and then scales in. _disableViewports is
        // set only once the scale-in completes.
        ScaleObj(Script ? Script.MainObj : null, true,go=>
            {
                _disableViewports = true;
            });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.MainObj : null, false, go =>
            {
                base.DeActive();
            });
    }
}
