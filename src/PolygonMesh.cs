using UnityEngine;

/// <summary>
/// A flat polygon shape (the background rocks) tinted as a whole, through its mesh colour or its
/// material as ColorMode says.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class PolygonMesh : MonoBehaviour
{
	public PolygonColorMode ColorMode;

	[SerializeField]
	private Color _color = Color.white;

	public Color Color
	{
		set
		{
			_color = value;
			if (ColorMode == PolygonColorMode.Material)
				GetComponent<MeshRenderer>().material.color = value;
		}
	}
}
