// Stand-in for the maker's framework (Hive.GameCenter): leaderboards and achievements kept in memory; the "native" side's scores are kept in GameCenter.json under Application.persistentDataPath, apart from the player's save, as the device's account outlives the app's data.
using System;
using System.Collections.Generic;
using System.IO;
using Hive.Unity;
using UnityEngine;

namespace Hive.GameCenter
{
    public enum DataSource
    {
        Native
    }

    public class GcLeaderboard
    {
        public GcLeaderboard(string identifier, long score)
        {
            Identifier = identifier;
            Score = score;
        }

        public string Identifier { get; }
        public long Score { get; internal set; }
    }

    /// <summary>Progress from min to max; it only rises.</summary>
    public class Achievement
    {
        private readonly int _min;
        private readonly int _max;
        private int _value;

        public Achievement(string identifier, string googlePlayId, int minValue, int maxValue)
        {
            Identifier = identifier;
            _min = minValue;
            _max = maxValue;
            _value = minValue;
        }

        public string Identifier { get; }

        public int Value
        {
            get { return _value; }
            set
            {
                value = Math.Min(Math.Max(value, _min), _max);
                if (value <= _value)
                    return;
                _value = value;
                // The stub only logs the completion, where Game Center's showsCompletionBanner
                // setting shows a banner on the device.
                if (value == _max && GameCenter.ShowsCompletionBanner)
                    Debug.Log("GameCenter: achievement " + Identifier + " completed");
            }
        }

        public override string ToString()
        {
            return Identifier + " " + _value + "/" + _max;
        }
    }

    public static class GameCenter
    {
        /// <summary>Scores on the "native" side, by leaderboard id.</summary>
        private static readonly SavedData _nativeScores = new SavedData();

        private static string NativeFile => Path.Combine(UnityEngine.Application.persistentDataPath, "GameCenter.json");

        public static List<GcLeaderboard> Leaderboards { get; } = new List<GcLeaderboard>();
        public static List<Achievement> Achievements { get; } = new List<Achievement>();
        public static bool ShowsCompletionBanner { get; set; }

        public static event Action<GcLeaderboard, DataSource> LeaderboardChanged;

        public static void Start()
        {
            // The stub only logs and signs no one in, unlike Apple's Game Center, where the local
            // player must be authenticated before scores or achievements are reported.
            Debug.Log("GameCenter: signed in (local player), " + Leaderboards.Count + " leaderboards, " + Achievements.Count + " achievements");
        }

        /// <summary>A native score ahead of the local one is taken (LeaderboardChanged, Native); otherwise the local one is reported.</summary>
        public static void Synchronize()
        {
            _nativeScores.Read(NativeFile);
            foreach (var leaderboard in Leaderboards)
            {
                long native = _nativeScores.Get(leaderboard.Identifier, long.MinValue);
                if (native > leaderboard.Score)
                {
                    leaderboard.Score = native;
                    Debug.Log("GameCenter: leaderboard " + leaderboard.Identifier + " synced to " + native);
                    if (LeaderboardChanged != null)
                        LeaderboardChanged(leaderboard, DataSource.Native);
                }
                else
                {
                    _nativeScores.Set(leaderboard.Identifier, leaderboard.Score);
                    Debug.Log("GameCenter: leaderboard " + leaderboard.Identifier + " score " + leaderboard.Score + " reported");
                }
            }
            _nativeScores.Write(NativeFile);
        }

        public static void ShowLeaderboards()
        {
            Debug.Log("GameCenter: leaderboards: " + string.Join(", ", Leaderboards.ConvertAll(l => l.Identifier + " " + l.Score)));
        }

        public static void ShowAchievements()
        {
            Debug.Log("GameCenter: achievements: " + string.Join(", ", Achievements.ConvertAll(a => a.ToString())));
        }
    }
}
