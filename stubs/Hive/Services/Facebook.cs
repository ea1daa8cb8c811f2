// Stand-in for the maker's framework (Hive: FBHelper, FBEventArgs): Facebook login as a local user, user and leaders data and scores kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

namespace Hive
{
    public class FBEventArgs : EventArgs
    {
        public bool Succeeded;
    }

    public class FBUser
    {
        public string Id;
        public string Name;
        public int Score;
    }

    public static class FBHelper
    {
        private static readonly Dictionary<string, int> _submitted = new Dictionary<string, int>();

        public static Vector2 DefaultUserPictureSize { get; set; }
        public static int LeadersMaxCount { get; set; }
        public static FBUser User { get; private set; }
        private static readonly List<FBUser> Leaders = new List<FBUser>();

        public static void Init(Action<FBEventArgs> callback)
        {
            Debug.Log("FBHelper: initialized, " + (FB.IsLoggedIn ? "logged in" : "not logged in"));
            Done(callback, true);
        }

        /// <summary>Logs in as the local user.</summary>
        public static void Login(Action<FBEventArgs> callback)
        {
            FB.IsLoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken { UserId = "local-user" };
            Debug.Log("FBHelper: logged in as local-user");
            Done(callback, true);
        }

        public static void Logout()
        {
            FB.IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            User = null;
            Leaders.Clear();
            Debug.Log("FBHelper: logged out");
        }

        public static void LoadUserData(Action<FBEventArgs> callback = null)
        {
            if (FB.IsLoggedIn && User == null)
                User = new FBUser { Id = AccessToken.CurrentAccessToken.UserId, Name = "Local User" };
            Debug.Log("FBHelper: user data " + (User != null ? User.Name : "unavailable"));
            Done(callback, User != null);
        }

        /// <summary>The best submitted scores, at most LeadersMaxCount.</summary>
        public static void LoadLeadersData(Action<FBEventArgs> callback = null)
        {
            Leaders.Clear();
            if (FB.IsLoggedIn)
            {
                Leaders.AddRange(_submitted.OrderByDescending(s => s.Value).Take(LeadersMaxCount)
                    .Select(s => new FBUser { Id = s.Key, Name = s.Key, Score = s.Value }));
            }
            Debug.Log("FBHelper: leaders: " + string.Join(", ", Leaders.Select(l => l.Name + " " + l.Score)));
            Done(callback, FB.IsLoggedIn);
        }

        public static void SubmitUserScore()
        {
            if (!FB.IsLoggedIn || User == null)
                return;
            _submitted[User.Id] = User.Score;
            Debug.Log("FBHelper: score " + User.Score + " submitted");
        }

        private static void Done(Action<FBEventArgs> callback, bool succeeded)
        {
            if (callback != null)
                callback(new FBEventArgs { Succeeded = succeeded });
        }
    }
}
