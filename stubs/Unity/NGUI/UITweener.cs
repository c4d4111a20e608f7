// Stand-in for NGUI's UITweener and TweenPosition: each Update moves the tween linearly toward its
// end over `duration` seconds of game time; at the end it disables itself and calls onFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public delegate void OnFinished(UITweener tween);

    public float duration = 1f;
    public OnFinished onFinished;
    protected float mFactor;

    protected abstract void OnUpdate(float factor);

    public void Sample(float factor) { OnUpdate(Mathf.Clamp01(factor)); }

    void Update()
    {
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
        Sample(mFactor);
        if (mFactor >= 1f)
        {
            // Disabled before the callback, so a Begin inside the callback restarts it.
            enabled = false;
            OnFinished callback = onFinished;
            if (callback != null) callback(this);
        }
    }

    /// <summary>NGUI's UITweener.Begin: reuses or adds the tween and restarts it.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.onFinished = null;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.transform.localPosition;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}
