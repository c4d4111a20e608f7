using UnityEngine;

/// <summary>
/// Binding script on the root of one guild mercenary item in TeamFrame's mercenary list.
/// </summary>
public class GuildMercanaryBattleSelectNGUI : MonoBehaviour
{
    public HeroIconScript heroIcon;
    public UILabel labPrice;
    public UILabel labName;
    public UIEventListener eventListener;
}
