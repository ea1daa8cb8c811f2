/// <summary>
/// Lists the bundle kinds; None is -1, so Super25 is 0.
/// </summary>
public enum BundleType
{
    None = -1,
    Super25,
    Super45,
    Super60,
    Mega40,
    Mega60,
    StarterPack
}
