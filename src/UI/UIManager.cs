/*
 * Keeps one frame per FrameID and routes showing, hiding and per-frame updates to them, alongside
 * the UI root's shared error label, tooltip label and hero icon template. LoadRoot has to finish
 * before anything else runs: until its callback fires, Root is null, and a frame's view, when
 * loaded, is parented under Root.FrameRoot. Active hands the frame to BaseFrame.Show, which loads
 * the view on first use. Update and LateUpdate only reach frames that are active and whose view
 * has loaded. Update also counts down the error message's display time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// App.UI: the frames by id, the UI root with its shared templates, short messages and tooltips.
/// </summary>
internal class UIManager
{
    /// <summary>
    /// Seconds the error label stays up; each ErrorMsg call restarts the count.
    /// </summary>
    const float ERROR_MSG_SECONDS = 2f;

    Dictionary<FrameID, BaseFrame> _frames = new Dictionary<FrameID, BaseFrame>();
    /// <summary>
    /// Remaining display seconds; zero or less means no message is pending.
    /// </summary>
    float _errorMsgLeft;

    public UIRootNGUI Root { get; private set; }

    /// <summary>
    /// The hall object that a hint points the wheel at; null when there is none.
    /// </summary>
    public GameObject HintDest { get; set; }

    public void Register(BaseFrame frame)
    {
        // Indexer assignment, so registering another frame with the same ID replaces the first
        // rather than throwing.
        _frames[frame.ID] = frame;
    }

    /// <summary>
    /// Loads the UI root view; the frames' views go under it.
    /// </summary>
    public void LoadRoot(System.Action onLoaded)
    {
        // Root stays null until this callback runs; ErrorMsg, tooltips and InsHeroIconTmp all read
        // it.
        UFResource.ReqBundle(ResPathManager.GetResPath(ResPathManager.NGUIPath, "UIRoot.bundle"), bundle =>
        {
            GameObject root = UFRuntime.Instantiate(bundle.mainAsset) as GameObject;
            root.name = "UIRoot";
            Root = root.GetComponent<UIRootNGUI>();
            onLoaded();
        });
    }

    public BaseFrame GetFrame(FrameID id)
    {
        BaseFrame frame;
        // An unregistered id gives null.
        return _frames.TryGetValue(id, out frame) ? frame : null;
    }

    public BaseFrame GetActivedFrame(FrameID id)
    {
        BaseFrame frame = GetFrame(id);
        return frame != null && frame.Actived ? frame : null;
    }

    public void Active(FrameID id)
    {
        // The id must be registered, or GetFrame gives null and this throws. A null data keeps the
        // frame's last UIData, or makes a new UIData(id) the first time.
        GetFrame(id).Show(null);
    }

    public void Active(UIData data)
    {
        // The frame is picked by data.ID, and data replaces its stored UIData.
        GetFrame(data.ID).Show(data);
    }

    public void DeActive(FrameID id)
    {
        // Unknown and already inactive frames are skipped without error.
        BaseFrame frame = GetActivedFrame(id);
        if (frame != null)
        {
            frame.DeActive();
        }
    }

    public void DeActiveAll(params FrameID[] except)
    {
        // Iterates over a copy, because changing the dictionary during foreach would throw. With
        // no arguments, except is empty, so every active frame closes.
        foreach (BaseFrame frame in new List<BaseFrame>(_frames.Values))
        {
            if (frame.Actived && System.Array.IndexOf(except, frame.ID) < 0)
            {
                frame.DeActive();
            }
        }
    }

    public void ErrorMsg(string msg)
    {
        Logger.LogMsg(msg);
        Root.ErrorMsgLabel.text = msg;
        Root.ErrorMsgLabel.gameObject.SetActive(true);
        _errorMsgLeft = ERROR_MSG_SECONDS;
    }

    public void ShowTooltip(string text, Vector3 pos)
    {
        Root.TooltipLabel.text = text;
        Root.TooltipLabel.transform.localPosition = pos;
        Root.TooltipLabel.gameObject.SetActive(true);
    }

    public void HideTooltip()
    {
        Root.TooltipLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// A copy of the root's hero icon template under parent, on the given layer.
    /// </summary>
    public GameObject InsHeroIconTmp(Transform parent, int layer, bool active = true)
    {
        // Setting parent keeps the world transform, so the local position and scale are reset to
        // sit at the parent's origin at unit size.
        GameObject obj = UFRuntime.Instantiate(Root.HeroIconTmp.gameObject) as GameObject;
        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.layer = layer;
        obj.SetActive(active);
        return obj;
    }

    public void Update()
    {
        // The && only decrements while time is left. For example, with 2 s and 60 fps frames, the
        // label hides on about the 120th frame.
        if (_errorMsgLeft > 0 && (_errorMsgLeft -= Time.deltaTime) <= 0)
        {
            Root.ErrorMsgLabel.gameObject.SetActive(false);
        }
        foreach (BaseFrame frame in new List<BaseFrame>(_frames.Values))
        {
            // Frames still loading their view are skipped, so a pending RealRefresh waits until
            // the view exists.
            if (frame.Actived && frame.FrameObj)
            {
                frame.Update();
            }
        }
    }

    public void LateUpdate()
    {
        foreach (BaseFrame frame in new List<BaseFrame>(_frames.Values))
        {
            if (frame.Actived && frame.FrameObj)
            {
                frame.LateUpdate();
            }
        }
    }
}
