using System;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// A screen of the UI. The first activation loads its view ngui/&lt;Name&gt;.bundle, puts a copy
/// under the UI root and calls Init once; every activation then calls Active and Refresh.
/// </summary>
public class BaseFrame
{
    public FrameID ID { get; private set; }
    public string Name { get; private set; }
    public GameObject FrameObj { get; private set; }
    public bool Actived { get; private set; }

    protected UIData _uiData;
    protected bool _needFresh;
    protected bool _disableViewports;

    bool _loading;

    public BaseFrame(FrameID id, string name)
    {
        ID = id;
        Name = name;
    }

    /// <summary>
    /// Called by App.UI.Active. A frame whose view is still loading is shown once it is in.
    /// </summary>
    internal void Show(UIData data)
    {
        _uiData = data ?? _uiData ?? new UIData(ID);
        Actived = true;
        if (FrameObj == null)
        {
            if (!_loading)
            {
                _loading = true;
                UFResource.ReqBundle(ResPathManager.GetResPath(ResPathManager.NGUIPath, Name + ".bundle"), OnViewLoaded);
            }
            return;
        }
        FrameObj.SetActive(true);
        Active();
        Refresh();
    }

    void OnViewLoaded(AssetBundle bundle)
    {
        FrameObj = UFRuntime.Instantiate(bundle.mainAsset) as GameObject;
        FrameObj.name = Name;
        FrameObj.transform.parent = App.UI.Root.FrameRoot;
        Init();
        FrameObj.SetActive(Actived);
        if (Actived)
        {
            Active();
            Refresh();
        }
    }

    public virtual void Init()
    {
    }

    public virtual void Active()
    {
    }

    public virtual void DeActive()
    {
        Actived = false;
        if (FrameObj)
        {
            FrameObj.SetActive(false);
        }
    }

    public virtual void Refresh()
    {
    }

    public virtual void Update()
    {
        if (_needFresh)
        {
            _needFresh = false;
            RealRefresh();
        }
    }

    public virtual void LateUpdate()
    {
    }

    protected virtual void RealRefresh()
    {
    }

    /// <summary>
    /// Whether a back from the hall's UI stack may close this frame.
    /// </summary>
    public virtual bool OnBack()
    {
        return true;
    }

    public void ResetUIData(UIData data)
    {
        _uiData = data;
    }

    public UIData GetUIData()
    {
        return _uiData;
    }

    /// <summary>
    /// Scales the object in from nothing or out to nothing with iTween, then calls onDone; with no
    /// object, onDone runs at once.
    /// </summary>
    protected void ScaleObj(GameObject target, bool show, Action<GameObject> onDone)
    {
        if (!target)
        {
            if (onDone != null) { onDone(target); }
            return;
        }
        iTween.Stop(target);
        target.transform.localScale = show ? new Vector3(0.01f, 0.01f, 1) : Vector3.one;
        ScaleDone done = target.GetComponent<ScaleDone>() ?? target.AddComponent<ScaleDone>();
        done.onDone = onDone;
        iTween.ScaleTo(target, iTween.Hash("scale", show ? Vector3.one : new Vector3(0.01f, 0.01f, 1), "time", 0.2f,
            "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "OnScaleDone"));
    }

    /// <summary>
    /// Receives iTween's oncomplete message on the scaled object and hands it to ScaleObj's caller.
    /// </summary>
    class ScaleDone : MonoBehaviour
    {
        public Action<GameObject> onDone;

        void OnScaleDone()
        {
            Action<GameObject> done = onDone;
            onDone = null;
            if (done != null) { done(gameObject); }
        }
    }
}
