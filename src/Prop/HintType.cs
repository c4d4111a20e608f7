/// <summary>
/// The kinds of hint (red dot) the server reports with the player's state; the login's "hints"
/// list names them.
/// </summary>
public enum HintType
{
    CanEquip,
    FinishMission,
    CanStarUp,
    CanUpgradeUp,
    Activity,
    FreeGacha,
    UnReadMail,
    DailySign,
    /// <summary>A hero can be summoned (App.Prop.HasHeroCanCall).</summary>
    CanCallHero,
}
