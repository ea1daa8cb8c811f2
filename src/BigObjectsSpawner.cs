using System.IO;

/// <summary>
/// A cell of the level where big objects (crystals, big zeros and skulls) may appear; the object
/// takes it as its bottom-left cell. Stored in the level record as two 16-bit ints, W then H.
/// </summary>
public class BigObjectsSpawner
{
    public short W;
    public short H;

    public BigObjectsSpawner(BinaryReader reader)
    {
        W = reader.ReadInt16();
        H = reader.ReadInt16();
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(W);
        writer.Write(H);
    }
}
