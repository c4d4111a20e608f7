/// <summary>
/// What a frame is opened with. The hall keeps clones of these on its UI stack.
/// </summary>
public class UIData
{
    public FrameID ID;

    public UIData(FrameID id)
    {
        ID = id;
    }

    public virtual UIData Clone()
    {
        return (UIData)MemberwiseClone();
    }
}

internal class RechargeData : UIData
{
    public bool ShowVIP { get; set; }

    public RechargeData(bool showVIP) : base(FrameID.RECHARGE_FRAME)
    {
        ShowVIP = showVIP;
    }
}

internal class ItemBagData : UIData
{
    public bool IsFlag;

    public ItemBagData(bool isFlag) : base(FrameID.ITEM_BAG_FRAME)
    {
        IsFlag = isFlag;
    }
}

internal class TaskFrameData : UIData
{
    public TaskFrame.Type Type;

    public TaskFrameData(TaskFrame.Type type) : base(FrameID.TASK_FRAME)
    {
        Type = type;
    }
}

internal class StageInfoData : UIData
{
    public StageInfoFrame.Type Type;
    public StageInfoFrame.State State;

    public StageInfoData(StageInfoFrame.Type type, StageInfoFrame.State state) : base(FrameID.STAGE_INFO_FRAME)
    {
        Type = type;
        State = state;
    }
}

internal class ShopData : UIData
{
    public ShopProp.ShopType ShopType;

    public ShopData(ShopProp.ShopType shopType) : base(FrameID.SHOP_FRAME)
    {
        ShopType = shopType;
    }
}

/// <summary>
/// Team 7 is the defence team, 8 the arena team, 9 the camp team, 10 the boss team and 11 the
/// guild's ten-hero team; other teams go with a stage (pveID).
/// </summary>
internal class TeamData : UIData
{
    public int TeamID;
    public int PveID;
    public int ArenaChallengeRank;
    public int CampID;

    public TeamData(int teamID, int pveID = 0, int arenaChallengeRank = 0, int campID = 0) : base(FrameID.TEAM_FRAME)
    {
        TeamID = teamID;
        PveID = pveID;
        ArenaChallengeRank = arenaChallengeRank;
        CampID = campID;
    }

    public bool IsGuildTeam { get { return TeamID == 11; } }

    public bool IsBossTeam { get { return TeamID == 10; } }
}
