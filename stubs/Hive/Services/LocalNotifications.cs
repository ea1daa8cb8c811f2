// Stand-in for the maker's framework (Hive: LocalNotifications): scheduled notifications kept in memory and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hive
{
    public static class LocalNotifications
    {
        private static readonly HashSet<string> _scheduled = new HashSet<string>();

        public static void Schedule(string id, string text, DateTime fireTime)
        {
            _scheduled.Add(id);
            Debug.Log("LocalNotifications: " + id + " at " + fireTime.ToString("u") + ": " + text);
        }

        public static void CancelAll()
        {
            Debug.Log("LocalNotifications: cancel all (" + _scheduled.Count + ")");
            _scheduled.Clear();
        }

        public static void RequestPermissions()
        {
            Debug.Log("LocalNotifications: permissions requested");
        }
    }
}
