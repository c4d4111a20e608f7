using Newtonsoft.Json.Linq;

/// <summary>
/// A hero: one of the player's own (App.Prop.Heros) or a guild mercenary (IsMercenary) that
/// another player lends.
/// </summary>
public class HeroProp : UnitProp
{
    private string _name;

    public long UID { get; set; }
    /// <summary>The hero table row's id.</summary>
    public int ConfID { get; set; }
    /// <summary>Key of FigureUnitConfig.dic.</summary>
    public int FigureID { get; set; }
    public int Level { get; set; }
    public int Grade { get; set; }
    public int Star { get; set; }
    public int Combat { get; set; }
    public int CampHP { get; set; }
    /// <summary>When the hero last fought the boss (Unix milliseconds, UTC).</summary>
    public long LastBossTime { get; set; }

    public bool IsMercenary { get; set; }
    /// <summary>The lending player's UID (mercenaries only).</summary>
    public long MercenaryPlayerUID { get; set; }
    /// <summary>The hero's UID on the lending player's side (mercenaries only).</summary>
    public long MercenaryHeroUID { get; set; }

    /// <summary>The hero kind: two copies of one hero share it. Same as ConfID.</summary>
    public int ID { get { return ConfID; } }

    public HeroConfig Conf { get { return HeroConfig.dic[ConfID]; } }

    /// <summary>The name the state gave, else the figure's name.</summary>
    public string Name
    {
        get
        {
            if (!string.IsNullOrEmpty(_name))
            {
                return _name;
            }
            FigureUnitConfig figure;
            return FigureUnitConfig.dic.TryGetValue(FigureID, out figure) ? figure.name : string.Empty;
        }
        set { _name = value; }
    }

    /// <summary>
    /// A hero from the server's JSON: uid, confId, figureId (default confId), level, grade, star,
    /// combat, campHP, lastBossTime, optional name.
    /// </summary>
    public static HeroProp FromJson(JToken j)
    {
        var h = new HeroProp();
        h.UID = (long?)j["uid"] ?? 0;
        h.ConfID = (int?)j["confId"] ?? 0;
        h.FigureID = (int?)j["figureId"] ?? h.ConfID;
        h.Level = (int?)j["level"] ?? 1;
        h.Grade = (int?)j["grade"] ?? 0;
        h.Star = (int?)j["star"] ?? 0;
        h.Combat = (int?)j["combat"] ?? 0;
        h.CampHP = (int?)j["campHP"] ?? 0;
        h.LastBossTime = (long?)j["lastBossTime"] ?? 0;
        h._name = (string)j["name"];
        return h;
    }
}
