/*
 * Chooses the Play Games client implementation. Inside the Unity editor it returns a DummyClient.
 * On any other runtime it builds an AndroidClient, wraps it in a NativeClient together with the
 * given configuration, and returns that wrapper.
 */
using GooglePlayGames.OurUtils;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using GooglePlayGames.Android;

namespace GooglePlayGames
{
    class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
        {
            if (Application.isEditor)
            {
                Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }
            else
            {
                Logger.d("Creating Android IPlayGamesClient Client");
                AndroidClient client = new AndroidClient();
                NativeClient nputil = new NativeClient(config, client);
                return nputil;
            }
        }
    }
}
