/*
 * Holds the state of the current game run, saves it together with the board into one binary file
 * and restores it. This state is score, moves, continues, the cooldowns for zero and skull
 * obstacles, the turns left until the UFO, and counters that are mirrored into achievements. Load
 * creates the static Instance around a board and fills it from the file when one exists. Serialize
 * writes a version number, the board, then the fields in a fixed order. Deserialize reads them
 * back, skipping or defaulting fields that older versions lack. The Scores and Moves setters raise
 * change events, and the four counter setters push each new value to an achievement.
 */
using System;
using System.IO;
using GameAnalyticsSDK;
using UnityEngine;

public class GameSession : IBinarySerializable
{
    /// <summary>
    /// Written first in every save; Deserialize branches on the stored number to know which fields
    /// exist, so a layout change needs both a new value here and a matching branch there.
    /// </summary>
    public const int VERSION = 7;
    public const string FILE_NAME = "session.dat";

    public static GameSession Instance;

    public event Action<int> OnScoresChanged;

    private int _scores;
    public int Scores
    {
        get { return _scores; }
        set
        {
            _scores = value;
            if (OnScoresChanged != null) OnScoresChanged(value);
        }
    }

    public event Action<int> OnMovesChanged;

    private int _moves;
    public int Moves
    {
        get { return _moves; }
        set
        {
            _moves = value;
            if (OnMovesChanged != null) OnMovesChanged(value);
        }
    }

    public int ContinuesUsed;
    public bool VideoContinueUsed;

    /// <summary>
    /// Spawner takes ZeroRest and SkullRest by ref and resets them to the level's dead zone after a
    /// spawn; while one is above zero, that obstacle cannot spawn.
    /// </summary>
    public int ZeroRest;
    public int SkullRest;
    public int ZeroBigRest;
    public int SkullBigRest;
    /// <summary>
    /// Keeps this default of 35 when a save older than version 6 is loaded, since those saves don't
    /// store it.
    /// </summary>
    public int MovesToUfo = 35;

    private int _fiveDiceCreated;
    public int FiveDiceCreated
    {
        get { return _fiveDiceCreated; }
        set
        {
            _fiveDiceCreated = value;
            Achievements.DiceCreator.Value = value;
        }
    }

    private int _zerosDrodded;
    public int ZerosDropped
    {
        get { return _zerosDrodded; }
        set
        {
            _zerosDrodded = value;
            Achievements.Avalanche.Value = value;
        }
    }

    private int _skullsDropped;
    public int SkullsDropped
    {
        get { return _skullsDropped; }
        set
        {
            _skullsDropped = value;
            Achievements.SkullHunter.Value = value;
        }
    }

    private int _iceBreaked;
    public int IceBreaked
    {
        get { return _iceBreaked; }
        set
        {
            _iceBreaked = value;
            Achievements.IceBreaker.Value = value;
        }
    }

    Board _board;

    public GameSession(Board board)
    {
        _board = board;
    }

    public void Save()
    {
        Storage.SaveBinary(FILE_NAME, this);
    }

    public static bool Load(Board board)
    {
        // Instance is replaced even when no file exists, so callers always get a fresh session,
        // and false means nothing was restored.
        Instance = new GameSession(board);

        if (Storage.FileExists(FILE_NAME))
        {
            return Instance.LoadFromSave(FILE_NAME);
        }


        return false;
    }

    private bool LoadFromSave(string fname)
    {
        // Failures from both load attempts are only logged; the returned flag comes from Storage
        // and reports whether loading succeeded.
        return Storage.LoadBinary(fname, Instance,
                exFirst => LogLoadingError(fname, exFirst),
                exBackup => LogLoadingError(fname, exBackup));
    }

    private void LogLoadingError(string fname, Exception exception)
    {
        Debug.LogErrorFormat("Loading '{0}' can't be done: {1}", fname, exception);
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(VERSION);

        _board.Serialize(writer);

        writer.Write(Scores);
        writer.Write(Moves);
        writer.Write(ContinuesUsed);
        writer.Write(VideoContinueUsed);

        writer.Write(ZeroRest);
        writer.Write(SkullRest);
        writer.Write(ZeroBigRest);
        writer.Write(SkullBigRest);

        writer.Write(MovesToUfo);

        writer.Write(FiveDiceCreated);
        writer.Write(IceBreaked);
        writer.Write(ZerosDropped);
        writer.Write(SkullsDropped);
    }

    public void Deserialize(BinaryReader reader, int version = -1)
    {
        // The version argument is overwritten by the number stored at the start of the stream,
        // which Serialize writes first.
        version = reader.ReadInt32();

        _board.Deserialize(reader, version);

        // Assigning through the properties fires OnScoresChanged and OnMovesChanged during
        // loading, and the counters below push their values to achievements.
        Scores = reader.ReadInt32();
        Moves = reader.ReadInt32();
        ContinuesUsed = reader.ReadInt32();
        VideoContinueUsed = reader.ReadBoolean();

        // Version 2 saves hold an extra boolean at this position, which is read and discarded.
        if (version == 2) reader.ReadBoolean();

        if (version > 3)
        {
            // Version 4 saves hold an extra int before the rest counters; saves of version 3 and
            // older have no rest counters, so those stay 0.
            if (version == 4) reader.ReadInt32();
            ZeroRest = reader.ReadInt32();
            SkullRest = reader.ReadInt32();
            ZeroBigRest = reader.ReadInt32();
            SkullBigRest = reader.ReadInt32();

        }

        if (version > 5) MovesToUfo = reader.ReadInt32();

        // Saves older than version 7 leave the achievement counters at 0.
        if (version > 6)
        {
            FiveDiceCreated = reader.ReadInt32();
            IceBreaked = reader.ReadInt32();
            ZerosDropped = reader.ReadInt32();
            SkullsDropped = reader.ReadInt32();
        }
    }
}
