/*
 * Follows each popup through the player's presses: the rate-us steps, the quit and new-game
 * questions, the privacy notice and the short message, plus the text lookup. Popups are reached
 * with Find or by name, and opened links are read from Application.openedUrls. Closing is checked
 * by waiting out the hide animation and finding the script gone.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RateUsTests : GameTest
{
    RateUsCanvasScript Show()
    {
        BootScene1();
        // On fresh saved data the dialog is due; after 1.1 s it is open at step 1.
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
        Show();
        bool closed = false;
        // The flag is checked after the popup's hide time, when the close event has fired.
        EventManagerScript.Instance.StartListening("event__wfruclose", o => closed = true);
        Press("NoButton");
        // No saves the never flag at once and moves to step 2.
        Assert.True(Saved().rateUs.doNotShowAgain);
        Assert.True(FindAny("Step2Image").activeSelf);
        Press("ContactUsButton");
        // The support address goes into a mailto link with the subject already escaped.
        Assert.Equal("mailto:" + AppConfigurationScript.SUPPOT_EMAIL + "?subject=TheOfficeQuest%20game%20feedback", Application.openedUrls[0]);
        Player.RunFor(1.1f);
        Assert.True(closed);
        Assert.Null(Find<RateUsCanvasScript>());
        // With the flag saved, the dialog is no longer due.
        Assert.False(RateUsCanvasScript.ShowRateUsDialogIfNeeded());
    }

    [Fact]
    public void AskLaterKeepsAskingWhileRateAndNeverStopIt()
    {
        RateUsCanvasScript popup = Show();
        Press("YesButton");
        Assert.True(FindAny("Step3Image").activeSelf);
        Press("AskMeLaterButton");
        Assert.True(IsPlaying(popup.GetComponent<Animator>(), 0, "RateUsCanvasPopOut2Animation"));
        Player.RunFor(1.1f);
        // Ask-later leaves the flag off, so Show can bring the dialog up a second time in the same
        // test.
        Assert.False(Game.playerData.rateUs.doNotShowAgain);

        Show();
        Press("YesButton");
        Press("RateUsButton");
        Assert.Equal(AppConfigurationScript.RATE_US_ANDROID_URL, Application.openedUrls[0]);
        // Rating opens the store link and saves the flag.
        Assert.True(Saved().rateUs.doNotShowAgain);
    }

    [Fact]
    public void NeverAgainSavesTheFlag()
    {
        Show();
        Press("YesButton");
        Press("NeverAgainButton");
        Assert.True(Saved().rateUs.doNotShowAgain);
    }
}

public class QuestionPopupTests : GameTest
{
    [Fact]
    public void EscapeOnTheOpeningScreenAsksAndYesQuitsEvenAfterBackDuringAHide()
    {
        BootScene1();
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        Assert.Equal(LangScript.getString("RUSURE_MESSAGE__RUSURE"), TextOf("RUSureText"));
        Press("NoButton");
        Player.RunFor(0.1f);
        // This Escape comes 0.1 s after No, while the question is still hiding, and opens nothing:
        // 0.6 s later no question is left.
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        Assert.Null(Find<RUSureQuitMessageCanvasScript>());

        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        Press("YesButton");
        // The analytics entry names the popup's clone object and the button pressed.
        Assert.Contains("Design ButtonClick:RUSureQuitMessageCanvas(Clone):Yes = 1", GameAnalyticsSent);
        Player.RunFor(0.6f);
        // Quitting waits for the popup to leave; QuitRequested is checked 0.6 s after Yes.
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void NoClosesTheQuitQuestionAndTheGameGoesOn()
    {
        BootScene1();
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        Press("NoButton");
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
        // Restarting on the same folder makes the boot read lastScreenPlayed 7, so the opening
        // screen treats the game as in progress.
        Player.Reset(DataPath);
        BootScene1();
        OpeningScreenManager opening = Find<OpeningScreenManager>();

        opening.OnUINewGamePressed();
        Player.RunFor(0.6f);
        Press("NewGameNoButton");
        Player.RunFor(1.6f);
        // No keeps the player on screen 0; Yes in the next round goes on to screen 1 and clears
        // the open flag.
        Assert.Equal(0, ScreensManager.Instance.currentScreen);

        opening.OnUINewGamePressed();
        Player.RunFor(0.6f);
        Assert.True(Game.popupsManager.NewGameQuestionPopupOpen);
        Press("NewGameYesButton");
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
        Assert.True(Game.popupsManager.PrivacyPolicyPopupOpen);
        Assert.Equal(LangScript.getString("PRIVACY_POLICY__TEXT"), TextOf("PrivacyPolicyText"));
        Press("LicenseAgreementButton");
        Press("PrivacyPolicyButton");
        // Both links open, in the order they were pressed.
        Assert.Equal(new[] { AppConfigurationScript.LICENCE_AGREEMENT_URL, AppConfigurationScript.PRIVACY_POLICY_UTL }, Application.openedUrls);
        Press("AgreeButton");
        Assert.True(closed);
        // Agree raises the event and clears the open flag at once; the popup object is gone 1.1 s
        // later.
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
        // The popup exists but is still hidden at 0.1 s, and by 0.4 s it shows the given text.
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
        // An unknown key gives an empty string, while a known key gives the English text.
        Assert.Equal(string.Empty, LangScript.getString("NO_SUCH_KEY"));
        Assert.Equal("Play", LangScript.getString("OPEN_SCREEN__PLAY"));
    }
}
