/// <summary>
/// Byte-backed enum in which Both is 0, Skull is 1 and Zero is 2.
/// </summary>
public enum Obstacle : byte
{
    Skull       = 1,
    Zero        = 2,
    Both        = 0
}
