// Stand-in for 2D Toolkit (tk2dBaseSprite, tk2dSprite): nothing is drawn; the colour and the sprite's name are kept.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private string _spriteName;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    /// <summary>The name of the sprite shown (the host's `show` prints it).</summary>
    public string SpriteName => _spriteName;

    public void SetSprite(string name)
    {
        _spriteName = name;
    }

    public void SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        _spriteName = name;
    }

    /// <summary>The stand-in has no sprite art, so the bounds are empty, at the object's origin.</summary>
    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, Vector3.zero);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}
