/*
 * Runs one dialog in two modes, chosen by ActiveFrame: entering a gift code, or choosing a player
 * name. In gift mode OK sends the code to the server. In name mode OK validates the text and then
 * either renames an existing player after a gold check or creates the PvP team. Refresh sets the
 * title and the starting input for the current mode. LateUpdate keeps a name within 14 width
 * units, counting non-ASCII characters as two. Cancel can be blocked, which forces a name to be
 * chosen.
 */
using System.Text;
using UnityEngine;

internal class PlayerNameFrame : BaseFrame
{
    private bool _isGift = false;//礼包码

    private UIEventListener _maskListener;
    /// <summary>
    /// Set by ActiveFrame. When true, both Cancel and a click on the background mask show an error
    /// instead of closing.
    /// </summary>
    private bool _disableCancel;

    public PlayerNameFrame() : base(FrameID.PLAYER_NAME_FRAME, "PlayerNameFrame")
    {
    }

    PlayerNameFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<PlayerNameFrameNGUI>() : null; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnRandListener.onClick = go =>
                {
                    Script.NameInInput.text = GetRandName();
                };
            var maskCollider = Script.MaskObjObj.GetComponentInChildren<BoxCollider>();
            var maskListener = maskCollider.gameObject.AddComponent<UIEventListener>();
            // One handler serves both the background mask and the Cancel button. Its collider gets
            // a new UIEventListener at Init.
            maskListener.onClick =Script.BtnNameCancelListener.onClick = go =>
                {
                    if (_disableCancel)
                    {
                        App.UI.ErrorMsg(TextConfig.dic[2512].value);
                        return;
                    }
                    App.UI.DeActive(ID);
                };
            Script.BtnNameOKListener.onClick = go =>
                {
                    if(_isGift)
                    {
                        // Gift mode checks the raw text without trimming, so a code of only spaces
                        // passes and is sent as typed.
                        if(string.IsNullOrEmpty(Script.NameInInput.text))
                        {
                            App.UI.ErrorMsg(TextConfig.dic[2513].value);
                            return;
                        }
                        App.UI.DeActive(ID);

                        App.RPC.Remote.getAcAward(Script.NameInInput.text);
                    }
                    else
                    {
                        // Name mode rejects blank or whitespace-only input. isLimitName shows its
                        // own message when it rejects a name.
                        if (string.IsNullOrEmpty(Script.NameInInput.text.Trim()))
                        {
                            App.UI.ErrorMsg(TextConfig.dic[2512].value);
                            return;
                        }
                        else if(isLimitName(Script.NameInInput.text))
                        {
                            return;
                        }
                        // A player who already has a name and an arena UID is renamed. Otherwise
                        // the name goes into team creation.
                        if (!string.IsNullOrEmpty(App.Prop.Player.Name)&&App.Prop.Player.ArenaUID>0)
                        {
                            if (App.Prop.Player.Name==Script.NameInInput.text)
                            {
                                App.UI.DeActive(ID);
                            }
                            else
                            {
                                // This opens a confirmation inside MsgFrame's Yes callback.
                                // MsgFrame closes before calling back, so any second box opens
                                // while the first is still scaling out.
                                MsgFrame.ActiveYesNo(TextConfig.dic[12].value,()=>
                                    {
                                        // Renaming requires at least 100 gold. With less, the
                                        // player is offered a jump to the recharge page instead.
                                        if (App.Prop.Player.Gold<100)
                                        {
                                            MsgFrame.ActiveYesNo(TextConfig.dic[501].value, () =>
                                                {
                                                    HallFrame.ActiveFrame(new RechargeData(false),false);
                                                },null);
                                        }else
	                                        App.RPC.Remote.playerResetName(GetClearInvalidStr(Script.NameInInput.text,Script.NameInInput.label.font));
                                    },null);
	                            }
                        }
                        else
                        {
                            // Collects the first five heroes with a positive UID, in list order,
                            // and leaves the other slots at 0. For example, UIDs 0, 11, 12 give
                            // [11, 12, 0, 0, 0].
                            var heroUIDs = new long[5];
                            for (int i = 0, j = 0; i < App.Prop.Heros.Count && j < 5; i++)
                            {
                                if (App.Prop.Heros[i].UID > 0)
                                {
                                    heroUIDs[j] = App.Prop.Heros[i].UID;
                                    j++;
                                }
                            }
		                    App.RPC.Remote.pvpCreateTeam(GetClearInvalidStr(Script.NameInInput.text,Script.NameInInput.label.font), heroUIDs);
                        }
                    }
                };
        }

        Script.BtnNameOKListener.GetComponentInChildren<UILabel>().text = TextConfig.dic[8200].value;
        Script.BtnNameCancelListener.GetComponentInChildren<UILabel>().text = TextConfig.dic[8201].value;
        Script.TitleLabel.text = TextConfig.dic[8202].value;

        base.Init();
    }

    /// <summary>
    /// 获取一个字符串中无效的字符!
    /// </summary>
    /// <param name="str"></param>
    /// <param name="font"></param>
    /// <returns></returns>
    private string GetClearInvalidStr(string str,UIFont font)
    {
        StringBuilder validChars = new StringBuilder();
        for (int i = 0; i < str.Length;i++)
        {
            char ch = str[i];
            BMGlyph glyph = font.bmFont.GetGlyph(ch, false);
            if (glyph == null)
            {
                Logger.LogError("invalid char=" + ch);
            }
            else
            {
                validChars.Append(ch);
            }
        }
        return validChars.ToString();
    }

    private bool isLimitName(string name)
    {
        // Single quotes, double quotes and backslashes are rejected before the word filter runs.
        if (name.IndexOf("'") >= 0 || name.IndexOf("\"") >= 0 || name.IndexOf(@"\") >= 0)
        {
            MsgFrame.ActiveOK(TextConfig.dic[8137].value, null);
            return true;
        }
        else
        {
            var isLimit = false;
            // Filters the live input text rather than the parameter. At the only call site they
            // are the same string. A filtered name is cleared from the input.
            DFA.FilterWords(Script.NameInInput.text, out isLimit);
            if (isLimit)
            {
                Script.NameInInput.text = string.Empty;
                MsgFrame.ActiveOK(TextConfig.dic[8133].value, null);
            }
            return isLimit;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.BtnRandListener.gameObject.SetActive(!_isGift);
            //改变提示相关文本
            if(_isGift)
            {
                Script.TitleLabel.text = TextConfig.dic[2513].value;
                Script.NameInInput.text = string.Empty;
                Script.NameInInput.defaultText = string.Empty;
            }
            else
            {
                Script.TitleLabel.text = TextConfig.dic[2514].value;
                if(string.IsNullOrEmpty(App.Prop.Player.Name))
                {
                    Script.NameInInput.text = GetRandName();
                }
                else
                {
                    Script.NameInInput.text = App.Prop.Player.Name;
                }
            }
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
        // Runs every frame in name mode only, so gift codes are never shortened.
        if (null != Script && !_isGift && Script.NameInInput.text.Length > 0)
        {
            int len = GetStrLen(Script.NameInInput.text);
            if (len > 14)
                Script.NameInInput.text = FixStr(Script.NameInInput.text, 14);
        }
    }

    /// <summary>
    /// ASCII characters count 1 and all others count 2, so "ab" plus two CJK characters measures 6.
    /// </summary>
    private int GetStrLen(string str)
    {
        int len = 0;
        for (int i = 0; i < str.Length; i++)
        {
            len += str[i] < 128 ? 1 : 2;
        }
        return len;
    }

    /// <summary>
    /// Cuts at the first character that pushes the weighted length past the limit. Fifteen ASCII
    /// letters with limit 14 break at i=14 and keep 14 letters, and eight CJK characters break at
    /// i=7 and keep 7.
    /// </summary>
    private string FixStr(string str, int length)
    {
        int len = 0;
        int index = 0;
        for (int i = 0; i < str.Length; i++)
        {
            index = i;
            len += str[i] < 128 ? 1 : 2;
            if (len > length)
                break;
        }

        return str.Substring(0, index);
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.NameObj : null, true, go =>
        {
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.NameObj : null, false, go =>
        {
			base.DeActive();
		});
    }

    private string GetRandName()
    {
        // Picks two indexes independently, so the first name and the last name can come from
        // different config rows.
        var ran1 = UnityEngine.Random.Range(0, RandNameConfig.arr.Count);
        var ran2 = UnityEngine.Random.Range(0, RandNameConfig.arr.Count);

        return RandNameConfig.arr[ran1].firstName + RandNameConfig.arr[ran2].lastName;
    }

    /// <summary>
    /// Stores both mode flags before activation, so Refresh and the handlers see the requested
    /// mode. Nothing happens if the frame is not registered.
    /// </summary>
    public static void ActiveFrame(bool isGift, bool disableCancel)
    {
        PlayerNameFrame frame = App.UI.GetFrame(FrameID.PLAYER_NAME_FRAME) as PlayerNameFrame;
        if (frame != null)
        {
            frame._isGift = isGift;
            frame._disableCancel = disableCancel;
            App.UI.Active(FrameID.PLAYER_NAME_FRAME);
        }
    }
}
