// Stand-in for the maker's framework (Hive.AppsFlyer): install tracking, printed only.
using UnityEngine;

namespace Hive.AppsFlyer
{
    public static class AppsFlyer
    {
        public static void Start()
        {
            var settings = AppProfile.Instance.AppsFlyer;
            Debug.Log("AppsFlyer: started (" + settings.DevKey + ", " + settings.AppId + ")");
        }
    }
}
