using UnityEngine;

/// <summary>
/// Binding script on the root of a hero icon (the UI root's HeroIconTmp template and its copies).
/// </summary>
public class HeroIconScript : MonoBehaviour
{
    public UIEventListener Listener;
    /// <summary>The boss revive countdown; inactive while the hero is ready.</summary>
    public UILabel BossReviveTime;
    /// <summary>The frame texture whose material carries the icon mask (_MaskTex).</summary>
    public UITexture BGEx;
    public UITexture Icon;
    public UILabel LevelLabel;
    public UISprite SelectSprite;
    public UILabel MercLabel;
    /// <summary>The camp HP (camp mode only).</summary>
    public UILabel HpLabel;
}
