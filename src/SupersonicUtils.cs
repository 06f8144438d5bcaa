/*
 * Wraps the Supersonic rewarded-video SDK. Initialize must run first: it subscribes to the reward
 * event and starts the SDK. A reward raises the watched count, saves, and passes the reward amount
 * on in event_rewardVideoFinished.
 */
using UnityEngine;

/// <summary>
/// Rewarded videos. A watched video counts in numOfRewardedVideoWatched and raises
/// event_rewardVideoFinished.
/// </summary>
public class SupersonicUtils : Singleton<SupersonicUtils>
{
    private bool mInitialized;

    protected SupersonicUtils()
    {
    }

    public void Initialize()
    {
        // The flag is set on the first call, so a repeated call doesn't subscribe the handler
        // twice.
        if (!mInitialized)
        {
            mInitialized = true;
            SupersonicEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewarded;
            Supersonic.Agent.start();
            Supersonic.Agent.initRewardedVideo(AppConfigurationScript.SUPERSONIC_APP_ID, SystemInfo.deviceUniqueIdentifier);
        }
    }

    public bool IsVideoReady()
    {
        return Supersonic.Agent.isRewardedVideoAvailable();
    }

    public void ShowVideo(bool afterDLC)
    {
        // afterDLC selects which of the two placements is shown.
        Supersonic.Agent.showRewardedVideo(afterDLC ? AppConfigurationScript.SUPERSONIC_PLACEMENT_AFTER_DLC : AppConfigurationScript.SUPERSONIC_PLACEMENT_BEFORE_DLC);
    }

    private void OnRewardedVideoAdRewarded(SupersonicPlacement placement)
    {
        Debug.Log("Rewarded video watched: " + placement.placementName);
        // The count is raised and saved before the event, so listeners already see the new count.
        Singleton<GameManager>.Instance.playerData.general.numOfRewardedVideoWatched++;
        Singleton<GameManager>.Instance.SaveData();
        Singleton<EventManagerScript>.Instance.TriggerEvent("event_rewardVideoFinished", placement.rewardAmount);
    }
}
