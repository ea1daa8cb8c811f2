/*
 * Holds one level's settings: move count, target, spawn rates, limits and dead zones for zero and
 * skull obstacles, dice level rates, crystal rates, big-object spawners and the skull protection
 * type. It reads and writes them as a versioned binary record. Serialize always writes the VERSION
 * layout. Deserialize reads the version stored in the stream and skips or leaves default any
 * fields that older layouts lack.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class Level : IBinarySerializable
{
    /// <summary>
    /// Deserialize branches on this number: OneObstacle is present from 2, only version 3 carries
    /// five extra Int32 values, and SkullsType is present from 5.
    /// </summary>
    public const int VERSION = 5;

    public int Moves = 30;
    public int Target = 10;

    public float ZeroRate = 0.1f;
    public int ZeroLimit = 5;

    public float SkullRate = 0.1f;
    public int SkullLimit = 2;

    public float ZeroBigRate = 0.1f;
    public int ZeroBigLimit = 1;

    public float SkullBigRate = 0.1f;
    public int SkullBigLimit = 1;

    public int SkullValue = 15;
    public int SkullBigValue = 20;

    public float LvlFiveDicesRate = 0.05f;
    public float LvlFourDicesRate = 0.15f;
    public float LvlThreeDicesRate = 0.25f;
    public float LvlTwoDicesRate = 0.25f;

    public float CrystalBigRate;
    public float CrystalHugeRate;

    public int ZeroDeadZone;
    public int SkullDeadZone;
    public int ZeroBigDeadZone;
    public int SkullBigDeadZone;

    public bool OneObstacle;

    public List<BigObjectsSpawner> BigObjectsSpawners;

    public Protection.Types SkullsType = Protection.Types.Ice;

    public Level()
    {
        // The capacity of 8 only preallocates and does not cap the number of spawners.
        BigObjectsSpawners = new List<BigObjectsSpawner>(8);
    }

    public Level(BinaryReader reader) : this()
    {
        Deserialize(reader);
    }

    /// <summary>
    /// The version argument is replaced by the number read from the stream, which decides the
    /// optional fields.
    /// </summary>
    public void Deserialize(BinaryReader reader, int version = -1)
    {
        version = reader.ReadInt32();
        Moves = reader.ReadInt32();
        Target = reader.ReadInt32();

        // Spawners are appended to the existing list rather than replacing it. The reader
        // constructor starts from an empty list.
        var bigObjectsCount = reader.ReadInt32();
        for (int i = 0; i < bigObjectsCount; i++)
            BigObjectsSpawners.Add(new BigObjectsSpawner(reader));

        SkullValue = reader.ReadInt32();
        SkullBigValue = reader.ReadInt32();

        LvlFiveDicesRate = reader.ReadSingle();
        LvlFourDicesRate = reader.ReadSingle();
        LvlThreeDicesRate = reader.ReadSingle();
        LvlTwoDicesRate = reader.ReadSingle();

        CrystalBigRate = reader.ReadSingle();
        CrystalHugeRate = reader.ReadSingle();

        ZeroRate = reader.ReadSingle();
        ZeroDeadZone = reader.ReadInt32();
        ZeroLimit = reader.ReadInt32();

        SkullRate = reader.ReadSingle();
        SkullDeadZone = reader.ReadInt32();
        SkullLimit = reader.ReadInt32();

        ZeroBigRate = reader.ReadSingle();
        ZeroBigDeadZone = reader.ReadInt32();
        ZeroBigLimit = reader.ReadInt32();

        SkullBigRate = reader.ReadSingle();
        SkullBigDeadZone = reader.ReadInt32();
        SkullBigLimit = reader.ReadInt32();

        // Older records keep the field defaults: OneObstacle false, and SkullsType Ice when the
        // version is 4 or lower.
        if (version > 1)
            OneObstacle = reader.ReadBoolean();

        // Only version 3 stores five extra Int32 values, which are read and discarded to keep the
        // stream aligned.
        if (version == 3)
            for (int i = 0; i < 5; i++)
                reader.ReadInt32();

        if (version > 4)
            SkullsType = (Protection.Types)reader.ReadInt32();
    }

    /// <summary>
    /// Field order must mirror Deserialize exactly, since the reader relies on position alone.
    /// VERSION goes first so a reader can choose the layout.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(VERSION);
        writer.Write(Moves);
        writer.Write(Target);

        writer.Write(BigObjectsSpawners.Count);
        for (int i = 0; i < BigObjectsSpawners.Count; i++)
            BigObjectsSpawners[i].Serialize(writer);

        writer.Write(SkullValue);
        writer.Write(SkullBigValue);

        writer.Write(LvlFiveDicesRate);
        writer.Write(LvlFourDicesRate);
        writer.Write(LvlThreeDicesRate);
        writer.Write(LvlTwoDicesRate);

        writer.Write(CrystalBigRate);
        writer.Write(CrystalHugeRate);

        writer.Write(ZeroRate);
        writer.Write(ZeroDeadZone);
        writer.Write(ZeroLimit);

        writer.Write(SkullRate);
        writer.Write(SkullDeadZone);
        writer.Write(SkullLimit);

        writer.Write(ZeroBigRate);
        writer.Write(ZeroBigDeadZone);
        writer.Write(ZeroBigLimit);

        writer.Write(SkullBigRate);
        writer.Write(SkullBigDeadZone);
        writer.Write(SkullBigLimit);

        writer.Write(OneObstacle);

        writer.Write((int)SkullsType);
    }
}
