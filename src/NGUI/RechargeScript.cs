using UnityEngine;

/// <summary>
/// Binding script on the root of one recharge card (the store's template and its copies).
/// </summary>
public class RechargeScript : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Title;
    public UILabel Cost;
    public UILabel Desc;
    /// <summary>The "hot" mark shown on first-charge and month-card offers.</summary>
    public UISprite IconHot;
}
