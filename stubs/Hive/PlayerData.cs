// Stand-in for the maker's framework (Hive.Unity: PlayerData, Cached*): the player's named values, saved as JSON under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Hive.Unity
{
    /// <summary>Named values (a flat JSON object keyed by dotted paths), in memory until saved.</summary>
    public sealed class SavedData
    {
        private JsonObject _values = new JsonObject();

        public bool OptBooleanFromPath(string path, bool fallback)
        {
            return Get(path, fallback);
        }

        public void SetBooleanToPath(string path, bool value)
        {
            Set(path, value);
        }

        internal T Get<T>(string path, T fallback)
        {
            return _values.TryGetPropertyValue(path, out var node) && node != null ? node.GetValue<T>() : fallback;
        }

        internal void Set<T>(string path, T value)
        {
            _values[path] = JsonValue.Create(value);
        }

        internal void Read(string file)
        {
            _values = new JsonObject();
            if (!File.Exists(file))
                return;
            try
            {
                _values = JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new JsonObject();
            }
            catch (JsonException e)
            {
                Debug.LogError("Player data unreadable, starting afresh: " + e.Message);
            }
        }

        internal void Write(string file)
        {
            File.WriteAllText(file, _values.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    /// <summary>The player's saved data; a game subclass adds its values as Cached* fields.</summary>
    public abstract class PlayerData
    {
        private const string FileName = "PlayerData.json";
        private static readonly Dictionary<Type, PlayerData> _instances = new Dictionary<Type, PlayerData>();

        /// <summary>The store that every Cached* value reads and writes.</summary>
        internal static readonly SavedData Store = new SavedData();

        public static T GetInstance<T>() where T : PlayerData, new()
        {
            if (!_instances.TryGetValue(typeof(T), out var instance))
                _instances[typeof(T)] = instance = new T();
            return (T)instance;
        }

        public SavedData Data => Store;

        /// <summary>Saved; setting it also (un)mutes the SoundManager.</summary>
        public bool MusicEnabled
        {
            get { return Store.Get("Settings.Music", true); }
            set
            {
                Store.Set("Settings.Music", value);
                SoundManager.Instance.MuteMusic = !value;
            }
        }

        public bool SfxEnabled
        {
            get { return Store.Get("Settings.Sfx", true); }
            set
            {
                Store.Set("Settings.Sfx", value);
                SoundManager.Instance.MuteSfx = !value;
            }
        }

        private static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, FileName);

        /// <summary>Reads the saved file (none: every value at its default).</summary>
        public void Load()
        {
            Store.Read(FilePath);
        }

        public void Save()
        {
            Store.Write(FilePath);
        }
    }

    /// <summary>A named value of the player's data with its default.</summary>
    public abstract class CachedValue<T>
    {
        private readonly string _name;
        private readonly T _default;

        protected CachedValue(string name, T defaultValue)
        {
            _name = name;
            _default = defaultValue;
        }

        public T GetValue()
        {
            return PlayerData.Store.Get(_name, _default);
        }

        public void SetValue(T value)
        {
            PlayerData.Store.Set(_name, value);
        }
    }

    public sealed class CachedInt32 : CachedValue<int>
    {
        public CachedInt32(string name, int defaultValue = 0) : base(name, defaultValue)
        {
        }
    }

    public sealed class CachedInt64 : CachedValue<long>
    {
        public CachedInt64(string name, long defaultValue = 0) : base(name, defaultValue)
        {
        }
    }

    public sealed class CachedBoolean : CachedValue<bool>
    {
        public CachedBoolean(string name, bool defaultValue = false) : base(name, defaultValue)
        {
        }
    }

    /// <summary>A date kept as ticks.</summary>
    public sealed class CachedDateTime
    {
        private readonly CachedInt64 _ticks;

        public CachedDateTime(string name, DateTime defaultValue)
        {
            _ticks = new CachedInt64(name, defaultValue.Ticks);
        }

        public DateTime GetValue(DateTimeKind kind)
        {
            return new DateTime(_ticks.GetValue(), kind);
        }

        public void SetValue(DateTime value)
        {
            _ticks.SetValue(value.Ticks);
        }
    }
}
