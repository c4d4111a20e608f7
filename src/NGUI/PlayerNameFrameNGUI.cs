using UnityEngine;

/// <summary>
/// Binding script on the root of the PlayerNameFrame view (the name / gift-code dialog).
/// MaskObjObj holds the background collider; NameInInput's label carries the font whose glyphs
/// decide which characters a name may keep.
/// </summary>
public class PlayerNameFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnRandListener;
    public UIEventListener BtnNameCancelListener;
    public UIEventListener BtnNameOKListener;

    public UIInput NameInInput;

    public GameObject MaskObjObj;

    /// <summary>The dialog body that the frame scales in and out.</summary>
    public GameObject NameObj;

    public UILabel TitleLabel;
}
