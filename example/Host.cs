using System;
using System.Globalization;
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
        switch (parts[0])
        {
            case "click":
                Listener(parts[1]).onClick(Find(parts[1]).gameObject);
                break;
            case "type":
                Find(parts[1]).GetComponent<UIInput>().text = parts.Length > 2 ? parts[2] : string.Empty;
                break;
            case "drag":
                GameObject go = Find(parts[1]).gameObject;
                UIEventListener listener = Listener(parts[1]);
                if (listener.onPress != null) { listener.onPress(go, true); }
                listener.onDrag(go, new Vector2(float.Parse(parts[2], CultureInfo.InvariantCulture), 0));
                if (listener.onPress != null) { listener.onPress(go, false); }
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

    static UIEventListener Listener(string path)
    {
        return UIEventListener.Get(Find(path).gameObject);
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
