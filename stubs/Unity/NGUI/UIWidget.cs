// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture): plain holders of the values
// the game sets and reads (text, pivot, colour, font, sprite name, material). Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
}

public class UISprite : UIWidget
{
    public string spriteName = "";

    /// <summary>Sizes the sprite to its pixels in NGUI; nothing to size here.</summary>
    public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
    Material _material;

    /// <summary>As in NGUI, a texture without a material set makes its own.</summary>
    public Material material
    {
        get { return _material ?? (_material = new Material(Shader.Find("Unlit/Transparent Colored"))); }
        set { _material = value; }
    }
}
