/*
 * Starts the Facebook SDK and reports to it. Initialize starts the SDK when it isn't started yet
 * and logs an app activation, either at once or from the init callback. The other methods log a
 * played-time app event and open a mobile app invite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FBUtils : Singleton<FBUtils>
{
    protected FBUtils()
    {
    }

    public void Initialize()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitComplete);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void OnInitComplete()
    {
        Debug.Log("Facebook initialized");
        FB.ActivateApp();
    }

    public void SendUserPlayedMinTimeEvent(int seconds)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("seconds", seconds);
        // The seconds go twice: as the event's value to sum and as the "seconds" parameter.
        FB.LogAppEvent("UserPlayedMinTime", seconds, parameters);
    }

    public void InviteFriends()
    {
        FB.Mobile.AppInvite(new Uri(AppConfigurationScript.FB_APP_LINK_URL), new Uri(AppConfigurationScript.FB_APP_INVITE_PIC_URL), (IAppInviteResult result) =>
        {
            Debug.Log("App invite " + (result.Cancelled ? "cancelled" : "sent"));
        });
    }
}
