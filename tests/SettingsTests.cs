/*
 * Tests the settings rope panel and the social hooks. The panel moves on its anchored y: it starts
 * at 840 on a first showing, rests at 710 and is fully open at 0. DragRopeTo simulates a drag and
 * then waits for the panel to settle. The social tests cover the Facebook play-time event, Google
 * Play Games sign-in failing here, and the Facebook-not-initialized message.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsPanelTests : GameTest
{
    /// <summary>
    /// Set by ShowPanel and valid only after it has run.
    /// </summary>
    SettingsCanvasScript Settings;
    RectTransform Panel;

    void Open()
    {
        BootScene1();
        ShowPanel();
    }

    void ShowPanel()
    {
        // Creates the settings canvas and runs one frame before looking up the script and the
        // panel's rect transform.
        SettingsCanvas();
        Player.Frame();
        Settings = Find<SettingsCanvasScript>();
        Panel = (RectTransform)FindAny("SettingsImage").transform;
    }

    void DragRopeTo(float y)
    {
        // Always starts the drag at y 500, so any lower target is a downward pull. With the
        // targets used here, 450 ends at rest and 100 opens the panel.
        Player.MoveMouse(new Vector3(0, 500));
        Settings.OnRopeDragStart();
        Player.MoveMouse(new Vector3(0, y));
        Settings.OnRopeDrag();
        Settings.OnRopeDragEnd();
        Player.RunFor(0.7f);
    }

    [Fact]
    public void TheFirstTimeBounceEndsAtRestAndTheFirstDragIsSaved()
    {
        Open();
        // A first showing starts at 840 and, after a 1.5 s bounce plus the configured show time,
        // rests at 710.
        Assert.Equal(840f, Panel.anchoredPosition.y);
        Player.RunFor(1.5f + AppConfigurationScript.SETTINGS_FIRST_TIME_SHOW_TIME + 0.1f);
        Assert.Equal(710f, Panel.anchoredPosition.y);
        // A short pull to 450 does not open the panel but marks the rope as used in the save.
        // After a restart with BootScene1, the panel therefore starts at rest at 710.
        DragRopeTo(450);
        Assert.True(Saved().general.usedSettingsRope);
        Assert.False(Settings.SettingsAreOpen);
        Assert.Equal(710f, Panel.anchoredPosition.y);

        Player.Reset(DataPath);
        Open();
        Assert.Equal(710f, Panel.anchoredPosition.y);

        Player.Reset(DataPath);
        // Restarted again without BootScene1 and with Play Games activated, the panel starts at
        // 840, and a short pull brings it to 710.
        GooglePlayGames.PlayGamesPlatform.Activate();
        ShowPanel();
        Assert.Equal(840f, Panel.anchoredPosition.y);
        DragRopeTo(450);
        Assert.Equal(710f, Panel.anchoredPosition.y);
    }

    [Fact]
    public void ADragReleasedBelowTheOpenLineOpensAndEscapeSwipeAndCloseButtonClose()
    {
        Open();
        Player.RunFor(3);
        // Pulling down to 100 passes the open line: the panel goes to 0 and the backdrop fades to
        // 0.75 alpha.
        DragRopeTo(100);
        Assert.True(Settings.SettingsAreOpen);
        Assert.Equal(0f, Panel.anchoredPosition.y);
        Assert.Equal(0.75f, FindAny("SettingsBKPanel").GetComponent<Image>().color.a, 3);

        // Escape closes the panel back to 710.
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(1);
        Assert.False(Settings.SettingsAreOpen);
        Assert.Equal(710f, Panel.anchoredPosition.y);

        Settings.OnRopeClick();
        Player.RunFor(1);
        // An upward swipe, from y 100 to 300, closes the open panel. A downward swipe, from 300 to
        // 100, leaves it open, and the close button then shuts it.
        Player.MouseDown(new Vector3(100, 100));
        Player.MouseUp(new Vector3(110, 300));
        Player.RunFor(1);
        Assert.False(Settings.SettingsAreOpen);

        Settings.OnRopeClick();
        Player.RunFor(1);
        Player.MouseDown(new Vector3(100, 300));
        Player.MouseUp(new Vector3(110, 100));
        Assert.True(Settings.SettingsAreOpen);
        Settings.OnSettingsClosePressed();
        Player.RunFor(1);
        Assert.False(Settings.SettingsAreOpen);
    }

    [Fact]
    public void AboutAndMoreGamesActOnlyAfterTheClose()
    {
        Open();
        Player.RunFor(3);
        Settings.OnRopeClick();
        Player.RunFor(1);
        // More games shows its container only after a delay of up to 1.5 s, replacing the buttons
        // container. The second link opens MORE_GAMES_LINKS[1] and reports a click.
        Settings.OnGetMoreGames();
        Assert.False(FindAny("MoreGamesContainer").activeSelf);
        Player.RunFor(1.5f);
        Assert.True(Settings.SettingsAreOpen);
        Assert.True(FindAny("MoreGamesContainer").activeSelf);
        Assert.False(FindAny("SettingButtonsContainer").activeSelf);
        Settings.OnUIMoreGames2Pressed();
        Assert.Equal(Constants.MORE_GAMES_LINKS[1], Application.openedUrls[0]);
        Assert.Contains("Design ButtonClick:SettingsCanvas:MORE_GAMES2 = 1", GameAnalyticsSent);

        // About appears between 0.5 and 2 seconds after the press.
        Settings.OnAboutUs();
        Player.RunFor(0.5f);
        Assert.False(FindAny("AboutCanvas").activeSelf);
        Player.RunFor(1.5f);
        Assert.True(FindAny("AboutCanvas").activeSelf);
    }

    [Fact]
    public void ContactLikeSignInInviteAndRestoreEachAnswer()
    {
        Open();
        // Contact us opens a mailto link with the subject fixed in the URL, followed by the
        // Facebook like page.
        Settings.OnContactUsButtonPressed();
        Settings.OnLIkeUsOnFBButton();
        Assert.Equal(new[] { "mailto:" + AppConfigurationScript.CONTACT_US_EMAIL + "?subject=TheOfficeQuest%20game%20contact%20us", AppConfigurationScript.FACEBOOK_LIKE_URL }, Application.openedUrls);

        // Sign-in does not succeed here, so the label still offers sign-in.
        Settings.OnGooglePlayGames();
        Assert.Equal(LangScript.getString("SETTINGS__GOGGLE_PLAY_GAMES_SIGN_IN"), TextOf("SettingsGPGText"));
        Assert.False(SocialServicesHelper.Instance.IsAuthenticated());

        Settings.OnAppInvite();
        Assert.Contains("Design ButtonClick:SettingsCanvas:invite friends = 1", GameAnalyticsSent);

        // Restore fails here, and half a second later the restore error popup shows.
        Settings.OnRestorePurchase();
        Player.RunFor(0.5f);
        Assert.Equal(LangScript.getString("SETTINGS__ERROR_PURCHASE_RESTORE"), Find<PopupMessageCanvasScript>().GetComponentInChildren<Text>().text);
    }
}

public class SocialTests : GameTest
{
    [Fact]
    public void ThePlayTimeEventGoesToFacebookOnceAfterTwentyMinutes()
    {
        StartAt(3);
        // Play time starts 5 s below the threshold, and after 2 s nothing has been sent. Once
        // another 4 s pass, the threshold is crossed. Across the later screen finishes, the event
        // reaches Facebook only once, carrying 1200 seconds, and the sent flag is saved.
        Game.playerData.general.totalGameTimePlayed = AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC - 5;
        Player.RunFor(2);
        Screen(3).Finish(false, 2);
        Assert.Empty(Facebook.Unity.FB.appEvents);
        Player.RunFor(4);
        Screen(2).Finish(false, 3);
        Player.RunFor(2);
        Screen(3).Finish(false, 2);
        Assert.Equal(new[] { "UserPlayedMinTime 1200 {seconds=1200}" }, Facebook.Unity.FB.appEvents);
        Assert.True(Saved().general.fbMinTimeEventSent);
    }

    [Fact]
    public void GooglePlayGamesRunsOnItsNativeClientAndSignInAnswersFalseHere()
    {
        // The client factory returns the native client. Sign-in raises event_socialSigninComplete
        // with false before returning, and after achievements and sign-out the player is not
        // signed in.
        Assert.IsType<GooglePlayGames.Native.NativeClient>(GooglePlayGames.PlayGamesClientFactory.GetPlatformPlayGamesClient(GooglePlayGames.BasicApi.PlayGamesClientConfiguration.DefaultConfiguration));
        GooglePlayGames.PlayGamesPlatform.Activate();
        object result = null;
        EventManagerScript.Instance.StartListening("event_socialSigninComplete", o => result = o);
        SocialServicesHelper.Instance.SignIn(false);
        Assert.Equal(false, result);
        SocialServicesHelper.Instance.ShowAchievements();
        SocialServicesHelper.Instance.SignOut();
        Assert.False(SocialServicesHelper.Instance.IsAuthenticated());
    }

    [Fact]
    public void InviteNeedsFacebookStarted()
    {
        BootScene1();
        // Resetting Facebook after boot leaves it not started, so Invite shows the not-initialized
        // message.
        Facebook.Unity.FB.Reset();
        SettingsCanvas();
        Player.Frame();
        Find<SettingsCanvasScript>().OnAppInvite();
        Player.RunFor(0.5f);
        Assert.Equal(LangScript.getString("SETTINGS__FB_IS_NOT_INITIALIZED"), Find<PopupMessageCanvasScript>().GetComponentInChildren<Text>().text);
    }
}
