// Stand-in for the Facebook SDK (not the SDK): FB.Init makes FB.IsInitialized true, app events are
// recorded and printed, and the invite dialog cannot open here, so it answers cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result);

    public interface IAppInviteResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    class AppInviteResult : IAppInviteResult
    {
        public bool Cancelled { get { return true; } }
        public string Error { get { return null; } }
    }

    public static class FB
    {
        internal static readonly List<string> appEvents = new List<string>();

        public static bool IsInitialized { get; private set; }

        internal static void Reset()
        {
            IsInitialized = false;
            appEvents.Clear();
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            // onInitComplete runs before Init returns here; the SDK calls it once initialization
            // finishes.
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Console.WriteLine("[Facebook] ActivateApp"); }

        /// <summary>
        /// Works before Init here; the SDK throws when FB.Init has not been called.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var pairs = new List<string>();
            if (parameters != null) foreach (KeyValuePair<string, object> pair in parameters) pairs.Add(pair.Key + "=" + pair.Value);
            string line = logEvent + " " + valueToSum + " {" + string.Join(", ", pairs) + "}";
            appEvents.Add(line);
            Console.WriteLine("[Facebook] AppEvent " + line);
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Console.WriteLine("[Facebook] AppInvite " + appLinkUrl + ": no dialog can open here");
                callback?.Invoke(new AppInviteResult());
            }
        }
    }
}
