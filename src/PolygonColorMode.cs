/// <summary>
/// Two-value enum in which Mesh is 0 and Material is 1.
/// </summary>
public enum PolygonColorMode
{
	Mesh,
	Material
}
