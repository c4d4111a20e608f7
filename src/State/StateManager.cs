using System.Collections.Generic;

public enum StateID
{
    HALL_STATE,
    BATTLE_STATE,
}

/// <summary>
/// A game state; SetActive leaves the current one and enters the next.
/// </summary>
internal class BaseState
{
    public virtual void Enter()
    {
    }

    public virtual void Leave()
    {
    }
}

/// <summary>
/// App.State: one object a state, and the one that is active.
/// </summary>
internal class StateManager
{
    Dictionary<StateID, BaseState> _states = new Dictionary<StateID, BaseState>
    {
        { StateID.HALL_STATE, new HallState() },
        { StateID.BATTLE_STATE, new BattleState() },
    };

    public BaseState Current { get; private set; }

    public BaseState GetState(StateID id)
    {
        return _states[id];
    }

    public BaseState SetActive(StateID id)
    {
        if (Current != null)
        {
            Current.Leave();
        }
        Current = _states[id];
        Current.Enter();
        return Current;
    }
}

/// <summary>
/// The main hall. UIStack holds the frames opened from the hall, the newest last.
/// </summary>
internal class HallState : BaseState
{
    public List<UIData> UIStack = new List<UIData>();

    public override void Enter()
    {
        App.UI.Active(FrameID.HALL_FRAME);
        ShowStackUIs();
    }

    public override void Leave()
    {
        App.UI.DeActiveAll();
    }

    /// <summary>
    /// Shows the frame on top of the stack again, or only the hall when the stack is empty.
    /// </summary>
    public static void ShowStackUIs()
    {
        HallState hallState = App.State.GetState(StateID.HALL_STATE) as HallState;
        if (hallState.UIStack.Count == 0)
        {
            App.UI.DeActiveAll(FrameID.HALL_FRAME);
            return;
        }
        UIData top = hallState.UIStack[hallState.UIStack.Count - 1];
        // The frame that a back popped closes too when the top is not a full-screen frame.
        App.UI.DeActiveAll(top.ID, FrameID.HALL_FRAME);
        App.UI.Active(top.Clone());
    }
}

/// <summary>
/// The battle state takes the stage and the heroes; the battle itself is not part of this code.
/// </summary>
internal class BattleState : BaseState
{
    public int PveID { get; private set; }
    public List<UnitProp> Heros { get; private set; }

    public void StartBattle(int pveId, List<UnitProp> heros)
    {
        PveID = pveId;
        Heros = heros;
        Logger.LogMsg("StartBattle(" + pveId + ", " + heros.Count + " heroes)");
    }
}
