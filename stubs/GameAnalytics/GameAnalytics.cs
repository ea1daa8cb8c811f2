// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): each event is printed as one line, nothing is sent.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void Start()
        {
            Debug.Log("GameAnalytics: start");
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics: design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics: design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Debug.Log(string.Format("GameAnalytics: business {0} {1} {2}:{3} ({4})", amount, currency, itemType, itemId, cartType));
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression, int score)
        {
            Debug.Log(string.Format("GameAnalytics: progression {0} {1} {2}", status, progression, score));
        }
    }
}
