/*
 * Runs a team-selection screen for several battle types. It builds a sorted roster from
 * App.Prop.Heros and shows it as an icon grid filtered by a row tab. It lets the player move up to
 * five heroes into team slots, then starts the battle through a remote call chosen by the frame's
 * TeamData. Active rebuilds the roster and preselects the saved team; Refresh redraws slots, bag
 * and combat total. Click handlers keep _selectHeros and _selectDic in step. A guild "ten hero"
 * mode adds a second row of hired heroes and a sixty-second countdown driven from Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;
using UnityFramework.Runtime;

/// <summary>
/// Overrides BaseFrame's Init, Active, DeActive, Refresh and Update. Init wires buttons once;
/// Active rebuilds state each time the frame opens.
/// </summary>
class TeamFrame : BaseFrame
{
    /// <summary>
    /// Every hero in App.Prop.Heros, ordered by AddSortedHero; the bag grid is built from it in
    /// this order, including heroes that IsValid later hides.
    /// </summary>
    List<HeroProp> _sortedHeros = new List<HeroProp>();
    /// <summary>
    /// Bag icons in display order. The deselect handlers find a hero's icon by recounting filtered
    /// heroes, so this order must match RefreshHeroInBag's filtering exactly.
    /// </summary>
    List<GameObject> _objs = new List<GameObject>();
    /// <summary>
    /// The player's chosen heroes, kept ordered by insertion sort; slot i shows element i. In
    /// normal mode a mercenary can also sit here.
    /// </summary>
    List<HeroProp> _selectHeros = new List<HeroProp>();
    // for guild
    List<HeroProp> _selectHireHeros = new List<HeroProp>();
    /// <summary>
    /// Maps each selected hero to the icon in its team slot; it doubles as the duplicate guard in
    /// click handlers, and PlayHeroSelect looks up every _selectHeros entry in it.
    /// </summary>
    Dictionary<HeroProp, HeroIconScript> _selectDic = new Dictionary<HeroProp, HeroIconScript>();

    /// <summary>
    /// 0 shows every row, 4 switches to the mercenary list, and any other value shows only heroes
    /// whose Conf.rowType equals it.
    /// </summary>
    private int _tabIdx = 0;
    private bool _lockStart = false;

    private UIDraggablePanel _dragPanel;
    /// <summary>
    /// Deadline set sixty seconds after Active in ten-hero mode; Update shows the seconds left and
    /// leaves the screen once it passes.
    /// </summary>
    private DateTime _guildEndTime;
    /// <summary>
    /// Set only by SetGuildMode from UIData.IsGuildTeam; it picks which add and remove handlers,
    /// slot rows and combat label are used.
    /// </summary>
    private bool _isTenHeroMode = false;

    /// <summary>
    /// Boss-team bag icons keyed by hero so Update can tick each revive countdown; it is cleared
    /// together with _objs because its values are those icons.
    /// </summary>
    Dictionary<HeroProp, HeroIconScript> _bossReviveDic = new Dictionary<HeroProp, HeroIconScript>();
    /// <summary>
    /// Suppresses the tab-change sound for the first checked tab, so opening the screen is silent.
    /// </summary>
    bool firstChange = true;
    /// <summary>
    /// Static, so shared by every instance; GotoBattle clears it before starting.
    /// </summary>
    public static bool LockBossTeam = false;

    public TeamFrame()
        : base(FrameID.TEAM_FRAME, "TeamFrame")
    {
    }

    /// <summary>
    /// Looks the component up on every access and is null until FrameObj exists, which is why the
    /// lifecycle methods guard with if (Script).
    /// </summary>
    TeamFrameNGUI Script { get { return FrameObj == null ? null : FrameObj.GetComponent<TeamFrameNGUI>(); } }
    TeamData UIData { get { return _uiData as TeamData; } }
    /// <summary>
    /// Null when TeamID is zero or less. Otherwise, when the team is missing, an empty TeamProp is
    /// created and added to App.Prop.Teams, so merely reading this property can grow that list.
    /// </summary>
    TeamProp Team { get { if (UIData.TeamID <= 0) { return null; } var t = App.Prop.GetTeamByID(UIData.TeamID); if (t == null) { t = new TeamProp(UIData.TeamID); App.Prop.Teams.Add(t); } return t; } }
    /// <summary>
    /// Null when PveID has no config entry, which sends Active and GotoBattle into their arena,
    /// camp or boss branches.
    /// </summary>
    PVEConfig PVEConf { get { return PVEConfig.dic.ContainsKey(UIData.PveID) ? PVEConfig.dic[UIData.PveID] : null; } }

    public override void Init()
    {
        // Each tab handler captures its own index i through InitTab's parameter, so the closures
        // don't share the loop variable.
        if (Script)
        {
            _dragPanel = FrameObj.GetComponentInChildren<UIDraggablePanel>();
            for (int i = 0; i < Script.RowTabCheckbox.Length; i++)
            {
                InitTab(i, Script.RowTabCheckbox[i]);
            }
            Script.BtnStartListener.onClick = OnBattleStart;
            Script.BtnGuildStartListener.onClick = OnGuildBattleStart;

            // Registers the start button under a fixed key so tutorial steps can target it.
            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BtnStartListener, "team_battle_start");

            Script.btnHireCancelListener.onClick = go =>
            {
                CloseHireConfirmDlg();
            };

            Script.btnHireOKListener.onClick = go => { OnClickHireOK(); };

            // Starts in the normal layout; Active switches to the guild layout when needed.
            SetGuildMode(false);
        }

        base.Init();
    }

    public override void Active()
    {
        _lockStart = false;
        if (Script)
        {
            // SetGuildMode must run before InitSortedHeros, which picks AddGuildSelectHero or
            // AddSelectHero by _isTenHeroMode.
            if (UIData.IsGuildTeam)
            {
                SetGuildMode(true);
            }
            else
            {
                SetGuildMode(false);
            }

            InitSortedHeros();
            if (_isTenHeroMode)
            {
                // Gives the guild team sixty seconds from opening; Update compares against this
                // each frame.
                _guildEndTime = App.Clock.LocalTime + new TimeSpan(0, 0, 60);
                UpdateGuildSelected();
            }

            // Load SharedResource
            if (PVEConf != null)
            {
                // Only the first matching condition loads a map. A frame with a PVE config loads
                // its sceneId even if arena, camp or boss fields are also set.
                BattleSceneMgr.LoadBattleMap(PVEConf.sceneId, 1);

                if (!UIData.IsGuildTeam)
                {
                    // Guild teams skip enemy preloading; other PVE battles start it as soon as the
                    // frame opens.
                    PreLoaderMgr.LoadEnemyUnit(PVEConf.id);
                }
            }
            else if (UIData.ArenaChallengeRank > 0)
            {
                BattleSceneMgr.LoadBattleMap(103, 1);
            }
            else if (UIData.CampID > 0)
            {
                // Indexes CampConfig.dic directly, so a CampID missing from the table throws
                // KeyNotFoundException.
                BattleSceneMgr.LoadBattleMap(CampConfig.dic[UIData.CampID].scene, 1);
            }
            else if (UIData.IsBossTeam)
            {
                BattleSceneMgr.LoadBattleMap(116, 1);
            }

            Script.BtnBossReviveListener.gameObject.SetActive(UIData.IsBossTeam);
            // Reassigned on every Active, replacing the previous delegate rather than adding to
            // it.
            Script.BtnBossReviveListener.onClick = (obj) =>
            {
                // The loop stops at the first hero still inside its revive window, so the cost is
                // one reviveGoldCost, not one per hero. With reviveTime 300, a hero whose
                // LastBossTime is 120000 ms ago counts, because 120000 < 300000. When no hero is
                // reviving, count stays 0 and a plain OK message is shown; both dialogs call
                // BossRevive on confirm.
                int count = 0;
                foreach (HeroProp p in App.Prop.Heros)
                {
                    if (App.Clock.LocalUTCMillis - p.LastBossTime >= 1000 * BossDataConfig.dic[0].reviveTime)
                        continue;

                    count += BossDataConfig.dic[0].reviveGoldCost;
                    break;
                }
                if (count == 0)
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[8152].value, MsgFrame.MsgType.MSG_OK, () =>
                    {
                        App.RPC.Remote.BossRevive();
                    }, null);
                }
                else
                {
                    MsgFrame.ActiveFrame(string.Format(TextConfig.dic[8113].value, count.ToString()), MsgFrame.MsgType.MSG_YESNO, () =>
                    {
                        App.RPC.Remote.BossRevive();
                    },
                    null);
                }
            };
        }
        base.Active();
    }

    public override void DeActive()
    {
        if (Script)
        {
            // Resets the scroll so the next opening starts at the top. Slot icons in _selectDic
            // stay until the next ClearSelects; only bag icons are destroyed below.
            _dragPanel.ResetPosition();
        }
        base.DeActive();
        ClearObjs();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            // The tip row appears for camp teams and ten-hero mode. The grid moves from y -60 to y
            // -100, giving the tip 40 units of room.
            var showTip = UIData.CampID > 0 || _isTenHeroMode;
            if (showTip)
            {
                Script.lblTipLabel.gameObject.SetActive(true);
                Script.lblTipBgObj.SetActive(true);
                Script.HeroGridGrid.transform.localPosition = new Vector3(65, -100, 0);
            }
            else
            {
                Script.lblTipLabel.gameObject.SetActive(false);
                Script.lblTipBgObj.SetActive(false);
                Script.HeroGridGrid.transform.localPosition = new Vector3(65, -60, 0);
            }

            if (UIData.CampID > 0)
            {
                // Only camp teams get fixed tip text here; in ten-hero mode Update rewrites the
                // tip every frame with the countdown.
                Script.lblTipLabel.text = TextConfig.dic[8229].value;
            }

            // Slots are rebuilt before the bag, so IsHeroSelected marks in the bag reflect the
            // current selection; the combat total comes last.
            RefreshHeroSelect();
            RefreshHeroInBag();
            RefreshCombat();
        }
    }

    public override void Update()
    {
        // Only icons whose revive label is shown are ticked. Remaining ms is reviveTime*1000 minus
        // the time elapsed: with reviveTime 300 and 125000 ms elapsed, remain is 175000, displayed
        // as 02:55.
        if (UIData.IsBossTeam)
        {
            foreach (var tup in _bossReviveDic)
            {
                if (!tup.Value.BossReviveTime.gameObject.activeInHierarchy) continue;
                var remain = BossDataConfig.dic[0].reviveTime * 1000 - (App.Clock.LocalUTCMillis - tup.Key.LastBossTime);
                if (remain <= 0)
                {
                    // Once the wait has run out, the icon is redrawn through the boss-team
                    // refresh, which decides whether the label stays shown.
                    UnitProp.RefreshUIOfBossTeam(tup.Value, tup.Key);
                }
                tup.Value.BossReviveTime.text = "[ff0000]" + (remain / 1000 / 60).ToString("d2") +
                    ":" + (remain / 1000 % 60).ToString("d2");
            }
        }

        if (_isTenHeroMode && Script)
        {
            if (App.Clock.LocalTime < _guildEndTime)
            {
                // Shows whole seconds left, truncated: 12.7 s remaining displays as 12.
                Script.lblTipLabel.text = string.Format(TextConfig.dic[9357].value, (int)(_guildEndTime - App.Clock.LocalTime).TotalSeconds);
            }
            else
            {
                // Runs once the deadline is reached, from whatever frame Update next runs.
                OnGuildTimeUp();
            }
        }

    }

    /// <summary>
    /// 一次性刷出所有cell item
    /// </summary>
    void RefreshHeroInBag()
    {
        // count is the position among shown icons. It names objects "0000", "0001" and so on for
        // grid ordering. Because it is incremented before registration, the first icon's tutorial
        // key is "team_hero1".
        int count = 0;
        // Destroys the previous icons and clears _bossReviveDic, so the Add calls below start from
        // an empty map on every rebuild.
        ClearObjs();

        // Tab 4 shows the guild mercenary list instead of the hero grid and rebuilds the team
        // slots as well.
        if (_tabIdx == 4)
        {
            RefreshMercenary();
            RefreshHeroSelect();
            return;
        }
        Script.svNormalObj.SetActive(true);
        Script.svMercenaryObj.SetActive(false);

        for (int i = 0; i < _sortedHeros.Count; i++)
        {
            var hero = _sortedHeros[i];
            if (!IsValid(hero))
            {
                continue;
            }

            // Tab filter: with _tabIdx 2, only heroes whose rowType is 2 get icons; tab 0 keeps
            // all valid heroes.
            if (_tabIdx > 0 && hero.Conf.rowType != _tabIdx)
            {
                continue;
            }

            var obj = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer, true);
            SysUtil.GetComponent<UIDragPanelContents>(obj).draggablePanel = _dragPanel;

            obj.name = count.ToString("D4");
            obj.SetActive(true);
            _objs.Add(obj);
            var iconScript = obj.GetComponent<HeroIconScript>();

            if (UIData.CampID > 0)
            {
                UnitProp.RefreshUIWithHp(iconScript, hero);
            }
            else
            {
                if (UIData.IsBossTeam)
                {
                    UnitProp.RefreshUIOfBossTeam(iconScript, hero);
                    // Dictionary.Add throws on a repeated key, so each hero may appear only once
                    // in _sortedHeros.
                    _bossReviveDic.Add(hero, iconScript);
                }
                else
                {
                    UnitProp.RefreshUI(iconScript, hero);
                }
            }
            // IsHeroSelected also matches by ID, so a bag hero sharing an ID with a selected one
            // shows the selected mark too.
            UnitProp.ShowSelect(iconScript, IsHeroSelected(hero));

            // Ten-hero mode binds the guild add handler; otherwise the normal five-slot handler is
            // bound.
            if (_isTenHeroMode)
            {
                this.OnGuildHeroInBagClick(iconScript, hero);
            }
            else
            {
                OnHeroInBagClick(iconScript, hero);
            }
            count++;

            tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(iconScript.Listener, "team_hero" + count);
        }

        // Asks the grid to lay its children out on its next update, after every icon has been
        // added.
        Script.HeroGridGrid.repositionNow = true;
    }

    void RefreshHeroSelect()
    {
        // Destroys every slot icon and empties _selectDic before rebuilding, so the map holds only
        // icons created below.
        ClearSelects();

        for (int i = 0; i < _selectHeros.Count; i++)
        {
            // Slot i must exist in TeamMemPosObj for every selected hero; the icon is parented
            // straight to it.
            var obj = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[i].transform, Script.TeamMemPosObj[i].layer, true);
            var iconScript = obj.GetComponent<HeroIconScript>();
            _selectDic.Add(_selectHeros[i], iconScript);

            // Uses the same local position PlayHeroSelect tweens to, so rebuilt icons sit where
            // animated ones end.
            obj.transform.localPosition = new Vector3(0, 0, -5);

            if (UIData.CampID > 0)
            {
                UnitProp.RefreshUIWithHp(iconScript, _selectHeros[i]);
            }
            else
            {
                UnitProp.RefreshUI(iconScript, _selectHeros[i]);
            }
            OnHeroSelectClick(iconScript, _selectHeros[i]);
        }
    }

    void RefreshMercenary()
    {
        Script.svNormalObj.SetActive(false);
        Script.svMercenaryObj.SetActive(true);

        // With no guild, only the view switch above happens and the list stays as it was.
        GuildWrap g = App.Prop.Guild.MyGuild;
        if (g != null)
        {
            List<HeroProp> heros = App.Prop.Guild.GetMercenaryListWithoutMine(this.getPVEType());
            // AddGridItem supplies one item per mercenary; objs[i] pairs with heros[i] below.
            List<GameObject> objs = UITools.AddGridItem(Script.gridMercenaryListGrid, Script.itemMercenaryScript.gameObject, heros.Count);

            for (int i = 0; i < heros.Count; i++)
            {
                HeroProp hero = heros[i];
                GuildMercanaryBattleSelectNGUI heroUI = objs[i].GetComponent<GuildMercanaryBattleSelectNGUI>();
                // Five-digit names keep grid order equal to list order past 9999 entries.
                heroUI.name = i.ToString("d5");

                if (this.getPVEType() == 8)
                {
                    UnitProp.RefreshUIWithHp(heroUI.heroIcon, hero);
                }
                else
                {
                    UnitProp.RefreshUI(heroUI.heroIcon, hero);
                }

                HireHeroWrap hireHero = App.Prop.Guild.GetMarchHireHero();
                // In pve type 8 the march hire hero shows as available. Otherwise a mercenary
                // shows as hired when its owner has already been hired from, or when a hero with
                // the same ID but a different UID is already in the team.
                if (hireHero != null && hireHero.heroUID == hero.UID && this.getPVEType() == 8)
                {
                    UnitProp.SetMercInfo(heroUI.heroIcon, (int)UnitProp.MercenaryState.Normal);
                }
                else if (App.Prop.Guild.IsMercenaryHeroHired(hero.MercenaryPlayerUID) || (!this.IsHeroUIDSelected(hero) && IsHeroIDSelected(hero)))
                {
                    UnitProp.SetMercInfo(heroUI.heroIcon, (int)UnitProp.MercenaryState.Hired);
                }
                else
                {
                    UnitProp.SetMercInfo(heroUI.heroIcon, (int)UnitProp.MercenaryState.Normal);
                }
                UnitProp.ShowSelect(heroUI.heroIcon, IsHeroUIDSelected(hero));

                // With a march hire hero in pve type 8, every entry shows "free". Otherwise the
                // price is twice Combat, so Combat 1500 shows 3000, the same formula OnBattleStart
                // charges.
                if (App.Prop.Guild.GetMarchHireHero() != null && this.getPVEType() == 8)
                {
                    heroUI.labPrice.text = "free";
                }
                else
                {
                    heroUI.labPrice.text = (hero.Combat * 2).ToString();
                }
                heroUI.labName.text = App.Prop.Guild.GetMercenaryPlayerName(hero);

                // 玩家等级小于雇佣英雄等级
                if (App.Prop.Player.Level < hero.Level)
                {
                    // Overrides the state chosen above: a hero above the player's level always
                    // shows as unavailable.
                    UnitProp.SetMercInfo(heroUI.heroIcon, (int)UnitProp.MercenaryState.Hired);
                }

                // Ten-hero mode binds the guild hire handler, which adds to _selectHireHeros
                // rather than _selectHeros.
                if (_isTenHeroMode)
                {
                    OnGuildHireHeroInBag(heroUI, hero);
                }
                else
                {
                    OnClickMercenaryInBag(heroUI, hero);
                }
            }
            Script.gridMercenaryListGrid.Reposition();
        }
    }

    void RefreshCombat()
    {
        // Sums Combat over the selected heroes. With 1200 and 800 selected, the label shows the
        // heading, then 2000 on a new line.
        int combat = 0;
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            combat += _selectHeros[i].Combat;
        }

        // Hired guild heroes add to the total only in ten-hero mode, where they live in their own
        // list.
        if (_isTenHeroMode)
        {
            foreach (HeroProp p in _selectHireHeros)
            {
                combat += p.Combat;
            }
        }

        if (_isTenHeroMode)
        {
            Script.LabelGuildCombatLabel.text = "[fff078]" + TextConfig.dic[4000].value + "[-]" + "[ff500a]\n" + combat;
        }
        else
        {
            Script.CombatLabel.text = "[fff078]" + TextConfig.dic[4000].value + "[-]" + "[ff500a]\n" + combat;
        }
    }

    void OnHeroInBagClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = go =>
        {
            // Silent refusals: the hero is already in a slot, CanSelect rejects it, its UID or ID
            // is already chosen, or all five slots are full.
            if (_selectDic.ContainsKey(hero))
            {
                return;
            }
            if (!CanSelect(hero))
            {
                return;
            }
            if (IsHeroSelected(hero))
            {
                return;
            }
            if (_selectDic.Count >= 5)
            {
                return;
            }

            var figure = FigureUnitConfig.dic[hero.FigureID];
            AudioMgr.PlaySE(string.IsNullOrEmpty(figure.heroVoice) ? "common_add_queue" : figure.heroVoice);

            // Both AddSelectHero and the _selectDic.Add below must happen before PlayHeroSelect,
            // which looks up every _selectHeros entry in _selectDic.
            AddSelectHero(hero);

            // The new icon is created under the slot row's parent at the bag icon's world
            // position, so PlayHeroSelect can animate it flying into its slot.
            var obj = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[0].transform.parent, Script.TeamMemPosObj[0].layer);
            obj.transform.position = iconScript.transform.position;

            if (UIData.CampID > 0)
            {
                UnitProp.RefreshUIWithHp(obj.GetComponent<HeroIconScript>(), hero);
            }
            else
            {
                UnitProp.RefreshUI(obj.GetComponent<HeroIconScript>(), hero);
            }

            obj.SetActive(true);
            _selectDic.Add(hero, obj.GetComponent<HeroIconScript>());
            OnHeroSelectClick(obj.GetComponent<HeroIconScript>(), hero);
            UnitProp.ShowSelect(iconScript, true);

            // Re-slots every selected icon, because the sorted insert can shift heroes already
            // placed to the right.
            PlayHeroSelect();
            RefreshCombat();
        };
    }

    void OnClickMercenaryInBag(GuildMercanaryBattleSelectNGUI heroUI, HeroProp hero)
    {
        heroUI.eventListener.onClick = go =>
        {
            // CanSelectMercenary allows one mercenary per team, so clicking a second one shows a
            // message and stops.
            if (!CanSelectMercenary(hero))
            {
                MsgFrame.ActiveOK(TextConfig.dic[9352].value);
                return;
            }
            if (_selectDic.ContainsKey(hero))
            {
                return;
            }
            if (IsHeroUIDSelected(hero))
            {
                MsgFrame.ActiveOK(TextConfig.dic[9352].value);
                return;
            }

            // In pve type 8 the march hire hero skips the hired-owner check and is refused only
            // when its ID or UID is already in the team.
            HireHeroWrap hireHero = App.Prop.Guild.GetMarchHireHero();
            if (hireHero != null && hireHero.heroUID == hero.UID && this.getPVEType() == 8)
            {
                if (IsHeroIDSelected(hero) || IsHeroUIDSelected(hero))
                {
                    return;
                }
            }
            else
            {
                // Any other mercenary whose owner has already been hired from is refused with a
                // message.
                if (App.Prop.Guild.IsMercenaryHeroHired(hero.MercenaryPlayerUID))
                {
                    MsgFrame.ActiveOK(TextConfig.dic[9351].value);
                    return;
                }
                else if (App.Prop.Guild.IsMercenaryHeroHired(hero.MercenaryPlayerUID)
                     || (!IsHeroUIDSelected(hero) && IsHeroIDSelected(hero))
                     || IsHeroUIDSelected(hero))
                {
                    return;
                }
            }

            // 本期pvp英雄不能选hp为0的英雄
            if (getPVEType() == 8 && hero.CampHP <= 0)
                return;

            if (!CanSelectMercenary(hero))
            {
                return;
            }
            // Slot limit is five, the same as for the player's own heroes.
            if (_selectDic.Count >= 5)
            {
                return;
            }

            // 玩家等级小于雇佣英雄等级
            if (App.Prop.Player.Level < hero.Level)
            {
                // The player's level must be at least the mercenary's level.
                MsgFrame.ActiveOK(TextConfig.dic[9350].value);
                return;
            }

            var figure = FigureUnitConfig.dic[hero.FigureID];
            AudioMgr.PlaySE(string.IsNullOrEmpty(figure.heroVoice) ? "common_add_queue" : figure.heroVoice);

            // From here the steps match OnHeroInBagClick: insert, fly a new icon from the list
            // entry, map it, re-slot and update the total.
            AddSelectHero(hero);

            var obj = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[0].transform.parent, Script.TeamMemPosObj[0].layer);
            obj.transform.position = heroUI.heroIcon.transform.position;

            if (UIData.CampID > 0)
            {
                UnitProp.RefreshUIWithHp(obj.GetComponent<HeroIconScript>(), hero);
            }
            else
            {
                UnitProp.RefreshUI(obj.GetComponent<HeroIconScript>(), hero);
            }

            obj.SetActive(true);
            UnitProp.ShowSelect(heroUI.heroIcon, true);
            _selectDic.Add(hero, obj.GetComponent<HeroIconScript>());

            OnHeroSelectClick(obj.GetComponent<HeroIconScript>(), hero);

            PlayHeroSelect();
            RefreshCombat();
        };
    }

    void OnHeroSelectClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = go =>
        {
            if (_selectDic.ContainsKey(hero))
            {
                // obj is captured now because the _selectDic entry is removed before the tween's
                // onFinished callback runs.
                var obj = _selectDic[hero].gameObject;

                // Slides the slot icon 120 units left and 120 up over 0.2 s, then destroys it when
                // the tween finishes.
                TweenPosition.Begin(_selectDic[hero].gameObject, 0.2f, _selectDic[hero].transform.localPosition + new Vector3(-120f, 120f)).onFinished =
                delegate (UITweener t)
                {
                    UFRuntime.Destroy(obj);
                };

                AudioMgr.PlaySE("common_remove_queue");

                _selectHeros.Remove(hero);
                _selectDic.Remove(hero);

                // Re-slots the remaining icons so they close the gap left by the removed hero.
                PlayHeroSelect();

                if (_tabIdx != 4)
                {
                    // Recounts with the same filters as RefreshHeroInBag, so count equals the
                    // hero's index in _objs. On tab 0 with sorted [A invalid, B, C], removing C
                    // gives count 1, which is _objs[1].
                    int count = 0;
                    for (int i = 0; i < _sortedHeros.Count; i++)
                    {
                        var h = _sortedHeros[i];
                        if (!IsValid(h))
                        {
                            continue;
                        }

                        if (_tabIdx > 0 && _sortedHeros[i].Conf.rowType != _tabIdx)
                        {
                            continue;
                        }
                        if (_sortedHeros[i] == hero)
                        {
                            UnitProp.ShowSelect(_objs[count].GetComponent<HeroIconScript>(), false);
                            break;
                        }
                        count++;
                    }
                }
                else
                {
                    // On the mercenary tab the whole list is rebuilt instead, which recomputes
                    // every selection mark and state.
                    RefreshMercenary();
                }
                RefreshCombat();
            }
        };
    }

    void PlayHeroSelect()
    {
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            // Slot i receives _selectHeros[i]'s icon. Scale is reset because the icon may have
            // been created under the row's parent rather than the slot.
            GameObject icon = _selectDic[_selectHeros[i]].gameObject;
            icon.transform.parent = Script.TeamMemPosObj[i].transform;
            icon.transform.localScale = Vector3.one;
            TweenPosition.Begin(icon, 0.2f, new Vector3(0, 0, -5));
        }
    }

    bool IsValid(HeroProp hero)
    {
        // Placeholder entries with UID zero or less never show in the bag.
        if (hero.UID <= 0)
        {
            return false;
        }

        // Teams without a TeamConfig entry accept every hero with a positive UID.
        if (!TeamConfig.dic.ContainsKey(UIData.TeamID))
        {
            return true;
        }
        var team = TeamConfig.dic[UIData.TeamID];
        switch (team.limitType)
        {
            // 1 - 男英雄：0 or 女英雄：1
            case 1:
                // A true gender flag passes only when limitParam is 1, and false only when it is
                // 0.
                if (hero.Conf.gender == true)
                {
                    return team.limitParam == 1;
                }
                else
                {
                    return team.limitParam == 0;
                }
            // 2 - 等级
            case 2:
                // With limitParam 30, a level 30 hero passes and level 29 does not; any other
                // limitType accepts all heroes.
                return hero.Level >= team.limitParam;
        }
        return true;
    }

    bool CanSelect(HeroProp hero)
    {
        // pvp不能选择死掉的英雄
        if (UIData.TeamID == 9)
        {
            // TeamID 9 is the team ActiveFrameByCamp opens, where heroes with no CampHP left can't
            // be chosen.
            return hero.CampHP > 0;
        }
        if (UIData.IsBossTeam)
        {
            // A boss-team hero is selectable once reviveTime seconds have passed since
            // LastBossTime; reviveTime 300 needs 300000 ms.
            return App.Clock.LocalUTCMillis - hero.LastBossTime >= BossDataConfig.dic[0].reviveTime * 1000;
        }

        return true;
    }

    void InitTab(int idx, UICheckbox cb)
    {
        var lab = cb.GetComponentInChildren<UILabel>();

        cb.onStateChange = delegate (bool state)
        {
            if (state)
            {
                // Entering tab 4 from another tab asks the server for guild data when the player
                // is in a guild, so the mercenary list can be filled.
                if (_tabIdx != 4 && idx == 4)
                {
                    if (App.Prop.Player.GuildStatus)
                    {
                        App.RPC.Remote.getGuild(App.Prop.Player.GuildUID);
                    }
                }

                _tabIdx = idx;
                if (firstChange)
                {
                    firstChange = false;
                }
                else
                {
                    AudioMgr.PlaySE("common_change_filter");
                }
                _dragPanel.ResetPosition();
            }
            // The label colour changes on both checking and unchecking, and the bag is rebuilt on
            // either change.
            lab.color = (state ? new Color(1.00f, 0.98f, 0.79f) : new Color(0.93f, 0.97f, 1.00f));

            RefreshHeroInBag();
        };
    }

    HeroIconScript GetHeroIconInBag(int idx)
    {
        // Reuses the icon at idx when one exists. Otherwise it creates one and appends it at
        // _objs.Count, so idx must equal the current count for the new icon to sit at idx.
        if (_objs.Count > idx)
        {
            return _objs[idx].GetComponent<HeroIconScript>();
        }

        var obj = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer);
        SysUtil.GetComponent<UIDragPanelContents>(obj).draggablePanel = _dragPanel;

        obj.name = idx.ToString("D4");
        _objs.Add(obj);
        return obj.GetComponent<HeroIconScript>();
    }

    ///<summary>
    // 不从vpc取统一从帧调用
    // 从PVE波次情况进入
    ///</summary>
    public static void ActiveFrameByPVE(int pveID)
    {
        // An unknown pveID does nothing; otherwise the team id comes from that PVE entry's config.
        if (!PVEConfig.dic.ContainsKey(pveID))
            return;

        HallFrame.ActiveFrame(new TeamData(PVEConfig.dic[pveID].teamID, pveID));
    }

    ///<summary>
    //  不从vpc取统一从帧调用
    //  从PVP竞技场进入
    ///</summary>
    public static void ActiveFrameByPVP(int rank)
    {
        HallFrame.ActiveFrame(new TeamData(8, 0, rank));
    }

    ///<summary>
    //  不从vpc取统一从帧调用
    //  从Def菜单进入
    ///</summary>
    public static void ActiveFrameByDef()
    {
        HallFrame.ActiveFrame(new TeamData(7));
    }


    /// <summary>
    /// 从Camp页面进入
    /// </summary>
    /// <param name="campID"> 入口ID</param>
    public static void ActiveFrameByCamp(int campID)
    {
        // Camp entry uses team id 9, which CanSelect checks for CampHP.
        HallFrame.ActiveFrame(new TeamData(9, 0, 0, campID));
    }
    /// <summary>
    /// 从boss页面进入
    /// </summary>
    public static void ActiveFrameByBoss()
    {
        HallFrame.ActiveFrame(new TeamData(10, 0, 0, 0));
    }

    ///<summary>
    //  不从vpc取统一从帧调用
    //  从公会竞技场进入
    ///</summary>
    public static void ActiveFrameByGuildPVE(int pveID)
    {
        // Same guard as ActiveFrameByPVE; the guild team carries the pveID used later by
        // teamBtStart.
        if (!PVEConfig.dic.ContainsKey(pveID))
            return;

        HallFrame.ActiveFrame(new TeamData(11, pveID));
    }

    void ClearObjs()
    {
        // Destroys every bag icon and clears _bossReviveDic together, since that map's values are
        // those icons.
        for (int i = 0; i < _objs.Count; i++)
        {
            UFRuntime.Destroy(_objs[i]);
        }
        _objs.Clear();

        _bossReviveDic.Clear();
    }

    void ClearSelects()
    {
        // Destroys slot icons only; _selectHeros is left as is so RefreshHeroSelect can rebuild
        // from it.
        foreach (var icon in _selectDic.Values)
        {
            UFRuntime.Destroy(icon.gameObject);
        }
        _selectDic.Clear();
    }

    void InitSortedHeros()
    {
        // Clears all three hero lists but not _selectDic, whose icons RefreshHeroSelect destroys
        // on the next Refresh.
        _selectHeros.Clear();
        _sortedHeros.Clear();
        _selectHireHeros.Clear();

        for (int i = 0; i < App.Prop.Heros.Count; i++)
        {
            var hero = App.Prop.Heros[i];
            // Every hero enters the sorted list, even invalid ones; IsValid filters them later
            // when the bag is drawn.
            AddSortedHero(hero);

            if (!IsValid(hero))
            {
                continue;
            }
            if (!CanSelect(hero))
            {
                continue;
            }
            // Preselects saved team members that still pass IsValid and CanSelect, so a boss-team
            // hero still reviving is dropped from the saved lineup. Reading Team here can create
            // the team.
            if (Team != null && Team.HasHero(hero.UID))
            {
                if (_isTenHeroMode)
                {
                    AddGuildSelectHero(hero);
                }
                else
                {
                    AddSelectHero(hero);
                }
            }
        }
    }

    ///<summary>Insert Hero Prop</summary>
    void AddSelectHero(HeroProp hero)
    {
        // Insertion sort by ascending rowType, then ascending Conf.id; ties go after existing
        // entries. With rowTypes [1,2,3] and a new rowType 2, it lands at index 1 when its id is
        // below the existing rowType 2 hero's, otherwise at 2.
        int idx = 0;
        for (idx = 0; idx < _selectHeros.Count; idx++)
        {
            var item = _selectHeros[idx];
            if (hero.Conf.rowType < item.Conf.rowType)
            {
                break;
            }
            if (hero.Conf.rowType == item.Conf.rowType)
            {
                if (hero.Conf.id < item.Conf.id)
                {
                    break;
                }
            }
        }
        _selectHeros.Insert(idx, hero);
    }

    ///<summary>Insert Hero Prop</summary>
    void AddSortedHero(HeroProp hero)
    {
        // Keeps the list descending by Level, then Grade, then Star; full ties go after existing
        // entries. With levels [50,40], a new level 45 hero is inserted at index 1.
        int idx = 0;
        for (idx = 0; idx < _sortedHeros.Count; idx++)
        {
            var item = _sortedHeros[idx];
            if (hero.Level > item.Level)
            {
                break;
            }
            if (hero.Level == item.Level)
            {
                if (hero.Grade > item.Grade)
                {
                    break;
                }
                if (hero.Grade == item.Grade)
                {
                    if (hero.Star > item.Star)
                        break;
                }
            }
        }
        _sortedHeros.Insert(idx, hero);
    }

    /// <summary>
    /// Join Battle
    /// </summary>
    public void GotoBattle()
    {
        LockBossTeam = false;

        UnityFramework.Resource.UFResource.ClearUnusedResourceObject();

        // Both arrays have five slots and unused ones stay 0. heroUIDs goes to the battle;
        // heroSaveTeamUIDs saves the lineup and never holds a mercenary.
        long[] heroUIDs = new long[5];
        long[] heroSaveTeamUIDs = new long[5];
        bool bLeast = false;
        // 先把没有的位置置空
        for (int i = 0; i < 5; i++)
        {
            if (i < _selectHeros.Count)
            {
                // In camp battles, heroes with no CampHP keep 0 in both arrays, and a mercenary
                // sends its MercenaryHeroUID. With [A hp 100, B hp 0], heroUIDs becomes
                // [A,0,0,0,0].
                if(UIData.CampID > 0)
                {
                    if(_selectHeros[i].CampHP > 0)
                    {
                        if (!_selectHeros[i].IsMercenary)
                        {
                            heroUIDs[i] = _selectHeros[i].UID;
                            heroSaveTeamUIDs[i] = _selectHeros[i].UID;
                        }
                        else
                        {
                            heroUIDs[i] = _selectHeros[i].MercenaryHeroUID;
                        }
                        bLeast = true;
                    }
                }
                else
                {
                    heroUIDs[i] = _selectHeros[i].UID;
                    if (!_selectHeros[i].IsMercenary)
                    {
                        heroSaveTeamUIDs[i] = _selectHeros[i].UID;
                    }
                    bLeast = true;
                }
            }
        }

        Debug.LogWarning("start battle");
        Debug.LogWarning(string.Format("heroSaveTeamUIDs {0} {1} {2} {3} {4}", heroSaveTeamUIDs[0], heroSaveTeamUIDs[1], heroSaveTeamUIDs[2], heroSaveTeamUIDs[3], heroSaveTeamUIDs[4]));
        Debug.LogWarning(string.Format("heroUIDs {0} {1} {2} {3} {4}", heroUIDs[0], heroUIDs[1], heroUIDs[2], heroUIDs[3], heroUIDs[4]));


        // With no slot filled, an error is shown and nothing is sent to the server.
        if (!bLeast)
        {
            App.UI.ErrorMsg(TextConfig.dic[2516].value);
            return;
        }
        // Boss teams don't save their lineup.
        if (Team != null && !UIData.IsBossTeam)
        {
           App.RPC.Remote.heroTeams(Team.ID, heroSaveTeamUIDs);
        }

        // Ten slots: own heroes first, then hired ones, five of each at most, for the guild start
        // call.
        long[] guildTeamHeroUIDs = new long[10];
        int index = 0;
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            guildTeamHeroUIDs[index++] = _selectHeros[i].UID;
        }
        for (int i = 0; i < _selectHireHeros.Count; i++)
        {
            guildTeamHeroUIDs[index++] = _selectHireHeros[i].UID;
        }


        // The local test mode enters the battle state directly with the selected heroes, without
        // any server call.
        if (SysConf.LOCAL_TEST)
        {
            var t = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
            List<UnitProp> bHeros = new List<UnitProp>();
            bHeros.AddRange(_selectHeros.ToArray());
            t.StartBattle(UIData.PveID, bHeros);
        }
        else if (UIData.IsGuildTeam)
        {
            App.RPC.Remote.teamBtStart(UIData.PveID, guildTeamHeroUIDs);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        else if (PVEConf != null)
        {
            PreLoaderMgr.LoadOwnUnit(heroUIDs);
            App.RPC.Remote.pveBattleStart(UIData.PveID, heroUIDs);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        else if (UIData.ArenaChallengeRank > 0)
        {
            App.RPC.Remote.pvpBattleStart(heroUIDs, UIData.ArenaChallengeRank);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        // 从Camp页面进入
        else if (UIData.CampID > 0)
        {
            PreLoaderMgr.LoadOwnUnit(heroUIDs);
            App.RPC.Remote.campBattleStart(UIData.CampID, heroUIDs);
            App.UI.Active(FrameID.CONNECTING_FRAME);
        }
        else if (UIData.IsBossTeam)
        {
            BossFrame.IsConServToBattle = true;
            PreLoaderMgr.LoadOwnUnit(heroUIDs);
            App.UI.Active(FrameID.CONNECTING_FRAME);
            App.RPC.Remote.BossStartBattle(heroUIDs);
        }

        _lockStart = true;

    }

    void OnBattleStart(GameObject go)
    {
        var isHireExist = false;
        var isUsedTempTimes = false;
        var hirePrice = 0;
        var sMercenaryPlayerName = string.Empty;
        var sHireHeroName = string.Empty;
        HireHeroWrap marchHero = App.Prop.Guild.GetMarchHireHero();

        // The march hire hero in pve type 8 counts as free and skips the dialog. Each other
        // mercenary adds twice its Combat, so Combat 1500 costs 3000; the names shown are those of
        // the last paid mercenary.
        foreach (var h in _selectHeros)
        {
            if (h.IsMercenary)
            {
                isHireExist = true;

                if (marchHero != null && marchHero.heroUID == h.UID && getPVEType() == 8)
                {
                    isUsedTempTimes = true;
                    continue;
                }

                hirePrice += h.Combat * 2;
                sHireHeroName = h.Name;
                sMercenaryPlayerName = App.Prop.Guild.GetMercenaryPlayerName(h);
            }
        }

        // With no mercenary in the team, the battle starts at once.
        if (isHireExist)
        {
            if (isUsedTempTimes)
            {
                GotoBattle();
            }
            else
            {
                ShowHireConfirmDlg(sMercenaryPlayerName, sHireHeroName, hirePrice);
            }
        }
        else
        {
            GotoBattle();
        }
    }

    void OnClickHireOK()
    {
        // Two passes, first counting and then filling, size the array to exactly the mercenary
        // count.
        int iMercenaryCnt = 0;
        foreach (var h in _selectHeros)
        {
            if (h.IsMercenary)
            {
                iMercenaryCnt++;
            }
        }

        long[] arrHireUIDs = new long[iMercenaryCnt];
        int ix = 0;
        foreach (var h in _selectHeros)
        {
            if (h.IsMercenary)
            {
                arrHireUIDs[ix++] = h.UID;
            }
        }
        App.UI.Active(FrameID.CONNECTING_FRAME);
        // Only sends the hire request and shows the connecting frame; HireHeroGoBattle is the
        // public method that closes the dialog and calls GotoBattle.
        App.RPC.Remote.hireHero(arrHireUIDs, this.getPVEType());
    }

    void ShowHireConfirmDlg(string playerName, string heroName, int price)
    {
        Script.dlgHireConfirmObj.SetActive(true);
        Script.labHireLine1Label.text = string.Format(TextConfig.dic[9314].value, playerName);
        Script.labHireLine2Label.text = string.Format(TextConfig.dic[9315].value, heroName);
        Script.labHireLine3Label.text = string.Format(TextConfig.dic[9316].value, playerName);
        // A price of 3000 is shown as "X 3000".
        Script.labHirePriceLabel.text = "X " + price;
    }

    void CloseHireConfirmDlg()
    {
        Script.dlgHireConfirmObj.SetActive(false);
    }

    public void HireHeroGoBattle()
    {
        CloseHireConfirmDlg();
        GotoBattle();
    }

    void SetGuildMode(bool bIsGuild)
    {
        // The layout and the mode flag change together, so the visible slot rows always match the
        // handlers bound afterwards.
        if (bIsGuild)
        {
            Script.SubGuildObj.SetActive(true);
            Script.SubObj.SetActive(false);
            _isTenHeroMode = true;
        }
        else
        {
            Script.SubGuildObj.SetActive(false);
            Script.SubObj.SetActive(true);
            _isTenHeroMode = false;
        }
    }

    void OnGuildHeroInBagClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = go =>
        {
            // Refused when the hero's ID is already in either guild list or five own heroes are
            // chosen; unlike normal mode, CanSelect and IsValid aren't checked here.
            if (!CanSelectHero(hero))
            {
                return;
            }

            PlayAddHeroSound(hero);
            AddGuildSelectHero(hero);
            UpdateGuildSelected();

            // 获取
            int index = 0;
            // The sorted insert can place the hero anywhere, so its slot index is found by UID
            // after insertion.
            for (int i = 0; i < _selectHeros.Count; i++)
            {
                if (_selectHeros[i].UID == hero.UID)
                {
                    index = i;
                }
            }
            var newIconScript = GetOrCreateHeroIcon(Script.GuildTeamPosMyObj[index].transform);
            OnGuildSelectedHeroClick(newIconScript, index, false);

            UnitProp.ShowSelect(iconScript, true);
            RefreshCombat();
        };
    }

    void OnGuildHireHeroInBag(GuildMercanaryBattleSelectNGUI heroUI, HeroProp hero)
    {
        heroUI.eventListener.onClick = go =>
        {
            // A mercenary whose owner has already been hired from is refused with a message before
            // the other checks.
            if (App.Prop.Guild.IsMercenaryHeroHired(hero.MercenaryPlayerUID))
            {
                MsgFrame.ActiveOK(TextConfig.dic[9351].value);
                return;
            }

            if (!CanSelectHireHero(hero))
            {
                return;
            }

            // 玩家等级小于雇佣英雄等级
            if (App.Prop.Player.Level < hero.Level)
            {
                MsgFrame.ActiveOK(TextConfig.dic[9350].value);
                return;
            }

            PlayAddHeroSound(hero);
            AddGuildSelectHireHero(hero);
            UpdateGuildSelected();

            // 获取
            int index = 0;
            // The hire row is indexed by position in _selectHireHeros, found by UID after the
            // sorted insert.
            for (int i = 0; i < _selectHireHeros.Count; i++)
            {
                if (_selectHireHeros[i].UID == hero.UID)
                {
                    index = i;
                }
            }
            var newIconScript = GetOrCreateHeroIcon(Script.GuildTeamPosHireObj[index].transform);
            OnGuildSelectedHeroClick(newIconScript, index, true);

            UnitProp.ShowSelect(heroUI.heroIcon, true);
            RefreshCombat();
        };
    }

    void AddGuildSelectHero(HeroProp hero)
    {
        // Sorts by descending rowType, the opposite of AddSelectHero, then ascending Conf.id. With
        // rowTypes [3,1], a new rowType 2 hero goes to index 1.
        int idx = 0;
        for (idx = 0; idx < _selectHeros.Count; idx++)
        {
            var item = _selectHeros[idx];
            if (hero.Conf.rowType > item.Conf.rowType)
            {
                break;
            }
            if (hero.Conf.rowType == item.Conf.rowType)
            {
                if (hero.Conf.id < item.Conf.id)
                {
                    break;
                }
            }
        }
        _selectHeros.Insert(idx, hero);
    }

    void AddGuildSelectHireHero(HeroProp hero)
    {
        // Same ordering as AddGuildSelectHero, applied to the hired list.
        int idx = 0;
        for (idx = 0; idx < _selectHireHeros.Count; idx++)
        {
            var item = _selectHireHeros[idx];
            if (hero.Conf.rowType > item.Conf.rowType)
            {
                break;
            }
            if (hero.Conf.rowType == item.Conf.rowType)
            {
                if (hero.Conf.id < item.Conf.id)
                {
                    break;
                }
            }
        }
        _selectHireHeros.Insert(idx, hero);
    }

    void OnGuildSelectedHeroClick(HeroIconScript iconScript, int selindex, bool isHired)
    {
        iconScript.Listener.onClick = go =>
        {
            HeroProp hero = null;

            // selindex was captured at binding time. UpdateGuildSelected rebinds every shown slot
            // after each change, so the index keeps pointing at the current entry.
            if (isHired)
            {
                hero = _selectHireHeros[selindex];
            }
            else
            {
                hero = _selectHeros[selindex];
            }

            AudioMgr.PlaySE("common_remove_queue");

            // The list to remove from is chosen by hero.IsMercenary, not by which row was clicked.
            if (hero.IsMercenary)
            {
                _selectHireHeros.Remove(hero);
            }
            else
            {
                _selectHeros.Remove(hero);
            }

            UpdateGuildSelected();

            if (_tabIdx != 4)
            {
                // Clears the bag mark by the same recount used in OnHeroSelectClick, which relies
                // on _objs matching the filtered order.
                int count = 0;
                for (int i = 0; i < _sortedHeros.Count; i++)
                {
                    var h = _sortedHeros[i];
                    if (!IsValid(h))
                    {
                        continue;
                    }

                    if (_tabIdx > 0 && _sortedHeros[i].Conf.rowType != _tabIdx)
                    {
                        continue;
                    }
                    if (_sortedHeros[i] == hero)
                    {
                        UnitProp.ShowSelect(_objs[count].GetComponent<HeroIconScript>(), false);
                        break;
                    }
                    count++;
                }
            }
            else
            {
                RefreshMercenary();
            }
            RefreshCombat();
        };
    }

    void UpdateGuildSelected()
    {
        // Fills five positions in each row, reusing or creating an icon per position. Entries are
        // shown at 0.8 scale and bound to their index; extra icons are hidden, not destroyed.
        for (int i = 0; i < 5; i++)
        {
            var myheroIconScript = GetOrCreateHeroIcon(Script.GuildTeamPosMyObj[i].transform);
            var hireheroIconScript = GetOrCreateHeroIcon(Script.GuildTeamPosHireObj[i].transform);

            if (i < _selectHeros.Count)
            {
                myheroIconScript.gameObject.SetActive(true);
                myheroIconScript.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                UnitProp.RefreshUI(myheroIconScript, _selectHeros[i]);
                OnGuildSelectedHeroClick(myheroIconScript, i, false);
            }
            else
            {
                myheroIconScript.gameObject.SetActive(false);
            }

            if (i < _selectHireHeros.Count)
            {
                hireheroIconScript.gameObject.SetActive(true);
                hireheroIconScript.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                UnitProp.RefreshUI(hireheroIconScript, _selectHireHeros[i]);
                OnGuildSelectedHeroClick(hireheroIconScript, i, true);
            }
            else
            {
                hireheroIconScript.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// check 重复ID，没有重复则能被选择
    /// </summary>
    /// <param name="inputHero"></param>
    bool CanSelectHero(HeroProp inputHero)
    {
        // Blocks a second hero with the same ID across both guild lists, and caps own heroes at
        // five.
        if (IsHeroIDUsed(inputHero))
        {
            return false;
        }

        if (_selectHeros.Count >= 5)
        {
            return false;
        }

        return true;
    }

    bool CanSelectHireHero(HeroProp inputHero)
    {
        if (IsHeroIDUsed(inputHero))
        {
            return false;
        }

        // Hired heroes have their own cap of five, and only one hire is allowed per owner already
        // hired from.
        if (_selectHireHeros.Count >= 5)
        {
            return false;
        }

        if (App.Prop.Guild.IsMercenaryHeroHired(inputHero.MercenaryPlayerUID))
        {
            return false;
        }

        return true;
    }

    bool IsHeroIDUsed(HeroProp inputHero)
    {
        // Compares ID, not UID, so two different heroes sharing an ID block each other.
        foreach (HeroProp hero in _selectHeros)
        {
            if (hero.ID == inputHero.ID)
            {
                return true;
            }
        }

        foreach (HeroProp hero in _selectHireHeros)
        {
            if (hero.ID == inputHero.ID)
            {
                return true;
            }
        }
        return false;
    }

    bool IsHeroSelected(HeroProp inputHero)
    {
        // Matches by UID first and then by ID, in both own and hired lists; a match on either
        // counts as selected.
        foreach (HeroProp hero in _selectHeros)
        {
            if (hero.UID == inputHero.UID)
            {
                return true;
            }
        }

        foreach (HeroProp hero in _selectHireHeros)
        {
            if (hero.UID == inputHero.UID)
            {
                return true;
            }
        }

        foreach (HeroProp hero in _selectHeros)
        {
            if (hero.ID == inputHero.ID)
            {
                return true;
            }
        }

        foreach (HeroProp hero in _selectHireHeros)
        {
            if (hero.ID == inputHero.ID)
            {
                return true;
            }
        }

        return false;
    }

    void OnGuildBattleStart(GameObject go)
    {
        if (_selectHireHeros.Count > 0)
        {
            // Each hired hero costs twice its Combat; hires with 1000 and 1500 ask 5000 for 2
            // heroes.
            int hirePrice = 0;
            foreach (var p in _selectHireHeros)
            {
                hirePrice += p.Combat * 2;
            }

            MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[9337].value, _selectHireHeros.Count, hirePrice),
                () =>
                {
                    // The UID list is built when the player confirms, not when the dialog opens.
                    // Confirming only sends the hire request; it doesn't call GotoBattle here.
                    long[] uids = new long[_selectHireHeros.Count];
                    int cnt = 0;
                    foreach (var p in _selectHireHeros)
                    {
                        uids[cnt++] = p.UID;
                    }
                    App.UI.Active(FrameID.CONNECTING_FRAME);
                    App.RPC.Remote.hireHero(uids, this.getPVEType());
                }, null);
        }
        else
        {
            GotoBattle();
        }
    }

    void OnGuildTimeUp()
    {
        // Leaves the screen, then opens the guild PVE map.
        HallFrame.ClickBack();
        App.UI.Active(FrameID.GUILD_PVE_MAP_FRAME);
    }

    // 每次只能选择一张类型的英雄未探
    bool CanSelectMercenary(HeroProp hero)
    {
        // Counts mercenaries only in _selectHeros, so a normal team holds at most one.
        if (CountMercenary() >= 1)
        {
            return false;
        }
        return true;
    }

    bool IsHeroIDSelected(HeroProp hero)
    {
        // Checks only _selectHeros, unlike IsHeroSelected, which also looks in the hired list.
        foreach (var p in _selectHeros)
        {
            if (hero.ID == p.ID)
            {
                return true;
            }
        }
        return false;
    }

    bool IsHeroUIDSelected(HeroProp hero)
    {
        // UID check over _selectHeros only; the mercenary handlers combine it with
        // IsHeroIDSelected to tell the same hero from a different one sharing its ID.
        foreach (var p in _selectHeros)
        {
            if (hero.UID == p.UID)
            {
                return true;
            }
        }
        return false;
    }

    int CountMercenary()
    {
        int iRet = 0;
        foreach (var p in _selectHeros)
        {
            if (p.IsMercenary)
            {
                iRet++;
            }
        }

        return iRet;
    }

    int getPVEType()
    {
        // Returns 0 unless the team came from a camp, then 8. The value is passed to the mercenary
        // list and hire requests, and is compared in the free-hire checks.
        int type = 0;	// 普通战斗

        if (UIData.CampID > 0)
        {
            type = 8;
        }

        return type;
    }

    void PlayAddHeroSound(HeroProp hero)
    {
        // Plays the hero's own voice when its figure has one, otherwise the default add sound, the
        // same choice the normal-mode handlers make inline.
        var figure = FigureUnitConfig.dic[hero.FigureID];
        AudioMgr.PlaySE(string.IsNullOrEmpty(figure.heroVoice) ? "common_add_queue" : figure.heroVoice);
    }

    HeroIconScript GetOrCreateHeroIcon(Transform parent)
    {
        // Includes inactive children, so hidden slot icons are reused rather than duplicated; the
        // first one found is returned.
        var icons = parent.GetComponentsInChildren<HeroIconScript>(true);
        if (icons.Length > 0)
        {
            return icons[0];
        }
        else
        {
            var obj = App.UI.InsHeroIconTmp(parent, parent.gameObject.layer);
            var iconScript = obj.GetComponent<HeroIconScript>();
            return iconScript;
        }
    }
}
