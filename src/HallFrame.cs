/*
 * Runs the main hall screen. Init wires hall buttons and background panels to open other frames,
 * with many of them gated by a function-name to unlock-level map built from LevelConfig, so Init
 * must run before CheckFuncLv or GetFuncUnlockLv return anything useful. The static ActiveFrame,
 * ClickBack and PopUIStack keep HallState.UIStack as a stack of opened frame data. After each
 * change RefreshMisc lays out the hall chrome (menu, title bar, back button, panels) to suit the
 * frame on top of that stack. Each LateUpdate eases the rotating background toward a target set by
 * drags or a tutorial hint and rebuilds the vigor tooltip while it is pressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using tutorial;
using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;
using UnityEngine;

/// <summary>
/// Shares state with the static helpers through HallState and through the hall instance fetched
/// from App.UI, whose _hallFuncOpenLv map they read directly.
/// </summary>
class HallFrame : BaseFrame
{
    /// <summary>
    /// Background rotation limits in degrees; a span of 41.85 - (-27.6) = 69.45 that the 0..1
    /// rotation percents are mapped onto.
    /// </summary>
    const float BG_MIN_ROT = -27.6f;
    const float BG_MAX_ROT = 41.85f;

    /// <summary>
    /// Static so ClickBack(bool) can hand it to the parameterless ClickBack, which reads it only
    /// when popping a TeamFrame and then resets it to false.
    /// </summary>
    static bool _isWillIntoBattle;
    /// <summary>
    /// Menu bar open state, true at start; ShowMenu writes it and the arrow sprite and click mask
    /// follow it.
    /// </summary>
    bool _showMenu = true;
    /// <summary>
    /// True only while the vigor background is held down; LateUpdate rebuilds and shows the tooltip
    /// every frame while it is set.
    /// </summary>
    bool _showTooltip;
    /// <summary>
    /// Set by ShowBGOnly; while true the drag handlers ignore input so the background cannot be
    /// turned under an open frame.
    /// </summary>
    bool _showBGOnly;
    /// <summary>
    /// Set by a drag with horizontal movement and cleared on the next press, so panel clicks that
    /// end a drag are swallowed.
    /// </summary>
    bool _isDraging;
    /// <summary>
    /// Pending function name for the unlock banner; ShowUnlock shows it once and then empties it.
    /// </summary>
    string _unlockName = string.Empty;
    /// <summary>
    /// Display-name keys from TextConfig mapped to the listeners that open those functions;
    /// ShowBGOnly walks it to show, hide and colour the entries.
    /// </summary>
    Dictionary<string, UIEventListener> _hallFuncDic = new Dictionary<string, UIEventListener>();
    /// <summary>
    /// Function display name to the LevelConfig id at which it opens; CheckFuncLv compares the
    /// value against the player level.
    /// </summary>
    Dictionary<string, int> _hallFuncOpenLv = new Dictionary<string, int>();

    /// <summary>
    /// Current rotation percent (0..1) applied to the background; it trails bgToRotPercent.
    /// </summary>
    float bgRotPercent;
    /// <summary>
    /// Target rotation percent, clamped to 0..1 by drags and hint targeting.
    /// </summary>
    float bgToRotPercent;

    /// <summary>
    /// Null when the prefab has no ticker label; Update checks before advancing it.
    /// </summary>
    NewsTicker newsTicker;
    /// <summary>
    /// Top panel's authored position, saved so ShowTitle(true) can put it back after hiding it.
    /// </summary>
    Vector3 topPanelObjPos;

    public HallFrame()
        : base(FrameID.HALL_FRAME, "HallFrame")
    {

    }

    /// <summary>
    /// Looks the component up on every access and yields null when FrameObj is missing, which is
    /// why many methods test it first.
    /// </summary>
    protected HallFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<HallFrameNGUI>() : null; } }

    /// <summary>
    /// May be null if the hall state is not registered; instance methods such as ShowMenu and
    /// RefreshMisc use it without a check.
    /// </summary>
    HallState HallState { get { return App.State.GetState(StateID.HALL_STATE) as HallState; } }

    /// <summary>
    /// Percent at which the background shows zero rotation: -BG_MIN_ROT / span = 27.6 / 69.45 ≈
    /// 0.397. It is used as the starting position on Active.
    /// </summary>
    float BGStartRotPercent { get { return -BG_MIN_ROT / (BG_MAX_ROT - BG_MIN_ROT); } }

    #region Interface

    public override void Init()
    {

        if (Script)
        {
            // Must be captured before any ShowTitle(false) moves the panel away.
            topPanelObjPos = Script.TopPanelObj.transform.localPosition;

            if (Script.NewsTickerLabel != null)
            {
                newsTicker = new NewsTicker(Script.NewsTickerLabel);
            }

            // Takes the first BoxCollider, including inactive ones; indexing [0] throws if the
            // mask has none.
            BoxCollider boxCollider = Script.MenuMaskObj.GetComponentsInChildren<BoxCollider>(true)[0];
            if (boxCollider)
            {
                UIEventListener listener = boxCollider.gameObject.GetComponent<UIEventListener>();
                if (!listener) { listener = boxCollider.gameObject.AddComponent<UIEventListener>(); }
                // Tapping the mask that covers the hall while the menu is open closes the menu.
                listener.onClick = (go) => { ShowMenu(false); };
            }

            Script.BtnBackListener.onClick = (go) => { ClickBack(); };

            // The head sprite has no collider of its own, so one is added to make it clickable.
            Script.HeadBGSprite.gameObject.AddComponent<BoxCollider>();
            UIEventListener headListener = Script.HeadBGSprite.gameObject.AddComponent<UIEventListener>();
            headListener.onClick = (go) =>
            {
                App.UI.Active(FrameID.PLAYER_INFO_FRAME);
            };

            Script.BtnAddCoinListener.onClick = (go) =>
            {
                // CheckFuncLv is keyed by the same display name used in _hallFuncOpenLv and shows
                // its own error when the level is too low.
                if (CheckFuncLv(TextConfig.dic[3106].value))
                {
                    // Passing false keeps the current stack, so the coin frame stacks over
                    // whatever is already open.
                    ActiveFrame(new UIData(FrameID.MAKE_COIN_FRAME), false);                    
                }
            };

            // Chained assignment gives both buttons the same recharge handler.
            Script.BtnAddGoldListener.onClick = 
            Script.BtnRechargeListener.onClick = (go) =>
            {
                ActiveFrame(new RechargeData(false), false);
            };

            Script.UnlockListener.onClick = (go) =>
            {
                Script.UnlockListener.gameObject.SetActive(false);
                // Tells the tutorial system the banner was dismissed, using this frame's id as the
                // event value.
                tutorial.TutorialManager.Get().SendEvent(new EventDefault((int)ID));
            };

            Script.BtnSignListener.onClick = (go) =>
            {
                ActiveFrame(new UIData(FrameID.SIGN_FRAME), false);
            };

            Script.BtnMenuListener.onClick = (go) =>
            {
                ShowMenu(!_showMenu);
            };

            // Resets the hero bag's scroll position before it is shown, if that frame exists.
            Script.BtnHeroListener.onClick = (go) =>
            {
                (App.UI.GetFrame(FrameID.HERO_BAG_FRAME) as HeroBagFrame)?.ResetScrollViewValue();

                ActiveFrame(new UIData(FrameID.HERO_BAG_FRAME));
            };

            Script.BtnEquipListener.onClick = (go) =>
            {
                ActiveFrame(new ItemBagData(false));
            };

            Script.BtnFlagListener.onClick = (go) =>
            {
                ActiveFrame(new ItemBagData(true));
            };

            Script.BtnTaskListener.onClick = (go) =>
            {
                ActiveFrame(new TaskFrameData(TaskFrame.Type.Common));
            };

            Script.BtnDailyListener.onClick = (go) =>
            {
                ActiveFrame(new TaskFrameData(TaskFrame.Type.Daily));
            };

            Script.BtnRunestone.onClick = (go) =>
            {
                if (CheckFuncLv(TextConfig.dic[3189].value))
                {
                    ActiveFrame(new UIData(FrameID.RUNESTONE_FRAME));
                }
            };

            Script.PanEquipEnchantingListener.onClick = (go) =>
            {
                // Every panel handler starts with this guard so releasing a background drag over a
                // panel does not open it.
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3108].value))
                {
                    ActiveFrame(new UIData(FrameID.EQUIP_ENHANCE_FRAME));
                }
            };

            Script.PanEquipComposeListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                ActiveFrame(new UIData(FrameID.EQUIP_EXIBITION_FRAME));
                AudioMgr.PlaySE("flip_book");
            };

            Script.PanBattleListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                var stageInfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
                if (stageInfoFrame != null)
                {
                    // Clears the pointed stage before opening the stage list.
                    stageInfoFrame.PointStageId = -1;
                }
                ActiveFrame(new StageInfoData(StageInfoFrame.Type.Common, StageInfoFrame.State.Stage));
            };

            Script.PanArenaListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3105].value))
                {
                    ActiveFrame(new UIData(FrameID.ARENA_FRAME));
                }
            };

            Script.PanMailboxListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                ActiveFrame(new UIData(FrameID.EMAIL_FRAME));
            };

            Script.PanCavernsoOfTimeListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3107].value))
                {
                    ActiveFrame(new StageInfoData(StageInfoFrame.Type.CavernsOfTime, StageInfoFrame.State.StageGroup));
                }
            };

            Script.PanHeroTRWFListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3111].value))
                {
                    ActiveFrame(new StageInfoData(StageInfoFrame.Type.Expedition, StageInfoFrame.State.StageGroup));
                }
            };

            Script.PanBlackMarketListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3112].value))
                {
                    OpenShop(ShopProp.ShopType.black);
                }
            };

            Script.PanGoblinListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3110].value))
                {
                    OpenShop(ShopProp.ShopType.goblin);
                }
            };

            Script.PanTreasureboxListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                ActiveFrame(new UIData(FrameID.TREASURE_FRAME));
            };

            Script.PanShopListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3104].value))
                {
                    OpenShop(ShopProp.ShopType.normal);
                }
            };

            Script.PanHeroChallengeListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3109].value))
                {
                    ActiveFrame(new StageInfoData(StageInfoFrame.Type.Trials, StageInfoFrame.State.StageGroup));
                }
            };

            Script.PanBossListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3113].value))
                {
                    // Sends a remote request and shows the connecting frame instead of calling
                    // ActiveFrame, so nothing is pushed on the UI stack here.
                    App.RPC.Remote.BossInfo();
                    App.UI.Active(FrameID.CONNECTING_FRAME);
                }               
            };

            Script.PanGuildListener.onClick = (go) =>
            {
                if (_isDraging) { return; }

                if (CheckFuncLv(TextConfig.dic[3116].value))
                {
                    ActiveFrame(new UIData(FrameID.GUILD_FRAME));
                }
            };

            Script.BtnToolBarListener.onClick = (go) =>
            {
                App.PlatMgr.platFunc.ShowToolBar(true);
            };
            // The platform layer decides whether the toolbar button is shown at all.
            Script.BtnToolBarListener.gameObject.SetActive(App.PlatMgr.platFunc.isShowToolBarButton());


#region 跳转界面按键声明
            // Dictionary.Add throws on duplicate keys, so these TextConfig entries must be
            // distinct strings.
            _hallFuncDic.Add(TextConfig.dic[3100].value, Script.PanTreasureboxListener);
            _hallFuncDic.Add(TextConfig.dic[3101].value, Script.PanBattleListener);
            _hallFuncDic.Add(TextConfig.dic[3102].value, Script.PanMailboxListener);
            _hallFuncDic.Add(TextConfig.dic[3103].value, Script.PanEquipComposeListener);
            _hallFuncDic.Add(TextConfig.dic[3104].value, Script.PanShopListener);
            _hallFuncDic.Add(TextConfig.dic[3105].value, Script.PanArenaListener);
            _hallFuncDic.Add(TextConfig.dic[3106].value, Script.BtnAddCoinListener);
            _hallFuncDic.Add(TextConfig.dic[3107].value, Script.PanCavernsoOfTimeListener);
            _hallFuncDic.Add(TextConfig.dic[3108].value, Script.PanEquipEnchantingListener);
            _hallFuncDic.Add(TextConfig.dic[3109].value, Script.PanHeroChallengeListener);
            _hallFuncDic.Add(TextConfig.dic[3110].value, Script.PanGoblinListener);
            _hallFuncDic.Add(TextConfig.dic[3111].value, Script.PanHeroTRWFListener);
            _hallFuncDic.Add(TextConfig.dic[3112].value, Script.PanBlackMarketListener);
            _hallFuncDic.Add(TextConfig.dic[3113].value, Script.PanBossListener);
            _hallFuncDic.Add(TextConfig.dic[3116].value, Script.PanGuildListener);
#endregion


#region 获取所有Level节点上关联的界面数据
            // Each LevelConfig row lists the functions that open at that level id; Add throws if
            // one name is listed under two levels. CheckFuncLv indexes the map directly, so every
            // name it is called with must appear here.
            for (int i = 0; i < LevelConfig.arr.Count; i++)
            {
                LevelConfig config = LevelConfig.arr[i];

                if (config.activeFuncs.Length > 0)
                {
                    for (int j = 0; j < config.activeFuncs.Length; j++)
                    {
                        _hallFuncOpenLv.Add(config.activeFuncs[j], config.id);
                    }
                }
            }
#endregion

            Script.VigorBGListener.onPress = (go, isPress) =>
            {
                // Press starts the tooltip; release stops it and hides the shown one.
                _showTooltip = isPress;
                if (!_showTooltip) { App.UI.HideTooltip(); }
            };

            Script.BtnAddVigorListener.onClick = (go) =>
            {
                // Picks the price row by today's purchase count, capped at the last row. Example:
                // with 5 rows and DailyVigor 7, it reads key Math.Min(7, 4) = 4.
                PurchaseConfig config = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyVigor, PurchaseConfig.arr.Count - 1)];

                // Remaining purchases are vigorCount minus DailyVigor; with 10 and 3 the prompt
                // shows "7/10".
                if (App.Prop.Player.VIPConf.vigorCount > App.Prop.Player.DailyVigor)
                {
                    string str = TextConfig.dic[2000].value;

                    // The config text holds a literal backslash-n, which is turned into a real
                    // line break here.
                    MsgFrame.ActiveYesNo(string.Format(str, config.energyPrice, (App.Prop.Player.VIPConf.vigorCount - App.Prop.Player.DailyVigor) + "/" + App.Prop.Player.VIPConf.vigorCount).Replace("\\n", "\n"),
                    () => { App.RPC.Remote.buyEnergy(); });
                }
                else
                {
                    // No purchases left: the prompt offers recharge instead, opened over the
                    // current stack.
                    MsgFrame.ActiveFrame(string.Format(TextConfig.dic[2012].value, App.Prop.Player.DailyVigor), MsgFrame.MsgType.MSG_YESNO,
                    () => { ActiveFrame(new RechargeData(false), false); }, null, TextConfig.dic[2004].value);
                }
            };

            //Drags。
            AddDragEvent(Script.BGDragColliderListener);
            // Every direct child of ComponentsObj also takes drags; AddDragEvent skips children
            // without a UIEventListener.
            foreach (Transform t in Script.ComponentsObj.transform)
            {
                AddDragEvent(t.gameObject.GetComponent<UIEventListener>());
            }

            // Only in local test builds, and only once, since it checks for an existing component.
            if (SysConf.LOCAL_TEST && App.Instance.GetComponent<DebugBattle>() == null)
            {
                App.Instance.gameObject.AddComponent<DebugBattle>();
            }

            var cbtn = Script.BtnMenuListener.GetComponent<UIButtonColor>();
            if (cbtn) { cbtn.enabled = true; }
            
            // Registers buttons with the tutorial system under string keys that tutorial steps can
            // target.
            TutorialManager.Get().RegistUIButton(Script.BtnBackListener, "hall_return");
            TutorialManager.Get().RegistUIButton(Script.PanTreasureboxListener, "treasure_box");
            TutorialManager.Get().RegistUIButton(Script.PanBattleListener, "enter_battle");
            TutorialManager.Get().RegistUIButton(Script.PanArenaListener, "enter_pvp");
            TutorialManager.Get().RegistUIButton(Script.PanEquipEnchantingListener, "enter_equip_enhance");
            TutorialManager.Get().RegistUIButton(Script.PanHeroTRWFListener, "enter_hero_TRWF");
            TutorialManager.Get().RegistUIButton(Script.PanCavernsoOfTimeListener, "enter_caverns_of_time");
            TutorialManager.Get().RegistUIButton(Script.BtnAddCoinListener, "enter_add_coin");
            TutorialManager.Get().RegistUIButton(Script.BtnMenuListener, "main_menu");
            TutorialManager.Get().RegistUIButton(Script.BtnHeroListener, "enter_hero_bag");
            TutorialManager.Get().RegistUIButton(Script.BtnEquipListener, "enter_equip_bag");
            TutorialManager.Get().RegistUIButton(Script.BtnFlagListener, "enter_item_flag");
            TutorialManager.Get().RegistUIButton(Script.BtnTaskListener, "enter_task");
            TutorialManager.Get().RegistUIButton(Script.PanHeroChallengeListener, "enter_hero_challenge");
            TutorialManager.Get().RegistUIButton(Script.PanBossListener, "enter_boss");
            TutorialManager.Get().RegistUIButton(Script.BtnRunestone, "enter_rune");
            TutorialManager.Get().RegistUIButton(Script.PanShopListener, "enter_shop");
            TutorialManager.Get().RegistUIButton(Script.PanGuildListener, "enter_guild");
        }

        // Runs even when Script is null, after all wiring is done.
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        // Only marks a refresh as pending; the widget updates live in RealRefresh.
        _needFresh = true;
    }

    public override void Update()
    {
        base.Update();

        if (newsTicker != null)
        {
            newsTicker.Update();
        }
    }

    #endregion

    public override void DeActive()
    {
        // Closes the chat and morale frames that Active and ShowBGOnly(false) open alongside the
        // hall.
        App.UI.DeActive(FrameID.CHATROOM_FRAME);
        App.UI.DeActive(FrameID.MORALE_FRAME);

        base.DeActive();
    }

    /// <summary>
    /// Names not in the open-level map are ignored, so the banner is never set for an unknown
    /// function.
    /// </summary>
    public void SetUnlockName(string name)
    {
        if (_hallFuncOpenLv.ContainsKey(name))
        {
            _unlockName = name;
        }
    }

    /// <summary>
    /// Takes the first map entry whose level matches; if several functions open at that level, only
    /// one is chosen, and the dictionary's enumeration order decides which.
    /// </summary>
    public void SetUnlockLevel(int level)
    {        
        foreach (var item in _hallFuncOpenLv)
        {
            if (item.Value == level)
            {
                _unlockName = item.Key;
                break;
            }
        }
    }

    /// <summary>
    /// Sends tutorial events for pending hints, fills the player header, then runs RefreshHint,
    /// RefreshMisc and ShowUnlock in that order.
    /// </summary>
    protected override void RealRefresh()
    {
        if (Script != null)
        {
            if (App.Prop.HasHeroCanCall())
            {
                TutorialManager.Get().SendEvent(new HeroCanCall(Script.BtnMenuListener));
            }

            if (App.HintManager.ContainsThisTypeHint(HintType.CanEquip))
            {
                TutorialManager.Get().SendEvent(new HeroCanEquip(Script.BtnMenuListener));
            }

            if (App.HintManager.ContainsThisTypeHint(HintType.FinishMission))
            {
                TutorialManager.Get().SendEvent(new MissionFinish(Script.BtnMenuListener));
            }

            // Keeps the arrow sprite in step with _showMenu, the same rule ShowMenu applies.
            Script.BtnMenuListener.GetComponentsInChildren<UISprite>(true)[0].spriteName = _showMenu ? "jiantou_kai" : "jiantou_guan";

            Script.PlayerNameLabel.text = App.Prop.Player.Name;
            Script.PlayerLevelLabel.text = App.Prop.Player.Level.ToString();
            Script.CoinLabel.text = App.Prop.Player.Coin.ToString();
            Script.GoldLabel.text = App.Prop.Player.Gold.ToString();
            // VIP above 0 selects the second sprite variant for name, head and level backgrounds.
            Script.NameBGSprite.spriteName = App.Prop.Player.VIP > 0 ? "tx_name_2" : "tx_name_1";

            Script.HeadBGSprite.spriteName = App.Prop.Player.VIP > 0 ? "tx_2" : "tx_1";
            Script.HeadBGLvSprite.spriteName = App.Prop.Player.VIP > 0 ? "tx_dj_2" : "tx_dj_1";

            Script.NameBGSprite.enabled = !string.IsNullOrEmpty(App.Prop.Player.Name);
            Script.VIPLevelLabel.text = App.Prop.Player.VIP.ToString();
            Script.VipObj.SetActive(App.Prop.Player.VIP > 0);

            SetPlayerIcon(App.Prop.Player.Icon);
            RefreshHint();
            RefreshMisc();
            ShowUnlock();
        }
    }

    public void RefreshHint()
    {
        if (Script)
        {
            // The hero hint shows if any one of the equip, star-up or upgrade hints is pending.
            Script.HeroHintSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.CanEquip)
                                            || App.HintManager.ContainsThisTypeHint(HintType.CanStarUp)
                                            || App.HintManager.ContainsThisTypeHint(HintType.CanUpgradeUp);
            Script.HintPointSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.FinishMission);
            Script.HintDailySprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.Activity);
            Script.EquipHintSprite.enabled = false;
            Script.FlagHintSprite.enabled = false;
            // Derived from the two sprites set above, so it must stay after them.
            Script.MenuHintSprite.enabled = Script.HeroHintSprite.enabled || Script.HintPointSprite.enabled;

            Script.HintTreasureBoxSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.FreeGacha);
            Script.HintMailSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.UnReadMail);
            Script.HintSignSprite.enabled = App.HintManager.ContainsThisTypeHint(HintType.DailySign);
        }
    }

    public void SetHintTreasureBoxEnable(bool flag)
    {
        // Writes only on a change of value.
        if (Script && flag != Script.HintTreasureBoxSprite.enabled) { Script.HintTreasureBoxSprite.enabled = flag; }
    }

    public void SetHintMailBoxEnable(bool flag)
    {
        if (Script) { Script.HintMailSprite.enabled = flag; }
    }

    /// <summary>
    /// Uses Script without a null check; it is only reached from RealRefresh inside its Script
    /// test.
    /// </summary>
    void ShowUnlock()
    {
        if (!string.IsNullOrEmpty(_unlockName))
        {
            Script.UnlockListener.gameObject.SetActive(true);
            // Default banner text; the goblin and black market branches replace it with another
            // prefix. A name matching no branch keeps whatever sprite was set last.
            Script.UnlockLabLabel.text = TextConfig.dic[3180].value + _unlockName;

            if (_unlockName == TextConfig.dic[3104].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_shangdian";
            }
            else if (_unlockName == TextConfig.dic[3114].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_jineng";
            }
            else if (_unlockName == TextConfig.dic[3105].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_jjc";
            }
            else if (_unlockName == TextConfig.dic[3115].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_jingying";
            }
            else if (_unlockName == TextConfig.dic[3106].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_qianbi";
            }
            else if (_unlockName == TextConfig.dic[3107].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_shiguang";
            }
            else if (_unlockName == TextConfig.dic[3108].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_fumo";
            }
            else if (_unlockName == TextConfig.dic[3109].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_shilian";
            }
            else if (_unlockName == TextConfig.dic[3111].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_yuanzheng";
            }
            else if (_unlockName == TextConfig.dic[3110].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_goblin";
                Script.UnlockLabLabel.text = TextConfig.dic[3181].value + _unlockName;
            }
            else if (_unlockName == TextConfig.dic[3112].value)
            {
                Script.UnlockImgSprite.spriteName = "icon_heishi";
                Script.UnlockLabLabel.text = TextConfig.dic[3181].value + _unlockName;
            }
            Script.UnlockImgSprite.MakePixelPerfect();
            // Cleared so the banner is shown once per unlock.
            _unlockName = string.Empty;
        }
    }

    void ShowMisc(bool show)
    {
        NGUITools.SetActive(Script.BtnRechargeListener.gameObject, show);
        NGUITools.SetActive(Script.BtnSignListener.gameObject, show);
        NGUITools.SetActive(Script.BtnDailyListener.gameObject, show);
        // Toggles the name label's parent, so the whole player header shows or hides together.
        NGUITools.SetActive(Script.PlayerNameLabel.transform.parent.gameObject, show);
    }

    void ShowBack(bool show)
    {
        NGUITools.SetActive(Script.BtnBackListener.gameObject, show);
    }

    /// <summary>
    /// When showBGOnly is true, every hall function is hidden except the 3106 entry; the goblin and
    /// black market entries also need their shop open. Visible entries get an NGUI colour tag
    /// chosen by whether their unlock level is reached.
    /// </summary>
    void ShowBGOnly(bool showBGOnly)
    {
        _showBGOnly = showBGOnly;

        foreach (var item in _hallFuncDic)
        {
            bool active = (!showBGOnly || item.Key == TextConfig.dic[3106].value);

            if (item.Key == TextConfig.dic[3110].value)
            {
                active &= App.Prop.IsShopOpened(ShopProp.ShopType.goblin);
            }
            else if (item.Key == TextConfig.dic[3112].value)
            {
                active &= App.Prop.IsShopOpened(ShopProp.ShopType.black);
            }

            item.Value.gameObject.SetActive(active);

            if (active)
            {
                // A name with no open-level entry is treated as locked.
                bool isOpened = _hallFuncOpenLv.ContainsKey(item.Key) ? _hallFuncOpenLv[item.Key] <= App.Prop.Player.Level : false;

                UILabel label = item.Value.GetComponentInChildren<UILabel>();
                if (label)
                {
                    // Two NGUI [rrggbb] colour prefixes, one for unlocked and one for locked
                    // names.
                    label.text = (isOpened ? "[ffdc14]" : "[e1cda0]") + item.Key;
                }
            }
        }

        // The chat and morale frames are shown only on the bare hall.
        if (showBGOnly)
        {
            App.UI.DeActive(FrameID.CHATROOM_FRAME);
            App.UI.DeActive(FrameID.MORALE_FRAME);
        }
        else
        {
            App.UI.Active(FrameID.CHATROOM_FRAME);
            App.UI.Active(FrameID.MORALE_FRAME);
        }
    }

    void ShowTitle(bool show)
    {
        if (show)
        {
            Script.TopPanelObj.transform.localPosition = topPanelObjPos;
        }
        else
        {
            // Moved far off screen instead of deactivated; ShowTitle(true) restores the saved
            // position.
            Script.TopPanelObj.transform.localPosition = new Vector3(10000, 0, 0);
        }
    }

    /// <summary>
    /// Scales the menu bar to zero height over 0.2 s to close it. The mask is active only when a
    /// frame is stacked and the menu is open.
    /// </summary>
    void ShowMenu(bool show)
    {
        _showMenu = show;
        Script.BtnMenuListener.GetComponentsInChildren<UISprite>(true)[0].spriteName = show ? "jiantou_kai" : "jiantou_guan";
        Hashtable arg = iTween.Hash("time", 0.2, "scale", show ? Vector3.one : new Vector3(1, 0, 1), "easetype", show ? iTween.EaseType.easeInOutBounce : iTween.EaseType.easeOutBounce);
        iTween.ScaleTo(Script.MenuBarObj, arg);

        Script.MenuMaskObj.SetActive(HallState.UIStack.Count > 0 && _showMenu);
    }

    void ShowMenuBtn(bool show)
    {
        Script.BtnMenuListener.gameObject.SetActive(show);
    }

    /// <summary>
    /// Instance shortcut that clears the stack; the class's lambdas call this overload.
    /// </summary>
    void ActiveFrame(UIData data)
    {
        ActiveFrame(data, true);
    }

    /// <summary>
    /// Keeps the current mask texture, loads the icon bundle asynchronously, then builds a masked
    /// material from it. If no material comes back, the old icon stays.
    /// </summary>
    public void SetPlayerIcon(string icon)
    {
        if (Script)
        {
            Texture maskTex = Script.PlayerIconTexture.material.GetTexture("_MaskTex");

            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, icon + ".bundle"),
            (tex) =>
            {
                Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"), " iconMask");
                if (mat != null)
                {
                    mat.SetTexture("_MaskTex", maskTex);
                    Script.PlayerIconTexture.material = mat;
                }
            });
        }
    }

    /// <summary>
    /// Chooses the hall layout from the top of HallState.UIStack; UNKNOWN means the stack is empty
    /// and the plain hall is shown.
    /// </summary>
    public void RefreshMisc()
    {
        if (Script)
        {
            FrameID topID = FrameID.UNKNOWN;
            if (HallState.UIStack.Count > 0)
            {
                topID = HallState.UIStack[HallState.UIStack.Count - 1].ID;
            }

            switch (topID)
            {
                case FrameID.UNKNOWN:
                    // The menu starts open only when no tutorial is running.
                    ShowMenu(TutorialManager.Get().GetTutorialCount() == 0);
                    ShowMenuBtn(true);
                    ShowMisc(true);
                    ShowTitle(true);
                    ShowBack(false);
                    ShowBGOnly(false);
                    break;
                case FrameID.HERO_HINT_FRAME:
                case FrameID.HERO_INFO_FRAME:
                case FrameID.EQUIP_HINT_FRAME:
                case FrameID.EMAIL_FRAME:
                case FrameID.EQUIP_ENHANCE_FRAME:
                case FrameID.EQUIP_EXIBITION_FRAME:
                case FrameID.TEAM_FRAME:
                case FrameID.GUILD_FRAME:
                    ShowMenu(false);
                    ShowMenuBtn(false);
                    ShowMisc(false);
                    ShowTitle(false);
                    ShowBack(true);
                    ShowBGOnly(true);
                    break;
                case FrameID.SHOP_FRAME:
                    {
                        // Cast result used without a null check; the shop frame must exist when it
                        // is on top of the stack.
                        ShopFrame shopFrame = App.UI.GetFrame(FrameID.SHOP_FRAME) as ShopFrame;
                        ShopProp.ShopType shopType = shopFrame.UIData.ShopType;
                        ShowMenu(false);
                        ShowMenuBtn(true);
                        ShowMisc(false);
                        // The title shows only for the normal, goblin and black shop types.
                        ShowTitle(shopType == ShopProp.ShopType.normal || shopType == ShopProp.ShopType.goblin || shopType == ShopProp.ShopType.black);
                        ShowBack(true);
                        ShowBGOnly(true);
                    }
                    break;
                case FrameID.SIGN_FRAME:
                    ShowMenu(false);
                    ShowMenuBtn(false);
                    ShowMisc(false);
                    ShowTitle(true);
                    ShowBack(false);
                    ShowBGOnly(true);
                    break;
                case FrameID.RUNESTONE_FRAME:
                    ShowMenu(false);
                    ShowMenuBtn(true);
                    ShowMisc(false);
                    ShowTitle(false);
                    ShowBack(true);
                    ShowBGOnly(true);
                    break;
                default:
                    ShowMenu(false);
                    ShowMenuBtn(true);
                    ShowMisc(false);
                    ShowTitle(true);
                    ShowBack(true);
                    ShowBGOnly(true);
                    break;
            }
        }
    }

    #region Static

    /// <summary>
    /// Does nothing without a hall state. Listed frames first close everything except themselves
    /// and the hall. An inactive frame is activated with the data; an active one gets the new data
    /// and a refresh. The stack is cleared when clearStack is set, then a clone of the frame's data
    /// is pushed and the hall relayouts. Example: opening the coin frame from the hero bag gives
    /// [hero bag, coin]; opening the arena then gives [arena].
    /// </summary>
    public static void ActiveFrame(UIData data, bool clearStack = true)
    {
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState != null)
        {
            if (NeedDeActiveAll(data.ID))
            {
                App.UI.DeActiveAll(data.ID, FrameID.HALL_FRAME);
            }
            BaseFrame frame = App.UI.GetFrame(data.ID) as BaseFrame;
            // Cast result and frame are used without a null check, so data.ID must name a
            // registered frame.
            if (!frame.Actived)
            {
                App.UI.Active(data); // 自动给Frame重设Data。
            }
            else
            {
                frame.ResetUIData(data);
                frame.Refresh();
            }
            if (clearStack && hallState.UIStack.Count > 0)
            {
                hallState.UIStack.Clear();
            }
            // Stores a clone, so later changes to the frame's data leave the stack entry
            // unchanged.
            hallState.UIStack.Add(frame.GetUIData().Clone());

            HallFrame hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
            if (hallFrame != null)
            {
                hallFrame.RefreshMisc();
            }
        }
    }

    /// <summary>
    /// Returns false silently if the hall frame is missing. The indexer throws for names absent
    /// from the open-level map. On failure the error reads as the required level, a TextConfig
    /// phrase and the function name.
    /// </summary>
    public static bool CheckFuncLv(string funcKey)
    {
        HallFrame hall = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hall == null) { return false; }

        if (hall._hallFuncOpenLv[funcKey] <= App.Prop.Player.Level)
        {
            return true;
        }
        else
        {
            App.UI.ErrorMsg(hall._hallFuncOpenLv[funcKey] + TextConfig.dic[2505].value + funcKey);

            return false;
        }
    }

    /// <summary>
    /// Returns 0 when the hall frame is missing or the name is unknown, so 0 also stands for "no
    /// level found".
    /// </summary>
    public static int GetFuncUnlockLv(string funcKey)
    {
        HallFrame hall = App.UI.GetFrame(FrameID.HALL_FRAME) as HallFrame;
        if (hall == null) { return 0; }
        if (hall._hallFuncOpenLv.ContainsKey(funcKey))
        {
            return hall._hallFuncOpenLv[funcKey];
        }
        return 0;
    }

    public static void ClickBack(bool isWillIntoBattle)
    {
        _isWillIntoBattle = isWillIntoBattle;

        ClickBack();
    }

    /// <summary>
    /// Removes the top entry only; frames are not closed and the hall is not relaid out.
    /// </summary>
    public static void PopUIStack()
    {
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState != null && hallState.UIStack.Count > 0)
        {
            hallState.UIStack.RemoveAt(hallState.UIStack.Count - 1);
        }
    }

    /// <summary>
    /// Plays the back sound even with an empty stack. The top frame decides through OnBack whether
    /// it may close; if it refuses or is not active, its entry stays.
    /// </summary>
    public static void ClickBack()
    {
        AudioMgr.PlaySE("common_back");
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState != null)
        {
            if (hallState.UIStack.Count > 0)
            {
                UIData top = hallState.UIStack[hallState.UIStack.Count - 1];
                BaseFrame frame = App.UI.GetActivedFrame(top.ID) as BaseFrame;
                if (frame != null && frame.OnBack())
                {
                    hallState.UIStack.RemoveAt(hallState.UIStack.Count - 1);

                    // Leaving the team frame frees the loaded battle map and preloads unless
                    // ClickBack(true) said a battle follows; the flag is reset either way.
                    if (frame is TeamFrame)
                    {
                        if (!_isWillIntoBattle)
                        {
                            BattleSceneMgr.ReleaseBattleMap();
                            PreLoaderMgr.Release();
                        }
                        _isWillIntoBattle = false;
                    }
                }
                // Called whether or not an entry was popped, so the remaining stacked frames are
                // shown again.
                HallState.ShowStackUIs();
            }

            HallFrame hallFrame = App.UI.GetActivedFrame(FrameID.HALL_FRAME) as HallFrame;
            if (hallFrame != null)
            {
                hallFrame.RefreshMisc();
            }
        }
    }

    /// <summary>
    /// Frames in this list close every other frame except the hall before opening in ActiveFrame.
    /// </summary>
    public static bool NeedDeActiveAll(FrameID frameID)
    {
        switch (frameID)
        {
            case FrameID.STAGE_INFO_FRAME:
            case FrameID.TEAM_FRAME:
            case FrameID.ARENA_FRAME:
            case FrameID.EMAIL_FRAME:
            case FrameID.EQUIP_ENHANCE_FRAME:
            case FrameID.EQUIP_EXIBITION_FRAME:
            case FrameID.TASK_FRAME:
            case FrameID.TREASURE_FRAME:
            case FrameID.SHOP_FRAME:
            case FrameID.HERO_BAG_FRAME:
            case FrameID.HERO_INFO_FRAME:
            case FrameID.ITEM_BAG_FRAME:
            case FrameID.SIGN_FRAME:
            case FrameID.RECHARGE_FRAME:
            case FrameID.RUNESTONE_FRAME:
                return true;
            default:
                return false;
        }
    }

    #endregion

    #region Drag Method

    /// <summary>
    /// Only direct children of ComponentsObj can be a hint target. The child's angle about the
    /// background origin, with x mirrored and shifted by 90 degrees, is mapped to a clamped
    /// percent. Example: (0, 100) gives atan2 90 degrees, rotZ 0, percent 27.6 / 69.45 ≈ 0.397;
    /// (-100, 100) gives rotZ -45, clamped to 0.
    /// </summary>
    bool RotToHintObj()
    {
        if (App.UI.HintDest)
        {
            GameObject targetObj = null;
            foreach (Transform t in Script.ComponentsObj.transform)
            {
                if (t.gameObject == App.UI.HintDest)
                {
                    targetObj = t.gameObject;
                    break;
                }
            }

            if (targetObj)
            {
                float dx = -targetObj.transform.localPosition.x;
                float dy = targetObj.transform.localPosition.y;
                float rotZ = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg - 90;
                bgToRotPercent = Math.Min(1, Math.Max(0, (rotZ - BG_MIN_ROT) / (BG_MAX_ROT - BG_MIN_ROT)));
                return true;
            }
        }

        return false;
    }

    void AddDragEvent(UIEventListener listener)
    {
        if (listener)
        {
            listener.onDrag = (go, delta) =>
            {
                if (_showBGOnly) { return; }

                // 800 pixels of drag cover the whole range, and dragging right lowers the target.
                // Example: 80 px right subtracts 0.1.
                bgToRotPercent -= delta.x / 800;
                bgToRotPercent = Math.Min(1, Math.Max(0, bgToRotPercent));

                // Sub-threshold jitter does not count as a drag, so a plain tap still opens its
                // panel.
                if (Math.Abs(delta.x) > 0.0001f) { _isDraging = true; }
            };

            listener.onPress = (go, isPressed) =>
            {
                // Each new press clears the flag; only movement during that press sets it again.
                if (isPressed) { _isDraging = false; }
            };
        }
    }

    #endregion

    #region 关闭窗口后，遍历判断是否需要显示（特殊情况处理），必须Override

    public override void LateUpdate()
    {
        base.LateUpdate();

        if (Script)
        {
            if (_showTooltip)
            {
                StringBuilder sb = new StringBuilder();

                // Time to the next vigor point; 125 s gives 2 min 5 s.
                int dSec = App.Prop.Player.RemainVigorSec % 60;
                int dMin = App.Prop.Player.RemainVigorSec / 60;
                // Minutes until full are the points still missing after the one in progress, times
                // the per-point seconds over 60, plus dMin, in integer maths. Example: max 100,
                // vigor 90, vigorTime 360 gives 9 * 360 / 60 + 2 = 56 min, shown as 00:56:05.
                int totalRecoversMin = (App.Prop.Player.LevelConf.maxVigor - (App.Prop.Player.Vigor + 1)) * SysTimeConfig.arr[0].vigorTime / 60 + dMin;
                int allMin = totalRecoversMin / 60;
                totalRecoversMin = totalRecoversMin % 60;

                sb.Append(TextConfig.dic[3182].value).AppendLine(App.Clock.LocalTime.ToString("HH:mm:ss"));
                sb.Append(TextConfig.dic[3183].value).AppendLine(App.Prop.Player.DailyVigor + "/" + App.Prop.Player.VIPConf.vigorCount);
                // The countdown lines appear only below maximum vigor; at or above it the tooltip
                // shows just the clock and the purchase count.
                if (App.Prop.Player.Vigor < App.Prop.Player.LevelConf.maxVigor)
                {
                    sb.Append(TextConfig.dic[3184].value).AppendLine("00:" + dMin.ToString("D2") + ":" + dSec.ToString("D2"));
                    sb.Append(TextConfig.dic[3185].value).AppendLine(allMin.ToString("D2") + ":" + totalRecoversMin.ToString("D2") + ":" + dSec.ToString("D2"));
                    sb.Append(TextConfig.dic[3186].value).AppendLine((SysTimeConfig.arr[0].vigorTime / 60) + TextConfig.dic[3187].value);
                }
                var text = sb.ToString();
                // The Substring drops the last character of the final line break added by
                // AppendLine.
                App.UI.ShowTooltip(text.Substring(0, text.Length - 1), new Vector3(-100, 240f));
            }

            // Vigor above the maximum gets a different colour; "[-]" ends the NGUI colour span.
            Script.VigorLabel.text = (App.Prop.Player.Vigor > App.Prop.Player.MaxVigor ? "[50a7c3]" : "[ffffff]") + App.Prop.Player.Vigor + "[-]/" + App.Prop.Player.MaxVigor;

            // Moves a third of the remaining distance each frame. Example: from 0 toward 0.9 it
            // goes 0.3, 0.5, 0.633.
            bgRotPercent += ((this.bgToRotPercent - this.bgRotPercent) / 3);
            // Maps the 0..1 percent onto the BG_MIN_ROT..BG_MAX_ROT arc, a span of 69.45. Example:
            // 0.5 gives 0.5 * 69.45 - 27.6 = 7.125 degrees.
            float targetRotZ = this.bgRotPercent * (BG_MAX_ROT - BG_MIN_ROT) + BG_MIN_ROT;

            // With no hint target, a target within 0.08 of either end creeps inward 0.01 per
            // frame; a hint target is recomputed every frame and overrides drags.
            if (!RotToHintObj())
            {
                if (bgToRotPercent < 0.08f) { bgToRotPercent += 0.01f; }
                if (bgToRotPercent > 0.92f) { bgToRotPercent -= 0.01f; }
            }

            Script.BGRootObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, targetRotZ));

            // Hides the shop panels if their shop closes while they are shown; ShowBGOnly applies
            // the same rule when it relays out.
            if (Script.PanBlackMarketListener.gameObject.activeInHierarchy && !App.Prop.IsShopOpened(ShopProp.ShopType.black))
            {
                Script.PanBlackMarketListener.gameObject.SetActive(false);
            }

            if (Script.PanGoblinListener.gameObject.activeInHierarchy && !App.Prop.IsShopOpened(ShopProp.ShopType.goblin))
            {
                Script.PanGoblinListener.gameObject.SetActive(false);
            }
        }
    }

    public override void Active()
    {
        base.Active();

        // Both percents restart at the zero-degree position, so the background does not swing on
        // opening.
        bgToRotPercent = bgRotPercent = BGStartRotPercent;
        App.UI.Active(FrameID.CHATROOM_FRAME);
        App.UI.Active(FrameID.MORALE_FRAME);
    }

    #endregion

    #region Shop
    /// <summary>
    /// Opens the shop with a cleared stack, or shows an error if that shop is not open.
    /// </summary>
    public void OpenShop(ShopProp.ShopType shopType)
    {
        if (App.Prop.IsShopOpened(shopType))
        {
            ActiveFrame(new ShopData(shopType), true);
        }
        else
        {
            App.UI.ErrorMsg(TextConfig.dic[306].value);
        }
    }
    #endregion

}
