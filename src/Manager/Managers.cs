using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// Sound effects: each is a bundle audio/&lt;name&gt;.bundle, played unless the account's sound is off.
/// </summary>
internal static class AudioMgr
{
    public static void PlaySE(string name)
    {
        if (!App.Prop.Account.SoundOpen)
        {
            return;
        }
        UFResource.ReqBundle(ResPathManager.GetResPath(ResPathManager.AudioPath, name + ".bundle"), bundle =>
        {
            Logger.LogMsg("play sound " + bundle.mainAsset.name);
        });
    }
}

/// <summary>
/// The battle map of a scene, loaded from map/scene_&lt;id&gt;.bundle while the team is picked.
/// </summary>
internal static class BattleSceneMgr
{
    public static AssetBundle Map { get; private set; }

    public static void LoadBattleMap(int sceneId, int count)
    {
        UFResource.ReqBundle(ResPathManager.GetResPath(ResPathManager.MapPath, "scene_" + sceneId + ".bundle"), bundle =>
        {
            Map = bundle;
        });
    }

    public static void ReleaseBattleMap()
    {
        Map = null;
    }
}

/// <summary>
/// Loads the units of a battle ahead: the enemies of a stage from unit/pve_&lt;id&gt;.bundle and the
/// player's heroes from unit/&lt;unit collection name&gt;.bundle of their figures.
/// </summary>
internal static class PreLoaderMgr
{
    public static List<AssetBundle> Units = new List<AssetBundle>();

    public static void LoadEnemyUnit(int pveId)
    {
        LoadUnit("pve_" + pveId);
    }

    public static void LoadOwnUnit(long[] heroUIDs)
    {
        foreach (HeroProp hero in App.Prop.Heros)
        {
            if (hero.UID > 0 && System.Array.IndexOf(heroUIDs, hero.UID) >= 0)
            {
                LoadUnit(FigureUnitConfig.dic[hero.FigureID].unitCollectionName[0]);
            }
        }
    }

    static void LoadUnit(string name)
    {
        UFResource.ReqBundle(ResPathManager.GetResPath(ResPathManager.UnitPath, name + ".bundle"), Units.Add);
    }

    public static void Release()
    {
        Units.Clear();
    }
}

internal static class UITools
{
    /// <summary>
    /// Makes the grid hold count copies of the template: its children are reused, more are copied
    /// from the template, extra ones removed. The grid is laid out again.
    /// </summary>
    public static List<GameObject> AddGridItem(UIGrid grid, GameObject template, int count)
    {
        List<GameObject> items = new List<GameObject>();
        foreach (Transform t in grid.transform)
        {
            items.Add(t.gameObject);
        }
        while (items.Count > count)
        {
            UFRuntime.Destroy(items[items.Count - 1]);
            items.RemoveAt(items.Count - 1);
        }
        while (items.Count < count)
        {
            GameObject go = UFRuntime.Instantiate(template) as GameObject;
            go.transform.parent = grid.transform;
            go.transform.localScale = Vector3.one;
            items.Add(go);
        }
        foreach (GameObject go in items)
        {
            go.SetActive(true);
        }
        grid.repositionNow = true;
        return items;
    }
}

/// <summary>
/// Scrolls the news line of the hall from right to left, starting again when it has passed.
/// </summary>
internal class NewsTicker
{
    const float SPEED = 60f;
    const float START_X = 400f;

    UILabel _label;

    public NewsTicker(UILabel label)
    {
        _label = label;
        _label.transform.localPosition = new Vector3(START_X, 0);
    }

    public void Update()
    {
        Vector3 pos = _label.transform.localPosition;
        pos.x -= SPEED * Time.deltaTime;
        if (pos.x < -START_X - _label.text.Length * 20)
        {
            pos.x = START_X;
        }
        _label.transform.localPosition = pos;
    }
}

/// <summary>
/// Added to App in local test builds (SysConf.LOCAL_TEST); the battle debugging tools are not
/// part of this code.
/// </summary>
internal class DebugBattle : MonoBehaviour
{
}

/// <summary>
/// App.PlatMgr: the platform's functions (billing, sign-in, tool bar) and the game's payment
/// callback, which closes the loading frame that a purchase opened.
/// </summary>
internal class PlatMgr
{
    public PlatformSDK platFunc = new PlatformSDK();

    public PlatMgr()
    {
        PlatformSDK.onPayResult = OnPayResult;
    }

    void OnPayResult(bool paid, string orderId)
    {
        Logger.LogMsg("pay " + orderId + (paid ? " paid" : " not paid"));
        App.UI.DeActive(FrameID.SLOADING_FRAME);
    }
}
