using UnityEngine;

/// <summary>
/// Binding script on the root of the PlayerInfoFrame view. BtnChangeIcon, BtnChangeName,
/// BtnSetting and BtnExit each have an active UILabel child for their caption.
/// </summary>
public class PlayerInfoFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnCloseListener;
    public UIEventListener BtnChangeNameListener;
    public UIEventListener BtnGiftKeyListener;
    public UIEventListener BtnSoundListener;
    public UIEventListener BtnChangeIconListener;
    public UIEventListener BtnExitListener;
    public UIEventListener BtnSettingListener;

    public UILabel LabNameLabel;
    public UILabel LabLevelLabel;
    public UILabel LabLvMaxLabel;
    public UILabel LabAccountLabel;
    public UILabel LabExpLabel;

    public UITexture HeadIconTexture;

    /// <summary>The dialog body that the frame scales in and out.</summary>
    public GameObject MainObj;
}
