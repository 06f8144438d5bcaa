using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RateUsTests : GameTest
{
    RateUsCanvasScript Show()
    {
        BootScene1();
        Assert.True(RateUsCanvasScript.ShowRateUsDialogIfNeeded());
        Player.RunFor(1.1f);
        RateUsCanvasScript popup = Find<RateUsCanvasScript>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(LangScript.getString("RATE_US__STEP1_TEXT"), TextOf("Step1Text"));
        return popup;
    }

    [Fact]
    public void NoSavesTheNeverFlagAndContactWritesToSupport()
    {
        RateUsCanvasScript popup = Show();
        bool closed = false;
        EventManagerScript.Instance.StartListening("event__wfruclose", o => closed = true);
        popup.OnNoButtonPressed();
        Assert.True(Saved().rateUs.doNotShowAgain);
        Assert.True(FindAny("Step2Image").activeSelf);
        popup.OnContactUsButtonPressed();
        Assert.Equal("mailto:" + AppConfigurationScript.SUPPOT_EMAIL + "?subject=TheOfficeQuest%20game%20feedback", Application.openedUrls[0]);
        Player.RunFor(1.1f);
        Assert.True(closed);
        Assert.Null(Find<RateUsCanvasScript>());
        Assert.False(RateUsCanvasScript.ShowRateUsDialogIfNeeded());
    }

    [Fact]
    public void AskLaterKeepsAskingWhileRateAndNeverStopIt()
    {
        RateUsCanvasScript popup = Show();
        popup.OnYesButtonPressed();
        Assert.True(FindAny("Step3Image").activeSelf);
        popup.OnAskMeLaterButtonPressed();
        Assert.True(IsPlaying(popup.GetComponent<Animator>(), 0, "RateUsCanvasPopOut2Animation"));
        Player.RunFor(1.1f);
        Assert.False(Game.playerData.rateUs.doNotShowAgain);

        popup = Show();
        popup.OnYesButtonPressed();
        popup.OnRateUsButtonPressed();
        Assert.Equal(AppConfigurationScript.RATE_US_ANDROID_URL, Application.openedUrls[0]);
        Assert.True(Saved().rateUs.doNotShowAgain);
    }

    [Fact]
    public void NeverAgainSavesTheFlag()
    {
        RateUsCanvasScript popup = Show();
        popup.OnYesButtonPressed();
        popup.OnNeverAskAgainButtonPressed();
        Assert.True(Saved().rateUs.doNotShowAgain);
    }
}

public class QuestionPopupTests : GameTest
{
    [Fact]
    public void EscapeOnTheOpeningScreenAsksAndYesQuits()
    {
        BootScene1();
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        RUSureQuitMessageCanvasScript popup = Find<RUSureQuitMessageCanvasScript>();
        Assert.Equal(LangScript.getString("RUSURE_MESSAGE__RUSURE"), TextOf("RUSureText"));
        popup.OnUIYesButtonPressed();
        Assert.Contains("Design ButtonClick:RUSureQuitMessageCanvas(Clone):Yes = 1", GameAnalyticsSent);
        Player.RunFor(0.6f);
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void NoClosesTheQuitQuestionAndTheGameGoesOn()
    {
        BootScene1();
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        Find<RUSureQuitMessageCanvasScript>().OnUINoButtonPressed();
        Assert.Contains("Design ButtonClick:RUSureQuitMessageCanvas(Clone):No = 1", GameAnalyticsSent);
        Player.RunFor(0.6f);
        Assert.Null(Find<RUSureQuitMessageCanvasScript>());
        Assert.False(Player.QuitRequested);
        Assert.False(Game.popupsManager.RUSureExitPopupOpen);
    }

    [Fact]
    public void NewGameYesStartsANewGameAndNoCloses()
    {
        Game.Initialize();
        Game.playerData.general.lastScreenPlayed = 7;
        Game.SaveData();
        Player.Reset(DataPath);
        BootScene1();
        OpeningScreenManager opening = Find<OpeningScreenManager>();

        opening.OnUINewGamePressed();
        Player.RunFor(0.6f);
        Find<NewGameQuestionScript>().UIOnNoPressed();
        Player.RunFor(1.6f);
        Assert.Equal(0, ScreensManager.Instance.currentScreen);

        opening.OnUINewGamePressed();
        Player.RunFor(0.6f);
        Assert.True(Game.popupsManager.NewGameQuestionPopupOpen);
        Find<NewGameQuestionScript>().UIOnYesPressed();
        Player.RunFor(1.6f);
        Assert.Equal(1, ScreensManager.Instance.currentScreen);
        Assert.False(Game.popupsManager.NewGameQuestionPopupOpen);
    }
}

public class PrivacyPopupTests : GameTest
{
    [Fact]
    public void AgreeRaisesTheCloseEventAndTheLinksOpen()
    {
        BootScene1();
        bool closed = false;
        EventManagerScript.Instance.StartListening("event_privacyPopupClosed", o => closed = true);
        Object.Instantiate(Resources.Load("PrivacyPolicyCanvas", typeof(GameObject)));
        Player.RunFor(1.1f);
        PricavyPolicyScript popup = Find<PricavyPolicyScript>();
        Assert.True(Game.popupsManager.PrivacyPolicyPopupOpen);
        Assert.Equal(LangScript.getString("PRIVACY_POLICY__TEXT"), TextOf("PrivacyPolicyText"));
        popup.OnUILicenseAgreementButtonPressed();
        popup.OnUIPrivayPolicyButtonPressed();
        Assert.Equal(new[] { AppConfigurationScript.LICENCE_AGREEMENT_URL, AppConfigurationScript.PRIVACY_POLICY_UTL }, Application.openedUrls);
        popup.OnUIAcceptButtonPressed();
        Assert.True(closed);
        Assert.False(Game.popupsManager.PrivacyPolicyPopupOpen);
        Player.RunFor(1.1f);
        Assert.Null(Find<PricavyPolicyScript>());
    }
}

public class MessagePopupTests : GameTest
{
    [Fact]
    public void ThePopupMessageShowsItsTextThenGoesWithItsAnimation()
    {
        BootScene1();
        PopupMessageCanvasScript.ShowPopup("Saved!");
        Player.RunFor(0.1f);
        PopupMessageCanvasScript popup = Find<PopupMessageCanvasScript>();
        Assert.False(popup.gameObject.activeSelf);
        Player.RunFor(0.3f);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Saved!", popup.GetComponentInChildren<Text>().text);
        Player.RunFor(Animator.CALLBACK_TIME);
        Assert.Null(Find<PopupMessageCanvasScript>());
    }

    [Fact]
    public void AnUnknownTextKeyGivesAnEmptyString()
    {
        LangScript.setLanguage("English");
        Assert.Equal(string.Empty, LangScript.getString("NO_SUCH_KEY"));
        Assert.Equal("Play", LangScript.getString("OPEN_SCREEN__PLAY"));
    }
}
