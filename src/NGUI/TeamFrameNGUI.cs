using UnityEngine;

/// <summary>
/// Binding script on the root of the TeamFrame view: the five row tabs (each with a UILabel
/// child), the hero bag under an active UIDraggablePanel, the five team slots under one parent,
/// the guild mode's two rows of five slots, the mercenary list with its inactive item template,
/// and the hire confirmation dialog.
/// </summary>
public class TeamFrameNGUI : MonoBehaviour
{
    public UICheckbox[] RowTabCheckbox;

    public UIEventListener BtnStartListener;
    public UIEventListener BtnGuildStartListener;
    public UIEventListener btnHireCancelListener;
    public UIEventListener btnHireOKListener;
    public UIEventListener BtnBossReviveListener;

    public UILabel lblTipLabel;
    public UILabel LabelGuildCombatLabel;
    public UILabel CombatLabel;
    public UILabel labHireLine1Label;
    public UILabel labHireLine2Label;
    public UILabel labHireLine3Label;
    public UILabel labHirePriceLabel;

    public GameObject lblTipBgObj;
    public GameObject svNormalObj;
    public GameObject svMercenaryObj;
    public GameObject dlgHireConfirmObj;
    public GameObject SubGuildObj;
    public GameObject SubObj;

    public GameObject[] TeamMemPosObj;
    public GameObject[] GuildTeamPosMyObj;
    public GameObject[] GuildTeamPosHireObj;

    public UIGrid HeroGridGrid;
    public UIGrid gridMercenaryListGrid;

    /// <summary>The mercenary list's item template (inactive).</summary>
    public GuildMercanaryBattleSelectNGUI itemMercenaryScript;
}
