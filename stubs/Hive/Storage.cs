// Stand-in for the maker's framework (Hive: Storage, IBinarySerializable): binary files under Application.persistentDataPath, each with a backup copy.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

public interface IBinarySerializable
{
    void Serialize(BinaryWriter writer);
    void Deserialize(BinaryReader reader, int version);
}

/// <summary>
/// A file is the object's bytes followed by their SHA-256, written twice (name and name.bak), so a
/// damaged file is detected and the backup read instead.
/// </summary>
public static class Storage
{
    private const string BackupSuffix = ".bak";
    private const int HashSize = 32;

    private static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    public static bool FileExists(string name)
    {
        return File.Exists(PathOf(name)) || File.Exists(PathOf(name) + BackupSuffix);
    }

    public static void Delete(string name)
    {
        File.Delete(PathOf(name));
        File.Delete(PathOf(name) + BackupSuffix);
    }

    public static void SaveBinary(string name, IBinarySerializable obj)
    {
        var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream))
            obj.Serialize(writer);
        var data = stream.ToArray();
        var bytes = data.Concat(SHA256.HashData(data)).ToArray();
        File.WriteAllBytes(PathOf(name), bytes);
        File.WriteAllBytes(PathOf(name) + BackupSuffix, bytes);
    }

    /// <summary>
    /// Reads the file into obj; if that fails (onError gets why), reads the backup and restores the
    /// file from it (onBackupError gets why it failed too). False when neither could be read.
    /// </summary>
    public static bool LoadBinary(string name, IBinarySerializable obj, Action<Exception> onError, Action<Exception> onBackupError)
    {
        try
        {
            Read(PathOf(name), obj);
            return true;
        }
        catch (Exception e)
        {
            onError(e);
        }
        try
        {
            Read(PathOf(name) + BackupSuffix, obj);
            File.Copy(PathOf(name) + BackupSuffix, PathOf(name), true);
            return true;
        }
        catch (Exception e)
        {
            onBackupError(e);
        }
        return false;
    }

    private static void Read(string path, IBinarySerializable obj)
    {
        var bytes = File.ReadAllBytes(path);
        var length = bytes.Length - HashSize;
        if (length < 0 || !SHA256.HashData(bytes.AsSpan(0, length)).SequenceEqual(bytes.Skip(length)))
            throw new InvalidDataException("Damaged file: " + path);
        using (var reader = new BinaryReader(new MemoryStream(bytes, 0, length)))
            obj.Deserialize(reader, -1);
    }
}
