using UnityEngine;

/// <summary>
/// Binding script on the root of the LoginFrame view; UpgradeLabel shows the loading/upgrade text.
/// </summary>
public class LoginFrameNGUI : MonoBehaviour
{
    public UILabel UpgradeLabel;
}
