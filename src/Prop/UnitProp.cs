using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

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

    /// <summary>
    /// Draws the hero afresh: its figure's icon (loaded from texture/&lt;icon&gt;.bundle) and level;
    /// unselected, with no mercenary mark, HP or revive countdown.
    /// </summary>
    public static void RefreshUI(HeroIconScript icon, HeroProp hero)
    {
        icon.LevelLabel.text = hero.Level.ToString();
        ShowSelect(icon, false);
        SetMercInfo(icon, (int)MercenaryState.Normal);
        icon.HpLabel.gameObject.SetActive(false);
        icon.BossReviveTime.gameObject.SetActive(false);
        UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, FigureUnitConfig.dic[hero.FigureID].icon[0] + ".bundle"), tex =>
        {
            if (icon)
            {
                icon.Icon.material = tex.GetMaterial(Shader.Find("Custom/ColoredMask"), " iconMask");
            }
        });
    }

    /// <summary>As RefreshUI, with the hero's camp HP (red at 0).</summary>
    public static void RefreshUIWithHp(HeroIconScript icon, HeroProp hero)
    {
        RefreshUI(icon, hero);
        icon.HpLabel.gameObject.SetActive(true);
        icon.HpLabel.text = (hero.CampHP > 0 ? "HP " : "[ff0000]HP ") + hero.CampHP;
    }

    /// <summary>As RefreshUI, with the revive countdown shown while the hero cools down after a boss fight.</summary>
    public static void RefreshUIOfBossTeam(HeroIconScript icon, HeroProp hero)
    {
        RefreshUI(icon, hero);
        long remain = BossDataConfig.dic[0].reviveTime * 1000L - (App.Clock.LocalUTCMillis - hero.LastBossTime);
        icon.BossReviveTime.gameObject.SetActive(remain > 0);
        icon.BossReviveTime.text = "[ff0000]" + (remain / 1000 / 60).ToString("d2") + ":" + (remain / 1000 % 60).ToString("d2");
    }

    public static void ShowSelect(HeroIconScript icon, bool selected)
    {
        icon.SelectSprite.enabled = selected;
    }

    /// <summary>A hired (or otherwise unavailable) mercenary is marked "Hired".</summary>
    public static void SetMercInfo(HeroIconScript icon, int mercenaryState)
    {
        icon.MercLabel.text = mercenaryState == (int)MercenaryState.Hired ? "Hired" : string.Empty;
    }
}
