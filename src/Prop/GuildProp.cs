using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>The player's guild, present while the guild data is known (App.Prop.Guild.MyGuild).</summary>
public class GuildWrap
{
}

/// <summary>The hero hired for the march (free in camp battles).</summary>
public class HireHeroWrap
{
    public long heroUID;
}

/// <summary>
/// The guild data (App.Prop.Guild): the mercenaries that guild members lend, who lends them, which
/// lenders were already hired from, and the march hire hero.
/// </summary>
public class GuildProp
{
    private readonly List<HeroProp> _mercenaries = new List<HeroProp>();
    private readonly Dictionary<long, string> _playerNames = new Dictionary<long, string>();
    private readonly HashSet<long> _hiredPlayers = new HashSet<long>();
    private HireHeroWrap _marchHireHero;
    private GuildWrap _myGuild;

    /// <summary>Null when there is no guild data (not in a guild and no mercenaries listed).</summary>
    public GuildWrap MyGuild { get { return _myGuild; } }

    /// <summary>
    /// The mercenaries lent by other players (the player's own are left out). Every PVE type
    /// (0 normal, 8 camp) gets the same list; the team frame applies the camp rules itself.
    /// </summary>
    public List<HeroProp> GetMercenaryListWithoutMine(int pveType)
    {
        long myUID = App.Prop.Player.UID;
        var list = new List<HeroProp>();
        foreach (var h in _mercenaries)
        {
            if (myUID == 0 || h.MercenaryPlayerUID != myUID)
            {
                list.Add(h);
            }
        }
        return list;
    }

    public HireHeroWrap GetMarchHireHero()
    {
        return _marchHireHero;
    }

    /// <summary>Whether a mercenary of this lender was hired already.</summary>
    public bool IsMercenaryHeroHired(long playerUID)
    {
        return _hiredPlayers.Contains(playerUID);
    }

    public string GetMercenaryPlayerName(HeroProp hero)
    {
        string name;
        return hero != null && _playerNames.TryGetValue(hero.MercenaryPlayerUID, out name) ? name : string.Empty;
    }

    /// <summary>Marks the lenders of these mercenaries (by UID) as hired from.</summary>
    public void MarkHired(IEnumerable<long> mercenaryUIDs)
    {
        foreach (long uid in mercenaryUIDs)
        {
            foreach (var h in _mercenaries)
            {
                if (h.UID == uid)
                {
                    _hiredPlayers.Add(h.MercenaryPlayerUID);
                }
            }
        }
    }

    /// <summary>
    /// Fills from the server's state: "mercenaries" [{uid, hero fields.., heroUID (default uid),
    /// playerUID, playerName, hired}] and "marchHireHero" (a mercenary UID, 0 for none). A state
    /// without "mercenaries" keeps the current list. MyGuild is set when the player is in a guild
    /// or mercenaries are listed.
    /// </summary>
    public void Load(JToken state, bool inGuild)
    {
        JArray mercs = state == null ? null : state["mercenaries"] as JArray;
        if (mercs != null)
        {
            _mercenaries.Clear();
            _playerNames.Clear();
            _hiredPlayers.Clear();
            foreach (JToken j in mercs)
            {
                HeroProp h = HeroProp.FromJson(j);
                h.IsMercenary = true;
                h.MercenaryHeroUID = (long?)j["heroUID"] ?? h.UID;
                h.MercenaryPlayerUID = (long?)j["playerUID"] ?? 0;
                _playerNames[h.MercenaryPlayerUID] = (string)j["playerName"] ?? string.Empty;
                if ((bool?)j["hired"] ?? false)
                {
                    _hiredPlayers.Add(h.MercenaryPlayerUID);
                }
                _mercenaries.Add(h);
            }
        }
        if (state != null && state["marchHireHero"] != null)
        {
            long march = (long?)state["marchHireHero"] ?? 0;
            _marchHireHero = march > 0 ? new HireHeroWrap { heroUID = march } : null;
        }
        _myGuild = inGuild || _mercenaries.Count > 0 ? (_myGuild ?? new GuildWrap()) : null;
    }
}
