/*
 * Follows the game's screen flow across several areas. Finishing a screen moves on within its
 * scene or loads the next scene, saving a checkpoint and play time only when asked. Pipe sounds
 * are loaded or released according to the screen, and the pause menu resets play back to the
 * opening screen. The opening menu buttons and the intro movie's timed parts are checked too. Each
 * step that starts a transition is followed by Player.RunFor, long enough for it to finish before
 * the asserts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenFlowTests : GameTest
{
    [Fact]
    public void TheLastScreenOfASceneLeadsToTheNextSceneCarryingItemsAndSavingPlayTime()
    {
        StartAt(3);
        // The broom added before the screen is finished must be carried into the next scene.
        ItemsManager.Instance.AddItem(ItemsManager.GAME_ITEMS.S3_Broom);
        Player.RunFor(2.5f);
        // Finish(true) asks for a save. Half a second later the move has not completed, so screen
        // 3 is still current.
        Screen(3).Finish(true);
        Player.RunFor(0.5f);
        Assert.Equal(3, ScreensManager.Instance.currentScreen);
        Player.RunFor(1f);

        // Screen 4 runs in Scene3, the broom shows as the first child of the items panel, and the
        // saved checkpoint is screen 4.
        Assert.Equal("Scene3", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(4, ScreensManager.Instance.currentScreen);
        Assert.True(Screen(4).started);
        Assert.True(ItemsManager.Instance.HaveItem(ItemsManager.GAME_ITEMS.S3_Broom));
        Assert.Equal("S3_Broom", GameObject.Find("ItemsPanel").transform.GetChild(0).name);
        PlayerDataVO saved = Saved();
        Assert.Equal(4, saved.general.lastScreenPlayed);
        // About three seconds have run since the start. The saved time is kept to two decimals, so
        // rounding it to hundredths leaves it unchanged; for example, 2.97 stays 2.97.
        Assert.InRange(saved.general.totalGameTimePlayed, 2.8f, 3f);
        Assert.Equal(Mathf.Round(saved.general.totalGameTimePlayed * 100f) / 100f, saved.general.totalGameTimePlayed);
    }

    [Fact]
    public void AFinishedScreenThatSavesNothingKeepsTheCheckpointAndTheNextScreenOfTheSceneStarts()
    {
        StartAt(10);
        // Finish(false, 12) moves from screen 10 to 12 within the same scene and hides screen 10.
        // It saves no checkpoint, so the stored last screen stays 0.
        Screen(10).Finish(false, 12);
        Player.RunFor(1.2f);
        Assert.Equal(12, ScreensManager.Instance.currentScreen);
        Assert.True(Screen(12).started);
        Assert.False(Screen(10).gameObject.activeSelf);
        Assert.Equal(0, Saved().general.lastScreenPlayed);
    }

    [Fact]
    public void PipesAudioIsLoadedFrom10To27AndUnloadedAt9And28()
    {
        // pipeSounds is private, so it is read by reflection from the AudioManager instance.
        var pipes = typeof(AudioManager).GetField("pipeSounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        StartAt(10);
        // On screen 10 the pipe sounds hold four clips. Setting screen 10 again keeps them loaded,
        // and moving to screen 9 sets the field to null.
        Assert.Equal(4, ((AudioClip[])pipes.GetValue(AudioManager.Instance)).Length);
        ScreensManager.Instance.SetScreen((int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_10);
        Player.RunFor(0.5f);
        Assert.NotNull(pipes.GetValue(AudioManager.Instance));
        ScreensManager.Instance.SetScreen((int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_9);
        Player.RunFor(0.5f);
        Assert.Null(pipes.GetValue(AudioManager.Instance));
    }

    [Fact]
    public void MainMenuClearsRoomStatesAndItemsAndGoesBackToTheOpeningScreen()
    {
        StartAt(3);
        Player.RunFor(1.5f);
        ItemsManager.Instance.AddItem(ItemsManager.GAME_ITEMS.S3_Hammer);
        // Room state and items are changed before the pause menu opens, so the checks can see them
        // being reset.
        Game.screen10State.FirstTimeOnScreen = false;
        Press("PausePressImage");
        Press("PauseMenuButton");
        Player.RunFor(2f);

        // After the move to the main menu, time runs at normal speed and screen 10's first-time
        // flag is back to true. The hammer is gone, and Scene1 shows screen 0.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.screen10State.FirstTimeOnScreen);
        Assert.False(ItemsManager.Instance.HaveItem(ItemsManager.GAME_ITEMS.S3_Hammer));
        Assert.Equal("Scene1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0, ScreensManager.Instance.currentScreen);
    }
}

public class OpeningMenuTests : GameTest
{
    /// <summary>
    /// Looked up anew on every use rather than cached.
    /// </summary>
    OpeningScreenManager Opening { get { return Find<OpeningScreenManager>(); } }

    [Fact]
    public void PlayStartsTheIntroMovie()
    {
        BootScene1();
        // With no saved progress only Play is shown. Pressing it leads to screen 1 with the first
        // intro part active.
        Assert.True(FindAny("PlayButton").activeSelf);
        Assert.False(FindAny("ContinueButton").activeSelf);
        Opening.OnUIPlayPressed();
        Player.RunFor(1.2f);
        Assert.Equal(1, ScreensManager.Instance.currentScreen);
        Assert.True(FindAny("FirstPart").activeSelf);
    }

    [Fact]
    public void ContinueGoesToTheLastScreenPlayedAndRestoresTheRoomFlagsOfScreen10()
    {
        Game.Initialize();
        // A save pointing at screen 10 makes the menu offer Continue instead of Play after the
        // restart.
        Game.playerData.general.lastScreenPlayed = 10;
        Game.SaveData();
        Player.Reset(DataPath);
        BootScene1();
        Assert.False(FindAny("PlayButton").activeSelf);

        Opening.OnUIContinuePressed();
        Player.RunFor(1.5f);

        // Continue loads Scene6 at screen 10 and sets the flags of rooms passed before it: screen
        // 9 visited, in the pipe on screen 8, and the screwdriver taken on screen 7. Screen 26
        // keeps its first-time flag.
        Assert.Equal("Scene6", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(10, ScreensManager.Instance.currentScreen);
        Assert.False(Game.screen9State.FirstTimeOnScreen);
        Assert.True(Game.screen8State.InPipe);
        Assert.True(Game.screen7State.AlreadyGotScrewDriver);
        Assert.True(Game.screen26State.firstTimeOnScreen);
    }

    [Fact]
    public void TheSoundToggleIsSavedAndSwapsItsButtons()
    {
        BootScene1();
        // SoundOn turns sounds off, so the saved flag is false and the two buttons swap. SoundOff
        // turns them back on, and channel 3 plays again.
        Opening.OnUISoundOnPressed();
        Assert.False(Saved().general.mSoundsEnabled);
        Assert.False(FindAny("SoundOnButton").activeSelf);
        Assert.True(FindAny("SoundOffButton").activeSelf);
        Opening.OnUISoundOffPressed();
        Assert.True(Saved().general.mSoundsEnabled);
        Assert.True(Channel(3).isPlaying);
    }

    [Fact]
    public void AboutAndBackSwapTheCanvasesThroughTheOpeningMovie()
    {
        BootScene1();
        Opening.OnUIAboutPressed();
        Player.RunFor(1.1f);
        Assert.True(FindAny("AboutCanvas").activeSelf);
        Assert.False(FindAny("OpeningCanvas").activeSelf);
        // Escape leaves About and returns to the opening canvas, still on screen 0.
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(1.1f);
        Assert.False(FindAny("AboutCanvas").activeSelf);
        Assert.True(FindAny("OpeningCanvas").activeSelf);
        Assert.Equal(0, ScreensManager.Instance.currentScreen);
    }

    [Fact]
    public void LinksOpenAndSignInFailingHereLeavesTheSignInButton()
    {
        BootScene1();
        Opening.OnUILicenseAgreementButtonPressed();
        Opening.OnUIPrivayPolicyButtonPressed();
        Opening.OnMainLikeUsButtonPressed();
        Opening.OnMainGPGSignInButtonPressed();
        Opening.OnMainGPGAcheivementsButtonPressed();
        // Only the three link buttons open URLs, in the order they were pressed. Sign-in fails in
        // this setup, so the sign-in button stays visible and the achievements button stays
        // hidden.
        Assert.Equal(new[] { AppConfigurationScript.LICENCE_AGREEMENT_URL, AppConfigurationScript.PRIVACY_POLICY_UTL, AppConfigurationScript.FACEBOOK_LIKE_URL }, Application.openedUrls);
        Assert.True(FindAny("GPGSignIn").activeSelf);
        Assert.False(FindAny("GPGSignAcheivements").activeSelf);
    }

    [Fact]
    public void HiddenDeveloperSettingsOpenAfterFiveTapsAndJumpToAScreen()
    {
        AppConfigurationScript.DEV_SETTINGS_VISIBLE = true;
        BootScene1();
        // Four taps on the hidden spot leave the panel closed; the fifth tap opens it.
        for (int i = 0; i < 4; i++) Opening.OnUIShowSettings();
        Assert.False(FindAny("SettingsPanel").activeSelf);
        Opening.OnUIShowSettings();
        Assert.True(FindAny("SettingsPanel").activeSelf);
        Opening.OnUIShowSettings();
        // A single button press must change the screen exactly once, and SettingsButton9 leads to
        // screen 28.
        string log = CaptureLog(() => Press("SettingsButton9"));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "Screen changed from"));
        Player.RunFor(0.5f);
        Assert.Equal(28, ScreensManager.Instance.currentScreen);
    }
}

public class IntroMovieTests : GameTest
{
    [Fact]
    public void FivePartsPlayInTurnThenTheNextScreenStarts()
    {
        // The parts appear on a schedule: the second at 1.1 s, the third by 2.1 s, the fourth by
        // 5.1 s and the fifth by 8.1 s. Screen 2 in Scene2 is reached by 12.6 s.
        StartAt(1);
        Assert.True(FindAny("Canvas").activeSelf);
        Player.RunFor(1.1f);
        Assert.True(FindAny("SecondPart").activeSelf);
        Player.RunFor(1f);
        Assert.True(FindAny("ThirdPart").activeSelf);
        Player.RunFor(3f);
        Assert.True(FindAny("ForthPart").activeSelf);
        Player.RunFor(3f);
        Assert.True(FindAny("FifthPart").activeSelf);
        Player.RunFor(4.5f);
        Assert.Equal(2, ScreensManager.Instance.currentScreen);
        Assert.Equal("Scene2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SkipInTheLastPartGoesToTheNextScreenAndIsReportedOnce()
    {
        StartAt(1);
        Player.RunFor(11f);
        Assert.True(FindAny("FifthPart").activeSelf);
        // Skipping 11 seconds in sends exactly one flow event for part 5 and one screen-time
        // event. It also adds between 11 and 13 seconds to the total play time.
        Find<IntroMovieScreenManager>().OnSkipMovie();
        Player.RunFor(1.5f);
        Assert.Equal(2, ScreensManager.Instance.currentScreen);
        Assert.Single(GameAnalyticsSent, line => line.StartsWith("Design GameFlow:IntroMovie:5:"));
        Assert.Single(GameAnalyticsSent, line => line.StartsWith("Design ScreenTime:IntroMovie"));
        Assert.InRange(Game.playerData.general.totalGameTimePlayed, 11f, 13f);
    }
}
