// Stand-in for the maker's framework (Hive.Ads: Appodeal): no ads are shown; each counts as loaded once started and as watched at once.
using System.Collections.Generic;
using UnityEngine;

namespace Hive.Ads
{
    public enum AppodealAdType
    {
        Interstitial,
        RewardedVideo
    }

    public class AppodealResult
    {
        public bool Watched;
    }

    public delegate void AppodealAdHandler(AppodealAdType sender, AppodealResult result);

    public static class Appodeal
    {
        private static readonly HashSet<AppodealAdType> _loaded = new HashSet<AppodealAdType>();

        /// <summary>Starts with the AppProfile's flags: a disabled interstitial never loads; the banner shows if enabled.</summary>
        public static void Start()
        {
            var settings = AppProfile.Instance.Appodeal;
            _loaded.Clear();
            _loaded.Add(AppodealAdType.RewardedVideo);
            if (settings.EnableInterstitial)
                _loaded.Add(AppodealAdType.Interstitial);
            Debug.Log("Appodeal: started (" + settings.AppKey + "), interstitial " + (settings.EnableInterstitial ? "on" : "off")
                + ", banner " + (settings.EnableBanner ? "shown" : "off"));
        }

        public static bool IsLoaded(AppodealAdType type)
        {
            return _loaded.Contains(type);
        }

        public static void ShowAd(AppodealAdType type, AppodealAdHandler callback)
        {
            var shown = IsLoaded(type);
            Debug.Log("Appodeal: show " + type + (shown ? " -> watched" : " -> not loaded"));
            callback(type, new AppodealResult { Watched = shown });
        }
    }
}
