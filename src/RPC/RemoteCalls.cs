using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's calls to the server (App.RPC.Remote). Each sends a request named like the method
/// with its arguments in order (long[] as JSON arrays). Every answer closes CONNECTING_FRAME; the
/// calls below with a handler then apply it.
/// </summary>
public class RemoteCalls
{
    private readonly RPCManager _rpc;

    public RemoteCalls(RPCManager rpc)
    {
        _rpc = rpc;
    }

    /// <summary>New player icon; the client keeps the value it sent once the server acknowledges.</summary>
    public void playerResetIcon(string icon)
    {
        Send("playerResetIcon", r =>
        {
            App.Prop.Player.Icon = icon;
            RefreshPlayerFrames();
        }, icon);
    }

    /// <summary>Redeems a gift code.</summary>
    public void getAcAward(string code)
    {
        Send("getAcAward", null, code);
    }

    /// <summary>Renames the player; the client keeps the name it sent once acknowledged.</summary>
    public void playerResetName(string name)
    {
        Send("playerResetName", r => Named(name), name);
    }

    /// <summary>First naming: creates the arena team; the client keeps the name it sent once acknowledged.</summary>
    public void pvpCreateTeam(string name, long[] heroUIDs)
    {
        Send("pvpCreateTeam", r => Named(name), name, heroUIDs);
    }

    /// <summary>An acknowledged name closes the name dialog, which stays up until then.</summary>
    private static void Named(string name)
    {
        App.Prop.Player.Name = name;
        App.UI.DeActive(FrameID.PLAYER_NAME_FRAME);
        RefreshPlayerFrames();
    }

    public void buyEnergy()
    {
        Send("buyEnergy", null);
    }

    public void BossInfo()
    {
        Send("BossInfo", null);
    }

    /// <summary>Orders a recharge; the answer's orderId goes to the platform's Pay.</summary>
    public void buyGoodsM(string account, string goodsId)
    {
        Send("buyGoodsM", r =>
        {
            string orderId = (string)r["orderId"];
            App.PlatMgr.platFunc.Pay(orderId);
        }, account, goodsId);
    }

    public void BossRevive()
    {
        Send("BossRevive", null);
    }

    /// <summary>Asks for the guild; an answer with "mercenaries" replaces App.Prop.Guild's list.</summary>
    public void getGuild(long guildUID)
    {
        Send("getGuild", r =>
        {
            App.Prop.Guild.Load(r, App.Prop.Player.GuildStatus);
        }, guildUID);
    }

    /// <summary>Saves a team (5 UIDs, 0 = empty); the local team takes them once acknowledged.</summary>
    public void heroTeams(int teamId, long[] heroUIDs)
    {
        Send("heroTeams", r =>
        {
            TeamProp team = App.Prop.GetTeamByID(teamId);
            if (team == null)
            {
                team = new TeamProp(teamId);
                App.Prop.Teams.Add(team);
            }
            team.SetHeroes(heroUIDs);
        }, teamId, heroUIDs);
    }

    /// <summary>Guild battle with 10 UIDs (5 own, 5 hired).</summary>
    public void teamBtStart(int pveId, long[] heroUIDs)
    {
        Send("teamBtStart", null, pveId, heroUIDs);
    }

    public void pveBattleStart(int pveId, long[] heroUIDs)
    {
        Send("pveBattleStart", null, pveId, heroUIDs);
    }

    public void pvpBattleStart(long[] heroUIDs, int rank)
    {
        Send("pvpBattleStart", null, heroUIDs, rank);
    }

    public void campBattleStart(int campId, long[] heroUIDs)
    {
        Send("campBattleStart", null, campId, heroUIDs);
    }

    public void BossStartBattle(long[] heroUIDs)
    {
        Send("BossStartBattle", null, heroUIDs);
    }

    /// <summary>
    /// Hires mercenaries (their UIDs) for a PVE type (0 normal, 8 camp). When the server answers
    /// ok, their lenders count as hired from and the team frame goes to battle.
    /// </summary>
    public void hireHero(long[] heroUIDs, int pveType)
    {
        Send("hireHero", r =>
        {
            if (!((bool?)r["ok"] ?? false))
            {
                Logger.LogError("hireHero refused");
                return;
            }
            App.Prop.Guild.MarkHired(heroUIDs);
            TeamFrame frame = App.UI.GetFrame(FrameID.TEAM_FRAME) as TeamFrame;
            if (frame != null)
            {
                frame.HireHeroGoBattle();
            }
        }, heroUIDs, pveType);
    }

    private void Send(string method, Action<JToken> onAnswer, params object[] args)
    {
        _rpc.Call(method, result =>
        {
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
            if (result != null && onAnswer != null)
            {
                onAnswer(result);
            }
        }, args);
    }

    /// <summary>Redraws the open frames that show the player's name or icon.</summary>
    private static void RefreshPlayerFrames()
    {
        foreach (FrameID id in new[] { FrameID.HALL_FRAME, FrameID.PLAYER_INFO_FRAME })
        {
            BaseFrame frame = App.UI.GetFrame(id);
            if (frame != null && frame.Actived)
            {
                frame.Refresh();
            }
        }
    }
}
