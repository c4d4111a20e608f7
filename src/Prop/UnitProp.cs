/// <summary>
/// Base of the units (heroes) that go into a team or a battle, with the helpers that draw a unit
/// on a hero icon.
/// </summary>
public class UnitProp
{
    /// <summary>How a guild mercenary shows on its icon.</summary>
    public enum MercenaryState
    {
        Normal,
        Hired,
    }

    public static void RefreshUI(HeroIconScript icon, HeroProp hero)
    {
        throw new System.NotImplementedException();
    }

    public static void RefresUIWithHp(HeroIconScript icon, HeroProp hero)
    {
        throw new System.NotImplementedException();
    }

    public static void RefreshUIOfBossTeam(HeroIconScript icon, HeroProp hero)
    {
        throw new System.NotImplementedException();
    }

    public static void ShowSelect(HeroIconScript icon, bool selected)
    {
        throw new System.NotImplementedException();
    }

    public static void SetMercInfo(HeroIconScript icon, int mercenaryState)
    {
        throw new System.NotImplementedException();
    }
}
