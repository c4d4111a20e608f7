using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's properties (App.Prop): the account, and the player's state that the login answer
/// brings (player, heroes, saved teams, guild, recharge counts, open shops).
/// </summary>
public class PropManager
{
    private readonly HashSet<ShopProp.ShopType> _openShops = new HashSet<ShopProp.ShopType>();

    public PropManager()
    {
        Account = new AccountProp();
        Player = new PlayerProp();
        Heros = new List<HeroProp>();
        Teams = new List<TeamProp>();
        Guild = new GuildProp();
        RechargeDic = new Dictionary<int, int>();
    }

    public AccountProp Account { get; private set; }
    public PlayerProp Player { get; private set; }
    public List<HeroProp> Heros { get; private set; }
    public List<TeamProp> Teams { get; private set; }
    public GuildProp Guild { get; private set; }
    /// <summary>Recharge (GoldStoreConfig id) to how many times it was bought.</summary>
    public Dictionary<int, int> RechargeDic { get; private set; }

    /// <summary>Whether a hero can be summoned (the server's CanCallHero hint).</summary>
    public bool HasHeroCanCall()
    {
        return App.HintManager.ContainsThisTypeHint(HintType.CanCallHero);
    }

    /// <summary>The normal shop is always open; the others while the server lists them.</summary>
    public bool IsShopOpened(ShopProp.ShopType type)
    {
        return type == ShopProp.ShopType.normal || _openShops.Contains(type);
    }

    /// <summary>The saved team with this id, or null.</summary>
    public TeamProp GetTeamByID(int id)
    {
        foreach (var t in Teams)
        {
            if (t.ID == id)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>Replaces everything but the account with the login state.</summary>
    public void Load(JObject state)
    {
        Player.Load(state);

        Heros.Clear();
        JArray heroes = state["heroes"] as JArray;
        if (heroes != null)
        {
            foreach (JToken j in heroes)
            {
                Heros.Add(HeroProp.FromJson(j));
            }
        }

        Teams.Clear();
        JArray teams = state["teams"] as JArray;
        if (teams != null)
        {
            foreach (JToken j in teams)
            {
                var t = new TeamProp((int?)j["id"] ?? 0);
                JArray uids = j["heroes"] as JArray;
                if (uids != null)
                {
                    t.SetHeroes(uids.ToObject<long[]>());
                }
                Teams.Add(t);
            }
        }

        Guild.Load(state, Player.GuildStatus);

        RechargeDic.Clear();
        JObject recharge = state["rechargeDic"] as JObject;
        if (recharge != null)
        {
            foreach (var kv in recharge)
            {
                int id;
                if (int.TryParse(kv.Key, out id))
                {
                    RechargeDic[id] = (int?)kv.Value ?? 0;
                }
            }
        }

        _openShops.Clear();
        JArray shops = state["openShops"] as JArray;
        if (shops != null)
        {
            foreach (JToken j in shops)
            {
                ShopProp.ShopType type;
                if (System.Enum.TryParse((string)j, out type))
                {
                    _openShops.Add(type);
                }
                else
                {
                    Logger.LogError("unknown shop type: " + j);
                }
            }
        }
    }
}
