/*
 * Runs the store page, which switches between a grid of gold packs and a VIP benefits view. Init
 * builds one grid cell per non-first-charge pack of the current platform's payment group and keeps
 * each cell by pack id. On every Refresh, RefreshRecharge decides whether a cell shows its
 * first-charge variant and rebinds its purchase click. RefreshVIP shows one VIP level's
 * description and slides it left or right when the arrows are used. Refresh also fills the VIP
 * progress bar shown in both views. The view choice lives in the RechargeData passed to the frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class RechargeFrame : BaseFrame
{
    /// <summary>
    /// Maps a pack's config id to the grid cell built for it in Init.
    /// </summary>
    private readonly Dictionary<int, RechargeScript> _rechargeDic = new Dictionary<int, RechargeScript>();
    /// <summary>
    /// The VIP level whose benefits are on show, independent of the player's own level while
    /// browsing.
    /// </summary>
    private int _showVipLv;
    /// <summary>
    /// Blocks further arrow clicks while a description slide is still running.
    /// </summary>
    private bool _vipDescMoving;

    public RechargeFrame() : base(FrameID.RECHARGE_FRAME, "RechargeFrame")
    {
    }

    RechargeFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<RechargeFrameNGUI>() : null; }
    }

    private RechargeData UIData
    {
        get { return _uiData as RechargeData; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnStateListener.onClick = go =>
                {
                    // Flips the view in the shared RechargeData and then rebuilds the page.
                    UIData.ShowVIP = !UIData.ShowVIP;
                    Refresh();
                };
            Script.BtnCloseListener.onClick = go =>
                {
                    HallFrame.ClickBack();
                };
            Script.BtnPayListener.onClick = go =>
                {
                    // Both buttons open the platform payment page. One passes an empty argument
                    // and the other passes "card".
                    App.PlatMgr.platFunc.SecPay(string.Empty);
                };
			Script.BtnCardListener.onClick = go =>
				{
					App.PlatMgr.platFunc.SecPay("card");
				};
            Script.BtnPayListener.gameObject.SetActive(!SysConf.FORBIDDEN_3RD);
			Script.BtnCardListener.gameObject.SetActive(!SysConf.FORBIDDEN_3RD);
            // Packs flagged isFirstCharge get no cell of their own. RefreshRecharge shows them
            // through the ordinary pack that names them in firstChargeID.
            for (var i = 0; i < GoldStoreConfig.arr.Count; i++)
            {
                var conf = GoldStoreConfig.arr[i];
                if (conf.isFirstCharge)
                    continue;
                if (conf.group != App.PlatMgr.platFunc.GetPlatPayConfig())
                    continue;
                var go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.RechargeTmpScript.gameObject) as GameObject;
                // Named by zero-padded config index, so index 3 becomes "03".
                go.name = i.ToString("D2");
                go.transform.parent = Script.RechargeGridGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                var script = go.GetComponent<RechargeScript>();
                script.Icon.spriteName = conf.icon;
                script.Title.text = conf.name;
                if (conf.isCent)
                {
                    // Cent prices are shown with two decimals, so 600 is shown as "6.00".
                    script.Cost.text = (conf.price / 100f).ToString("f2");
                }
                else
                {
                    script.Cost.text = conf.price.ToString();
                }
                // Dictionary.Add throws on a repeated id, so pack ids in one payment group must be
                // unique.
                _rechargeDic.Add(conf.id, script);
            }
            // Tells the grid to lay out the new cells again.
            Script.RechargeGridGrid.repositionNow = true;
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            // VIP level 0 still opens the benefits view on level 1.
            _showVipLv = Math.Max(1, App.Prop.Player.VIP);
            Script.RechargeViewObj.SetActive(!UIData.ShowVIP);
            Script.VipViewObj.SetActive(UIData.ShowVIP);
            UILabel stateLabel = Script.BtnStateListener.gameObject.GetComponentInChildren<UILabel>();
            if (stateLabel)
            {
                stateLabel.text = UIData.ShowVIP ? TextConfig.dic[3700].value : TextConfig.dic[3701].value;
            }
            if (UIData.ShowVIP)
            {
                RefreshVIP();
            }
            else
            {
                RefreshRecharge();
            }
            // At the top VIP level there is no next config. The page then shows the current level
            // as next, 0 remaining, "exp/exp" and a full bar.
            VIPConfig vipNextConf = VIPConfig.dic.ContainsKey(App.Prop.Player.VIP + 1)
                                        ? VIPConfig.dic[App.Prop.Player.VIP + 1]
                                        : null;
            Script.VipNowLabel.text = App.Prop.Player.VIP.ToString();
            Script.VipNextLabel.text = vipNextConf != null ? vipNextConf.id.ToString() : App.Prop.Player.VIP.ToString();
            Script.VipNextCountLabel.text = TextConfig.dic[3702].value +
                                            (vipNextConf != null
                                                 ? (vipNextConf.expRequired - App.Prop.Player.VIPExp).ToString()
                                                 : "0");
            Script.VipExpLabel.text = vipNextConf != null ? (App.Prop.Player.VIPExp) + "/" + (vipNextConf.expRequired) : (App.Prop.Player.VIPExp) + "/" + (App.Prop.Player.VIPExp);
            // The bar width scales with progress, so 300 of 1000 exp gives 0.3 and an x scale of
            // 64.5 out of 215.
            float b = vipNextConf != null ? ((float) App.Prop.Player.VIPExp) / vipNextConf.expRequired : 1;
            Script.VipBarSprite.transform.localScale = new Vector3(215*b, 25, 1);
        }
    }

    private void RefreshVIP()
    {
        Script.VipMLabel.text = _showVipLv.ToString();
        Script.VipLLabel.text = (_showVipLv - 1).ToString();
        // The side labels show the neighbouring levels. Below, the left one is hidden at level 1
        // and the right one is hidden unless the level is below the VIP config count minus one.
        Script.VipRLabel.text = (_showVipLv + 1).ToString();
        Script.VipLLabel.transform.parent.gameObject.SetActive(_showVipLv > 1);
        Script.VipRLabel.transform.parent.gameObject.SetActive(_showVipLv < VIPConfig.arr.Count - 1);
        // Clears the slide flag, re-centres the description and removes any leftover tween, so
        // each call starts from a resting state.
        _vipDescMoving = false;
        Script.VipDescLabel.transform.localPosition = Vector3.zero;
        Script.VipDescLabel.text = VIPConfig.dic[_showVipLv].desc.Replace("\\n", "\n");
        TweenPosition t = Script.VipDescLabel.GetComponent<TweenPosition>();
        if (t)
        {
            UnityEngine.Object.Destroy(t);
        }

        // The handlers are reassigned on every RefreshVIP, replacing the previous closures rather
        // than adding to them.
        Script.BtnLeftListener.onClick = go =>
            {
                if (_vipDescMoving)
                {
                    return;
                }
                _vipDescMoving = true;
                // The level changes before the animation, so the new text loaded halfway through
                // already belongs to it.
                _showVipLv--;
                // The old text slides out to x=700 over 0.2s. It then jumps to -700, takes the new
                // text and slides back to centre.
                TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, new Vector3(700, 0, 0)).onFinished =
                    tween =>
                        {
                            Script.VipDescLabel.transform.localPosition = new Vector3(-700, 0, 0);
                            Script.VipDescLabel.text = VIPConfig.dic[_showVipLv].desc.Replace("\\n", "\n");
                            TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, Vector3.zero).onFinished = t2 =>
                                {
                                    UnityEngine.Object.Destroy(t2);
                                    // Re-running RefreshVIP updates the side labels and clears
                                    // _vipDescMoving, which unlocks the arrows.
                                    RefreshVIP();
                                };
                        };
            };
        // Mirror of the left arrow: raises the level and slides the text out to -700, then brings
        // it back from 700.
        Script.BtnRightListener.onClick = go =>
            {
                if (_vipDescMoving)
                {
                    return;
                }
                _vipDescMoving = true;
                _showVipLv++;
                TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, new Vector3(-700, 0, 0)).onFinished =
                    tween =>
                        {
                            Script.VipDescLabel.transform.localPosition = new Vector3(700, 0, 0);
                            Script.VipDescLabel.text = VIPConfig.dic[_showVipLv].desc.Replace("\\n", "\n");
                            TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, Vector3.zero).onFinished = t2 =>
                                {
                                    UnityEngine.Object.Destroy(t2);
                                    RefreshVIP();
                                };
                        };
			};
    }

    private void RefreshRecharge()
    {
        for (var i = 0; i < GoldStoreConfig.arr.Count; i++)
        {
            var conf = GoldStoreConfig.arr[i];
            if (conf.isFirstCharge)
                continue;
            if (_rechargeDic.ContainsKey(conf.id))
            {
                var script = _rechargeDic[conf.id];
                // The first-charge variant is shown until it has been bought. With id 5 and
                // firstChargeID 105, a purchase count for 105 that is absent or 0 shows 105, while
                // a count of 1 or more shows 5.
                int id = conf.firstChargeID > 0 ? conf.firstChargeID : conf.id;
                if (App.Prop.RechargeDic.ContainsKey(conf.firstChargeID))
                {
                    var n = App.Prop.RechargeDic[conf.firstChargeID];
                    if (n > 0)
                    {
                        id = conf.id;
                    }
                }
                var realConf = GoldStoreConfig.dic[id];
                script.Desc.text = realConf.desc.Replace("\\n", "\n");
                // While the player still holds month-card days, the description gets that count
                // appended through format text 8138.
                if (realConf.isMonthCard && App.Prop.Player.MonthCard > 0)
                    script.Desc.text += "\n(" + string.Format(TextConfig.dic[8138].value, App.Prop.Player.MonthCard) + ")";
                // The hot marker appears only for a first-charge or month-card pack.
                script.IconHot.enabled = realConf.isFirstCharge || realConf.isMonthCard;
                var listener = script.gameObject.GetComponent<UIEventListener>();
                if (listener)
                {
                    // Rebound on every refresh, so a click buys whichever variant is shown at that
                    // moment.
                    listener.onClick = go =>
                        {
                            // Outside the verify version, a new month card is refused while more
                            // than 3 days remain.
                            if(!SysConf.IS_VERIFY_VERSION && realConf.isMonthCard && App.Prop.Player.MonthCard>3)
                            {
                                App.UI.ErrorMsg(TextConfig.dic[711].value);
                                return;
                            }
                            App.UI.Active(FrameID.SLOADING_FRAME);
                            App.PlatMgr.platFunc.SetPay(realConf.id, 1, realConf.price, realConf.name, realConf.desc);
                            // Some platforms need the server to issue the order first, through
                            // buyGoodsM. Otherwise payment starts directly with the details given
                            // to SetPay.
                            if (App.PlatMgr.platFunc.IsNeedPayID())
                            {
                                App.RPC.Remote.buyGoodsM(App.Prop.Account.Name, realConf.id.ToString());
                            }
                            else
                            {
                                App.PlatMgr.platFunc.Pay(string.Empty);
                            }
                            Logger.LogMsg("BuyGoodsM(" + App.Prop.Account.Name + "," + realConf.id.ToString() + ")");
                        };
                }
            }
        }
    }
}
