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
        public int Score;
    }

    public static class FBHelper
    {
        /// <summary>The submitted scores, by user id.</summary>
        private static readonly Dictionary<string, int> _submitted = new Dictionary<string, int>();

        public static Vector2 DefaultUserPictureSize { get; set; }
        public static int LeadersMaxCount { get; set; }
        public static FBUser User { get; private set; }

        public static void Init(Action<FBEventArgs> callback)
        {
            Debug.Log("FBHelper: initialized, " + (FB.IsLoggedIn ? "logged in" : "not logged in"));
            Done(callback, true);
        }

        /// <summary>Logs in as the local user.</summary>
        public static void Login(Action<FBEventArgs> callback)
        {
            // Login sets the login flag and token directly and succeeds at once, with no login
            // dialog; in the Facebook SDK, FB.IsLoggedIn is read-only and a login runs through
            // FB.LogInWithReadPermissions or FB.LogInWithPublishPermissions.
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
            Debug.Log("FBHelper: logged out");
        }

        public static void LoadUserData(Action<FBEventArgs> callback = null)
        {
            if (FB.IsLoggedIn && User == null)
                User = new FBUser { Id = AccessToken.CurrentAccessToken.UserId };
            Debug.Log("FBHelper: user data " + (User != null ? User.Id : "unavailable"));
            Done(callback, User != null);
        }

        /// <summary>The best submitted scores, at most LeadersMaxCount.</summary>
        public static void LoadLeadersData(Action<FBEventArgs> callback = null)
        {
            var leaders = _submitted.OrderByDescending(s => s.Value).Take(FB.IsLoggedIn ? LeadersMaxCount : 0);
            Debug.Log("FBHelper: leaders: " + string.Join(", ", leaders.Select(s => s.Key + " " + s.Value)));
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
