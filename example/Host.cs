using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands: the stand-in's input (click, type, drag, wait) and screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Runs one command; false on quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        if ((parts[0] == "click" || parts[0] == "type" || parts[0] == "drag") && parts.Length > 1 && !Shown(parts[1]))
        {
            return true;
        }
        switch (parts[0])
        {
            case "click":
                // A tap: NGUI presses and releases before the click.
                Send(parts[1], "OnPress", true);
                Send(parts[1], "OnPress", false);
                Send(parts[1], "OnClick");
                break;
            case "type":
                Find(parts[1]).GetComponent<UIInput>().text = parts.Length > 2 ? parts[2] : string.Empty;
                break;
            case "drag":
                Send(parts[1], "OnPress", true);
                Send(parts[1], "OnDrag", new Vector2(float.Parse(parts[2], CultureInfo.InvariantCulture), 0));
                Send(parts[1], "OnPress", false);
                break;
            case "wait":
                DateTime end = DateTime.Now.AddSeconds(double.Parse(parts[1], CultureInfo.InvariantCulture));
                while (DateTime.Now < end && !Application.isQuitting) { Program.Frame(); }
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: click PATH | type PATH TEXT | drag PATH DX | wait SECONDS | screen | quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// An object by its path of names under the UI root's frame folder, or under the root.
    /// </summary>
    public static Transform Find(string path)
    {
        Transform t = App.UI.Root.FrameRoot.Find(path) ?? App.UI.Root.transform.Find(path);
        if (t == null)
        {
            throw new ArgumentException("no object " + path);
        }
        return t;
    }

    /// <summary>
    /// Whether the path names a shown object, as NGUI gives touches only to those; prints why not.
    /// </summary>
    static bool Shown(string path)
    {
        Transform t = App.UI.Root.FrameRoot.Find(path) ?? App.UI.Root.transform.Find(path);
        if (t == null || !t.gameObject.activeInHierarchy)
        {
            Console.WriteLine(t == null ? "no object " + path : path + " is hidden");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends an NGUI input message to the object's components, as NGUI does for a touch.
    /// </summary>
    static void Send(string path, string message, params object[] args)
    {
        GameObject go = Find(path).gameObject;
        foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (c.gameObject != go) { continue; }
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length)
            {
                m.Invoke(c, args);
            }
        }
    }

    /// <summary>
    /// The active UI: each label's text, each enabled sprite's name and each input's text, by path.
    /// </summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Transform t in App.UI.Root.FrameRoot)
        {
            Print(t, t.name, sb);
        }
        foreach (Transform t in App.UI.Root.transform)
        {
            if (t != App.UI.Root.FrameRoot) { Print(t, t.name, sb); }
        }
        return sb.ToString();
    }

    static void Print(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        UIInput input = t.GetComponent<UIInput>();
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        if (input) { sb.AppendLine(path + "  input: " + input.text); }
        else if (label) { sb.AppendLine(path + "  label: " + label.text.Replace("\n", "\\n")); }
        if (sprite && sprite.enabled) { sb.AppendLine(path + "  sprite: " + sprite.spriteName); }
        if (t.GetComponent<UIEventListener>()) { sb.AppendLine(path + "  button"); }
        foreach (Transform child in t)
        {
            Print(child, path + "/" + child.name, sb);
        }
    }
}
