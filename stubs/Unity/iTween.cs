// Stand-in for the iTween animation library: only ScaleTo, Hash and Stop. The tween runs as an
// iTween component that scales localScale to "scale" over "time" seconds of game time, then calls
// "oncomplete" by name (SendMessage-style) on "oncompletetarget" and destroys itself.
// The ease type is accepted but ignored: every tween is linear.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutBounce, easeOutBounce }

    Hashtable args;
    Vector3 from, to;
    float time = 1f, elapsed;

    /// <summary>Key/value pairs to a Hashtable (keys lower-cased, as iTween does).</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        // A new scale tween replaces a running one, whose oncomplete is then never called (as in iTween).
        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween.args = a;
        tween.from = target.transform.localScale;
        tween.to = a.Contains("scale") ? (Vector3)a["scale"] : tween.from;
        if (a.Contains("time")) tween.time = Convert.ToSingle(a["time"]);
    }

    /// <summary>Destroys the iTweens on the object; their oncomplete is not called.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponentsInChildren<iTween>(true))
            if (t.gameObject == target) Destroy(t);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float f = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        transform.localScale = Vector3.Lerp(from, to, f);
        if (f < 1f) return;
        string method = args["oncomplete"] as string;
        GameObject target = args["oncompletetarget"] as GameObject;
        if (target == null) target = gameObject;
        object param = args["oncompleteparams"];
        // Removed before the callback, so the callback already sees no running tween.
        Destroy(this);
        if (string.IsNullOrEmpty(method)) return;
        foreach (MonoBehaviour c in target.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (c.gameObject != target) continue;
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length > 1) continue;
            m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { param } : null);
        }
    }
}
