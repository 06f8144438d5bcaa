using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Google Play Games through Social, which PlayGamesPlatform.Activate makes that platform. Each
/// sign-in ends with event_socialSigninComplete carrying its result; a sign-out raises it with false.
/// </summary>
public class SocialServicesHelper : Singleton<SocialServicesHelper>
{
    protected SocialServicesHelper()
    {
    }

    public void SignIn(bool forceInteractive)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Social sign in result: " + success);
            Singleton<EventManagerScript>.Instance.TriggerEvent("event_socialSigninComplete", success);
        });
    }

    public void SignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Singleton<EventManagerScript>.Instance.TriggerEvent("event_socialSigninComplete", false);
    }

    public bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }
}
