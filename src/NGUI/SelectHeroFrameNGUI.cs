using UnityEngine;

/// <summary>
/// Binding script on the root of the SelectHeroFrame view: the grid that holds one icon per hero,
/// and the close button.
/// </summary>
public class SelectHeroFrameNGUI : MonoBehaviour
{
    public UIGrid IconGrid;
    public UIEventListener BtnCloseListener;
}
