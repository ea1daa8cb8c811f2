/// <summary>
/// Holds Credits and a Boosters int array; a default Reward has 0 and null.
/// </summary>
public struct Reward
{
    public int Credits;
    public int[] Boosters;
}
