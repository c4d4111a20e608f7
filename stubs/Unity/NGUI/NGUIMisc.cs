// Stand-in for the small NGUI pieces the game touches: NGUITools.SetActive, UIDraggablePanel,
// UIDragPanelContents, UIButtonColor (only `enabled`), UIInput, UIFont with its BMFont and BMGlyph.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go) go.SetActive(state);
    }
}

/// <summary>A scroll view in NGUI; nothing scrolls here, so ResetPosition has nothing to undo.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}

public class UIButtonColor : MonoBehaviour
{
}

/// <summary>A text field: its label shows the text (the host's `type` command sets `text`).</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText = "";
    string mText = "";

    void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
    }

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (label) label.text = mText;
        }
    }
}

/// <summary>A bitmap font: `chars` lists the characters it has glyphs for (set from the bundle).</summary>
public class UIFont : MonoBehaviour
{
    public string chars = "";
    BMFont mFont;

    public BMFont bmFont
    {
        get
        {
            if (mFont == null) mFont = new BMFont();
            mFont.chars = chars ?? "";
            return mFont;
        }
    }
}

public class BMFont
{
    public string chars = "";
    readonly Dictionary<int, BMGlyph> mGlyphs = new Dictionary<int, BMGlyph>();

    /// <summary>The glyph of a char the font has; null for others unless createIfMissing.</summary>
    public BMGlyph GetGlyph(int index, bool createIfMissing)
    {
        BMGlyph glyph;
        if (mGlyphs.TryGetValue(index, out glyph)) return glyph;
        if (!createIfMissing && chars.IndexOf((char)index) < 0) return null;
        glyph = new BMGlyph { index = index };
        mGlyphs[index] = glyph;
        return glyph;
    }
}

public class BMGlyph
{
    public int index;
}
