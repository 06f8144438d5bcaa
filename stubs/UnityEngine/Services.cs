// Stand-in for the Unity engine (not Unity itself): UnityEngine.Analytics, which records and prints
// what it is sent, and UnityEngine.SocialPlatforms.Social, which hands on to the active platform.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        internal static readonly List<string> sent = new List<string>();

        public static AnalyticsResult SetUserId(string userId) { return Record("SetUserId " + userId); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var pairs = new List<string>();
            foreach (KeyValuePair<string, object> pair in eventData) pairs.Add(pair.Key + "=" + pair.Value);
            return Record("CustomEvent " + customEventName + " {" + string.Join(", ", pairs) + "}");
        }

        /// <summary>
        /// Every call only records and prints the line and returns Ok, and nothing reaches Unity's
        /// analytics service, whose calls can also report failures.
        /// </summary>
        static AnalyticsResult Record(string line)
        {
            sent.Add(line);
            Console.WriteLine("[Analytics] " + line);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
