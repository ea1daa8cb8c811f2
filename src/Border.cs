/// <summary>
/// The edge of a Scroll's borders that the panel has reached.
/// </summary>
public enum Border
{
    Top,
    Bottom,
    Left,
    Right
}

public delegate void BorderReachedHandler(Scroll scroll, Border border);
