/*
 * Gathers the HallFrame view's objects, labels, listeners, sprites and player icon texture as
 * public fields, which Unity serializes, so each is wired on the view itself rather than looked up
 * in code; a field left unassigned there is null at run time, so code that reads one must expect
 * null.
 */
using UnityEngine;

/// <summary>
/// Binding script on the root of the HallFrame view. ComponentsObj's direct children are the
/// hall's function buildings (Pan*), each with a UIEventListener and a UILabel child; the arrow
/// sprite is BtnMenu's first UISprite; PlayerNameLabel sits inside the name plate that the hall
/// shows and hides.
/// </summary>
public class HallFrameNGUI : MonoBehaviour
{
    public GameObject TopPanelObj;
    public GameObject MenuMaskObj;
    public GameObject ComponentsObj;
    public GameObject MenuBarObj;
    public GameObject BGRootObj;
    public GameObject VipObj;

    public UILabel NewsTickerLabel;
    public UILabel PlayerNameLabel;
    public UILabel PlayerLevelLabel;
    public UILabel CoinLabel;
    public UILabel GoldLabel;
    public UILabel VIPLevelLabel;
    public UILabel UnlockLabLabel;
    public UILabel VigorLabel;

    /// <summary>
    /// Nothing here attaches handlers to these listeners; their click and drag callbacks are set by
    /// the code that drives the hall.
    /// </summary>
    public UIEventListener BtnBackListener;
    public UIEventListener BtnAddCoinListener;
    public UIEventListener BtnAddGoldListener;
    public UIEventListener BtnRechargeListener;
    public UIEventListener UnlockListener;
    public UIEventListener BtnSignListener;
    public UIEventListener BtnMenuListener;
    public UIEventListener BtnHeroListener;
    public UIEventListener BtnEquipListener;
    public UIEventListener BtnFlagListener;
    public UIEventListener BtnTaskListener;
    public UIEventListener BtnDailyListener;
    /// <summary>
    /// BtnRunestone is a UIEventListener like its neighbours, despite lacking the Listener suffix
    /// in its name.
    /// </summary>
    public UIEventListener BtnRunestone;
    public UIEventListener PanEquipEnchantingListener;
    public UIEventListener PanEquipComposeListener;
    public UIEventListener PanBattleListener;
    public UIEventListener PanArenaListener;
    public UIEventListener PanMailboxListener;
    public UIEventListener PanCavernsoOfTimeListener;
    public UIEventListener PanHeroTRWFListener;
    public UIEventListener PanBlackMarketListener;
    public UIEventListener PanGoblinListener;
    public UIEventListener PanTreasureboxListener;
    public UIEventListener PanShopListener;
    public UIEventListener PanHeroChallengeListener;
    public UIEventListener PanBossListener;
    public UIEventListener PanGuildListener;
    public UIEventListener BtnToolBarListener;
    public UIEventListener VigorBGListener;
    public UIEventListener BtnAddVigorListener;
    public UIEventListener BGDragColliderListener;

    /// <summary>
    /// These are NGUI UISprite components, drawn from an atlas; showing or hiding them is left to
    /// the code that uses this binding.
    /// </summary>
    public UISprite HeadBGSprite;
    public UISprite NameBGSprite;
    public UISprite HeadBGLvSprite;
    public UISprite HeroHintSprite;
    public UISprite HintPointSprite;
    public UISprite HintDailySprite;
    public UISprite EquipHintSprite;
    public UISprite FlagHintSprite;
    public UISprite MenuHintSprite;
    public UISprite HintTreasureBoxSprite;
    public UISprite HintMailSprite;
    public UISprite HintSignSprite;
    public UISprite UnlockImgSprite;

    /// <summary>
    /// This is NGUI's UITexture, which draws a whole texture rather than an atlas sprite. It is the
    /// only one on this binding.
    /// </summary>
    public UITexture PlayerIconTexture;
}
