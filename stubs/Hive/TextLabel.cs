// Stand-in for the maker's framework (Hive: TextLabel): a text label's text, colour and size, kept for the host's `show`.
using UnityEngine;

public class TextLabel : MonoBehaviour
{
    [SerializeField] private string _text = "";
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _fontSize = 40;

    public string Text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }

    public Color Color
    {
        get { return _color; }
        set { _color = value; }
    }

    public int FontSize
    {
        get { return _fontSize; }
        set { _fontSize = value; }
    }

    /// <summary>Shown: active and not faded out.</summary>
    public bool Visible => gameObject.activeInHierarchy && _color.a > 0f;
}
