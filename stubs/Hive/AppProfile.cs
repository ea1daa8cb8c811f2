// Stand-in for the maker's framework (Hive: AppProfile, AppProfileExtension): the app's ids and settings, read from Resources/AppProfile.json of the game's data.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class AppProfile
{
    private const string FilePath = "Resources/AppProfile.json";
    private static AppProfile _instance;

    [Serializable]
    public class AppodealSettings
    {
        public string AppKey;
        public bool EnableBanner;
        public bool EnableInterstitial;
    }

    [Serializable]
    public class AppsFlyerSettings
    {
        public string DevKey;
        public string AppId;
    }

    public string BundleId;
    public string ProductName;
    public string ProductVersion;
    public string ReviewPageUrl;
    public AppodealSettings Appodeal = new AppodealSettings();
    public AppsFlyerSettings AppsFlyer = new AppsFlyerSettings();

    public static AppProfile Instance
    {
        get
        {
            if (_instance == null)
            {
                var json = File.ReadAllText(Path.Combine(Engine.DataRoot, FilePath));
                _instance = JsonSerializer.Deserialize<AppProfile>(json, new JsonSerializerOptions { IncludeFields = true });
            }
            return _instance;
        }
    }

    public string GetApplicationReviewPageUrl()
    {
        return ReviewPageUrl;
    }
}

namespace Hive
{
    /// <summary>Settings a module adds to the app profile (a subclass holds them).</summary>
    [Serializable]
    public abstract class AppProfileExtension
    {
    }
}
