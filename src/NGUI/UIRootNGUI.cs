using UnityEngine;

/// <summary>
/// Binding script on the root of the UI root view (App.UI.Root): frames are placed under
/// FrameRoot; the short error message and the tooltip labels start inactive; HeroIconTmp is the
/// inactive hero icon template that App.UI.InsHeroIconTmp copies.
/// </summary>
public class UIRootNGUI : MonoBehaviour
{
    public HeroIconScript HeroIconTmp;
    public UILabel ErrorMsgLabel;
    public UILabel TooltipLabel;
    public Transform FrameRoot;
}
