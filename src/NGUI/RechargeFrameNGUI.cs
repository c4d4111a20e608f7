using UnityEngine;

/// <summary>
/// Binding script on the root of the RechargeFrame view: the store page (a grid of cards made
/// from RechargeTmpScript's inactive template) and the VIP page. VipLLabel and VipRLabel sit
/// inside their arrow buttons, which the frame shows and hides.
/// </summary>
public class RechargeFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnStateListener;
    public UIEventListener BtnCloseListener;
    public UIEventListener BtnPayListener;
    public UIEventListener BtnCardListener;
    public UIEventListener BtnLeftListener;
    public UIEventListener BtnRightListener;

    public RechargeScript RechargeTmpScript;
    public UIGrid RechargeGridGrid;

    public GameObject RechargeViewObj;
    public GameObject VipViewObj;

    public UILabel VipNowLabel;
    public UILabel VipNextLabel;
    public UILabel VipNextCountLabel;
    public UILabel VipExpLabel;
    public UILabel VipMLabel;
    public UILabel VipLLabel;
    public UILabel VipRLabel;
    public UILabel VipDescLabel;

    public UISprite VipBarSprite;
}
