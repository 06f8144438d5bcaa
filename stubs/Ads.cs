// Stand-in for the Supersonic rewarded-video SDK (not the SDK): after start it has a blank video
// ready, which plays at once and rewards.
using System;

public class SupersonicPlacement
{
    public string placementName;
    public string rewardName = "hint";
    public int rewardAmount = 1;
}

public static class SupersonicEvents
{
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;

    internal static void Reset()
    {
        onRewardedVideoAdRewardedEvent = null;
        Supersonic.Agent.mStarted = false;
    }

    internal static void Rewarded(SupersonicPlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
}

public class Supersonic
{
    public static readonly Supersonic Agent = new Supersonic();
    internal bool mStarted;

    public void start() { mStarted = true; }

    public void initRewardedVideo(string appKey, string userId) { Console.WriteLine("[Supersonic] rewarded video for " + appKey); }

    /// <summary>
    /// Here start alone makes a video available, while the real SDK answers by whether an ad has
    /// loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() { return mStarted; }

    public void showRewardedVideo(string placementName)
    {
        Console.WriteLine("[Supersonic] blank video played: " + placementName);
        SupersonicEvents.Rewarded(new SupersonicPlacement { placementName = placementName });
    }
}
