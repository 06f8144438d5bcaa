// Stand-in for the Google Play Games plug-in (not the plug-in) and its sign-in service. This machine
// has no Google account, so every sign-in answers false. The platform takes its client from
// src/GooglePlayGames/PlayGamesClientFactory.cs.
using System;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        /// <summary>
        /// Always prints here; the plug-in prints debug lines only when
        /// PlayGamesPlatform.DebugLogEnabled is set.
        /// </summary>
        public static void d(string msg) { Console.WriteLine(" *** [Play Games Plugin] DEBUG: " + msg); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback, bool silent);
        bool IsAuthenticated();
        void SignOut();
        void ShowAchievementsUI();
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback, bool silent) { callback(false); }
        public bool IsAuthenticated() { return false; }
        public void SignOut() { }
        public void ShowAchievementsUI() { }
    }
}

namespace GooglePlayGames.Android
{
    /// <summary>The device's sign-in service: no account to sign in with here.</summary>
    public class AndroidClient
    {
        internal bool SignIn(bool silent)
        {
            Console.WriteLine("Google Play Games: no Google account on this device, sign-in refused");
            return false;
        }
    }
}

namespace GooglePlayGames.Native
{
    using GooglePlayGames.Android;

    public class NativeClient : IPlayGamesClient
    {
        readonly AndroidClient mClient;
        bool mAuthenticated;

        public NativeClient(PlayGamesClientConfiguration configuration, AndroidClient client) { mClient = client; }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            mAuthenticated = mClient.SignIn(silent);
            callback(mAuthenticated);
        }

        public bool IsAuthenticated() { return mAuthenticated; }
        public void SignOut() { mAuthenticated = false; }
        public void ShowAchievementsUI() { Console.WriteLine("Google Play Games: achievements need a signed-in player"); }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform sInstance;
        readonly IPlayGamesClient mClient = PlayGamesClientFactory.GetPlatformPlayGamesClient(PlayGamesClientConfiguration.DefaultConfiguration);

        public static PlayGamesPlatform Instance { get { return sInstance ?? (sInstance = new PlayGamesPlatform()); } }

        internal static void Reset()
        {
            sInstance = null;
            Social.Active = null;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// The platform is its own local user here; in the plug-in localUser is a separate
        /// PlayGamesLocalUser.
        /// </summary>
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return mClient.IsAuthenticated(); } }
        public void Authenticate(Action<bool> callback) { mClient.Authenticate(callback, false); }
        public void SignOut() { mClient.SignOut(); }
        public void ShowAchievementsUI() { mClient.ShowAchievementsUI(); }
    }
}
