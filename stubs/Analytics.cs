// Stand-ins for the analytics plug-ins (GameAnalytics and Google Analytics, not the SDKs): each
// records and prints what it is sent.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        internal static readonly List<string> sent = new List<string>();

        public static void SetCustomId(string customId) { Record("SetCustomId " + customId); }
        public static void NewDesignEvent(string eventName) { Record("Design " + eventName); }
        public static void NewDesignEvent(string eventName, float eventValue) { Record("Design " + eventName + " = " + eventValue); }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
        {
            Record("Business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType + " " + receipt);
        }

        static void Record(string line)
        {
            sent.Add(line);
            Console.WriteLine("[GameAnalytics] " + line);
        }
    }
}

public class GoogleAnalyticsV4
{
    /// <summary>
    /// Always set in this stub; in the plug-in, instance is only set when a GoogleAnalyticsV4
    /// component wakes in a scene.
    /// </summary>
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();
    internal readonly List<string> screens = new List<string>();

    public void LogScreen(string title)
    {
        screens.Add(title);
        Console.WriteLine("[GoogleAnalytics] LogScreen " + title);
    }
}
