using UnityEngine;

/// <summary>
/// Binding script on the root of the MsgFrame view. The label's parent is the dialog body that
/// MsgFrame scales in and out; each button has a UILabel child for its caption.
/// </summary>
public class MsgFrameNGUI : MonoBehaviour
{
    public UILabel LabDescLabel;
    public UIEventListener BtnOkListener;
    public UIEventListener BtnYesListener;
    public UIEventListener BtnNoListener;
}
