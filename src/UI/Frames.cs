using System;
using UnityEngine;

/// <summary>
/// The login screen, shown while the settings, tables and server list load; it shows the step
/// that SysConf reports.
/// </summary>
internal class LoginFrame : BaseFrame
{
    static string _upgradeString = string.Empty;

    public LoginFrame() : base(FrameID.LOGIN_FRAME, "LoginFrame")
    {
    }

    LoginFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<LoginFrameNGUI>() : null; } }

    public static void SetUpgradeString(string text)
    {
        _upgradeString = text;
        Logger.LogMsg("login: " + text);
        App.UI.GetFrame(FrameID.LOGIN_FRAME).Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            Script.UpgradeLabel.text = _upgradeString;
        }
    }
}

/// <summary>
/// Shows the icons of the player's heroes and hands the picked hero's icon to the callback, then
/// closes.
/// </summary>
internal class SelectHeroFrame : BaseFrame
{
    static Action<string> _onSelect;

    public SelectHeroFrame() : base(FrameID.SELECT_HERO_FRAME, "SelectHeroFrame")
    {
    }

    SelectHeroFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<SelectHeroFrameNGUI>() : null; } }

    public static void ActiveFrame(Action<string> onSelect)
    {
        _onSelect = onSelect;
        App.UI.Active(FrameID.SELECT_HERO_FRAME);
    }

    public override void Init()
    {
        base.Init();
        Script.BtnCloseListener.onClick = go => App.UI.DeActive(ID);
    }

    public override void Refresh()
    {
        base.Refresh();
        var heros = App.Prop.Heros.FindAll(h => h.UID > 0);
        var objs = UITools.AddGridItem(Script.IconGrid, App.UI.Root.HeroIconTmp.gameObject, heros.Count);
        for (int i = 0; i < heros.Count; i++)
        {
            string icon = FigureUnitConfig.dic[heros[i].FigureID].icon[0];
            HeroIconScript script = objs[i].GetComponent<HeroIconScript>();
            objs[i].name = icon;
            UnitProp.RefreshUI(script, heros[i]);
            script.Listener.onClick = go =>
            {
                App.UI.DeActive(ID);
                _onSelect(icon);
            };
        }
    }
}

/// <summary>
/// The hero bag; its content is not part of this code.
/// </summary>
internal class HeroBagFrame : BaseFrame
{
    public HeroBagFrame() : base(FrameID.HERO_BAG_FRAME, "HeroBagFrame")
    {
    }

    /// <summary>
    /// Makes the bag open at the top of its list again; the list is not built here, so there is
    /// nothing to reset.
    /// </summary>
    public void ResetScrollViewValue()
    {
    }
}

/// <summary>
/// The stage screen; its content is not part of this code.
/// </summary>
internal class StageInfoFrame : BaseFrame
{
    public enum Type { Common, CavernsOfTime, Expedition, Trials }

    public enum State { Stage, StageGroup }

    /// <summary>
    /// The stage to point at when the screen opens; -1 for none.
    /// </summary>
    public int PointStageId = -1;

    public StageInfoFrame() : base(FrameID.STAGE_INFO_FRAME, "StageInfoFrame")
    {
    }
}

/// <summary>
/// The shops; their content is not part of this code.
/// </summary>
internal class ShopFrame : BaseFrame
{
    public ShopFrame() : base(FrameID.SHOP_FRAME, "ShopFrame")
    {
    }

    public ShopData UIData { get { return _uiData as ShopData; } }
}

/// <summary>
/// The task lists; their content is not part of this code.
/// </summary>
internal class TaskFrame : BaseFrame
{
    public enum Type { Common, Daily }

    public TaskFrame() : base(FrameID.TASK_FRAME, "TaskFrame")
    {
    }
}

/// <summary>
/// The world boss screen is not part of this code; the team frame tells it that a battle was
/// started from the server's side.
/// </summary>
internal static class BossFrame
{
    public static bool IsConServToBattle;
}
