/*
 * Awake fills the static managers that the rest of the client reads through App, then registers
 * every frame with UI. Start runs Run as a coroutine, which starts each asynchronous load and
 * yields one frame at a time until its callback or flag reports done. The steps therefore run
 * strictly in order: UI root, tables, settings, server list, shaders, connect and login, then the
 * hall state. Update and LateUpdate forward each frame to the RPC and UI managers.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The client's entry: the host adds App to a GameObject. Awake makes the managers and the frames;
/// Start loads the settings, tables, server list and shaders, logs in to the first server and
/// enters the hall.
/// </summary>
public class App : MonoBehaviour
{
    public static App Instance { get; private set; }
    internal static UIManager UI { get; private set; }
    internal static PropManager Prop { get; private set; }
    internal static RPCManager RPC { get; private set; }
    internal static PlatMgr PlatMgr { get; private set; }
    internal static StateManager State { get; private set; }
    internal static HintManager HintManager { get; private set; }
    internal static Clock Clock { get; private set; }

    void Awake()
    {
        // Set first because UFResource starts its load coroutines on App.Instance, so no resource
        // request can be made before this line.
        Instance = this;
        Application.targetFrameRate = SysDef.TARGET_FPS;
        UI = new UIManager();
        Prop = new PropManager();
        RPC = new RPCManager();
        PlatMgr = new PlatMgr();
        State = new StateManager();
        HintManager = new HintManager();
        Clock = new Clock();
        // Run later fetches this component with GetComponent to load the shared shaders.
        gameObject.AddComponent<GraphicsResMgr>();
        // Comes after UI is created, as each frame is registered with it.
        RegisterFrames();
    }

    void RegisterFrames()
    {
        UI.Register(new LoginFrame());
        UI.Register(new MsgFrame());
        UI.Register(new PlayerInfoFrame());
        UI.Register(new PlayerNameFrame());
        UI.Register(new RechargeFrame());
        UI.Register(new HallFrame());
        UI.Register(new TeamFrame());
        UI.Register(new SelectHeroFrame());
        UI.Register(new HeroBagFrame());
        UI.Register(new StageInfoFrame());
        UI.Register(new ShopFrame());
        UI.Register(new TaskFrame());
        // Screens whose content is not part of this code open as blank views.
        UI.Register(new BaseFrame(FrameID.SYS_SETTING_FRAME, "SysSettingFrame"));
        UI.Register(new BaseFrame(FrameID.SLOADING_FRAME, "SLoadingFrame"));
        UI.Register(new BaseFrame(FrameID.CONNECTING_FRAME, "ConnectingFrame"));
        UI.Register(new BaseFrame(FrameID.CHATROOM_FRAME, "ChatRoomFrame"));
        UI.Register(new BaseFrame(FrameID.MORALE_FRAME, "MoraleFrame"));
        UI.Register(new BaseFrame(FrameID.GUILD_PVE_MAP_FRAME, "GuildPveMapFrame"));
        UI.Register(new BaseFrame(FrameID.MAKE_COIN_FRAME, "MakeCoinFrame"));
        UI.Register(new BaseFrame(FrameID.SIGN_FRAME, "SignFrame"));
        UI.Register(new BaseFrame(FrameID.RUNESTONE_FRAME, "RuneStoneFrame"));
        UI.Register(new BaseFrame(FrameID.EQUIP_ENHANCE_FRAME, "EquipEnhanceFrame"));
        UI.Register(new BaseFrame(FrameID.EQUIP_EXIBITION_FRAME, "EquipExibitionFrame"));
        UI.Register(new BaseFrame(FrameID.ARENA_FRAME, "ArenaFrame"));
        UI.Register(new BaseFrame(FrameID.EMAIL_FRAME, "EmailFrame"));
        UI.Register(new BaseFrame(FrameID.TREASURE_FRAME, "TreasureFrame"));
        UI.Register(new BaseFrame(FrameID.GUILD_FRAME, "GuildFrame"));
        UI.Register(new BaseFrame(FrameID.ITEM_BAG_FRAME, "ItemBagFrame"));
    }

    void Start()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        SysConf.InitPersistentFolder();
        // Each done flag is cleared before its step and set by that step's callback; the while
        // loop beneath yields one frame per check.
        bool done = false;
        UI.LoadRoot(() => done = true);
        while (!done) { yield return null; }
        UI.Active(FrameID.LOGIN_FRAME);

        // The tables come first: SysConf's failure dialog reads TextConfig.
        ConfFact.LoadAll();
        // Passes only when every table that LoadAll asked for has called ConfFact.OnConfLoaded;
        // DFA is loaded afterwards and not waited on.
        while (!ConfFact.AllLoaded) { yield return null; }
        DFA.Load();

        done = false;
        // The callback is assigned before Load so it is in place when loading ends.
        SysConf.onLoaded = () => done = true;
        SysConf.Load();
        while (!done) { yield return null; }

        ServerConf.Load();
        while (!ServerConf.Loaded) { yield return null; }

        done = false;
        GraphicsResMgr graphics = GetComponent<GraphicsResMgr>();
        graphics.onFinish = () => done = true;
        graphics.LoadShareShader();
        while (!done) { yield return null; }

        done = false;
        ServerConf.ServerInfo server = ServerConf.ServerList[0];
        Logger.LogMsg("connecting to " + server);
        // Login starts only from the connect success callback; on a connect error only a log is
        // written and done stays false, so Run stays on this step.
        RPC.Connect(server.Addr, server.Port,
            () => RPC.Login(PlatMgr.platFunc.AccountName, () => done = true),
            error => Logger.LogError("connect failed: " + error));
        while (!done) { yield return null; }

        State.SetActive(StateID.HALL_STATE);
    }

    void Update()
    {
        RPC.Update();
        UI.Update();
    }

    void LateUpdate()
    {
        UI.LateUpdate();
    }
}
