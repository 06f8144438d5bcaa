/*
 * Drives three rooms through simulated taps and timed frame runs, then checks the screen, scene,
 * hint index, analytics lines and saved data each one leaves behind. Each test starts a room with
 * StartAt or BootScene1 and advances time with Player.RunFor so that transitions finish before the
 * asserts; a shorter wait would still see the old state. Both lift-room lock tests share
 * WalkToTheLock, so each begins with the lock's button canvas already up.
 */
using UnityEngine;
using Xunit;

public class ElevatorRoomTests : GameTest
{
    /// <summary>From the start of the room to the lock's buttons, through the broken lift.</summary>
    void WalkToTheLock()
    {
        // Each press is followed by a wait of just over one or two seconds so the move it starts
        // has finished before the next press. The hint asserted midway shows the hero is inside
        // the lift, and the final check proves the lock's button canvas is showing.
        StartAt(5);
        Player.RunFor(1.1f);
        Press("UIGoToStairsLeftPositionImage");
        Player.RunFor(2.1f);
        Assert.True(FindAny("UIStairsPositionImage").activeSelf);
        Press("UIElevatorPositionImage");
        Player.RunFor(1.1f);
        Press("UIElevatorPositionImage");
        Player.RunFor(1.1f);
        Assert.Equal(HintsManager.SCREEN4__IN_ELEVATOR, Find<Screen4Manager>().GetPicHintIndex(false));
        Press("UIElevatorOutPositionImage");
        Player.RunFor(1.1f);
        Assert.False(FindAny("UIElevatorPositionImage").activeSelf);
        Press("UIElevatorGamePositionImage");
        Player.RunFor(2.1f);
        Assert.True(FindAny("GameButtonsCanvas").activeSelf);
    }

    /// <summary>
    /// Presses one lock button the given number of times in a row, with no wait between presses;
    /// the image name is built from the number, so button 2 gives NM_GameButton2Image.
    /// </summary>
    static void PressLockButton(int button, int times)
    {
        for (int i = 0; i < times; i++) Press("NM_GameButton" + button + "Image");
    }

    [Fact]
    public void TheLockWonInTheWinningOrderEndsTheRoomAndSavesProgress()
    {
        WalkToTheLock();
        // The winning sequence is button 1 once, 2 four times, 3 three times and 4 twice. Right
        // after the last press the button canvas is gone and flow event 15 of Screen4 has been
        // sent.
        PressLockButton(1, 1);
        PressLockButton(2, 4);
        PressLockButton(3, 3);
        PressLockButton(4, 2);
        Assert.False(FindAny("GameButtonsCanvas").activeSelf);
        Assert.Contains("Design GameFlow:Screen4:15:0", GameAnalyticsSent);
        Player.RunFor(2.1f);

        // The rate-us popup appears about two seconds after the win. Pressing Yes and then
        // AskMeLater dismisses it, after which screen 6 is saved as the checkpoint and becomes
        // current while the active scene is still Scene4.
        Assert.NotNull(Find<RateUsCanvasScript>());
        Player.RunFor(1.1f);
        Press("YesButton");
        Press("AskMeLaterButton");
        Player.RunFor(1.1f);
        Assert.Equal(6, Saved().general.lastScreenPlayed);
        Player.RunFor(1.1f);
        Assert.Equal(6, ScreensManager.Instance.currentScreen);
        Assert.Equal("Scene4", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheAlmostSolvedOrderShowsTheHalfSolutionHintAndALockBoxClosedTakesTheHeroBack()
    {
        WalkToTheLock();
        Screen4Manager room = Find<Screen4Manager>();
        // At the lock, before any button is pressed, the picture hint points at the key.
        Assert.Equal(HintsManager.SCREEN4__KEY_UNLOCKS_LOCK, room.GetPicHintIndex(false));
        // This order (0 once, 1 twice, 3 three times, 4 four times) is not the winning one. It
        // switches the hint to the half solution, sends flow event 12 and puts the symbol1 sprite
        // on the first slot image; Assert.Same requires the very object that Resources.Load
        // returns.
        PressLockButton(0, 1);
        PressLockButton(1, 2);
        PressLockButton(3, 3);
        PressLockButton(4, 4);
        Assert.Equal(HintsManager.SCREEN4__HALF_SOLUTION, room.GetPicHintIndex(false));
        Assert.Contains("Design GameFlow:Screen4:12:0", GameAnalyticsSent);
        Assert.Same(Resources.Load<Sprite>("symbol1"), FindAny("Game0Image").GetComponent<UnityEngine.UI.Image>().sprite);
        // Closing the lock returns the hero to the lift game position and leaves box4_baked
        // inactive.
        Press("NM_GameButtonCloseImage");
        Player.RunFor(1.1f);
        Assert.True(FindAny("UIElevatorGamePositionImage").activeSelf);
        Assert.False(FindAny("box4_baked").activeSelf);
    }

    [Fact]
    public void APictureHintIsOfferedOnlyOnceTheLiftIsBrokenOrEntered()
    {
        // Only about a second into the room, before the lift is broken or entered, the picture
        // hint index is 0. Pressing the hint button then leaves picHintCount reading 1, and no
        // picture hint canvas is opened.
        StartAt(5);
        Player.RunFor(1.1f);
        Screen4Manager room = Find<Screen4Manager>();
        Assert.Equal(0, room.GetPicHintIndex(false));
        Press("PicHintImage");
        Assert.Equal(1, Game.playerData.payment.picHintCount);
        Assert.Null(Find<PictureHintCanvasScript>());
    }
}

public class PipesJunctionTests : GameTest
{
    /// <summary>
    /// Runs every pairing of three entry sides with three exit arrows on screen 11. The exit alone
    /// decides the next screen, whatever side the hero came in from: down leads to 10, left to 12
    /// and right to 13.
    /// </summary>
    [Theory]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Bottom, "UI_AD10GoDownImage", 10)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Bottom, "UI_AL10GoLeftImage", 12)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Bottom, "UI_AR10GoRightImage", 13)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Left, "UI_AD10GoDownImage", 10)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Left, "UI_AL10GoLeftImage", 12)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Left, "UI_AR10GoRightImage", 13)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Right, "UI_AD10GoDownImage", 10)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Right, "UI_AL10GoLeftImage", 12)]
    [InlineData(GameManager.Screen10State.EnterFromEnum.Right, "UI_AR10GoRightImage", 13)]
    public void EachExitLeadsToItsScreenRecordingTheEntrySideAndKeepingTheMusic(GameManager.Screen10State.EnterFromEnum from, string arrow, int next)
    {
        BootScene1();
        // The screen 9 and screen 12 entry sides are preset to values the exits must overwrite, so
        // the later checks pass only if the move records a new side.
        Game.screen10State.EnterFrom = from;
        Game.screen10State.FirstTimeOnScreen = false;
        Game.screen9State.EnterFrom = GameManager.Screen9State.EnterFromEnum.Left;
        Game.screen12State.EnterFrom = GameManager.Screen12State.EnterFromEnum.Right;
        ScreensManager.Instance.SetScreen(11);
        Player.RunFor(1.5f);
        // Music is started by hand before the move, and channel 3 must still be playing once the
        // next screen is reached.
        AudioManager.Instance.PlayBackgroundMusicScreen(4);
        Press(arrow);
        Player.RunFor(2.5f);

        Assert.Equal(next, ScreensManager.Instance.currentScreen);
        // Going down records an entry from the top of screen 9, and going right records an entry
        // from the left of screen 12. For the left exit, only the screen it reaches is checked.
        if (next == 10) Assert.Equal(GameManager.Screen9State.EnterFromEnum.Top, Game.screen9State.EnterFrom);
        if (next == 13) Assert.Equal(GameManager.Screen12State.EnterFromEnum.Left, Game.screen12State.EnterFrom);
        Assert.True(Channel(3).isPlaying);
    }

    [Fact]
    public void TheFirstEntryFromTheBottomShowsTheRedLightOnce()
    {
        // The first entry plays a baked animation. After about a second the first-time flag is
        // cleared, but the down arrow stays hidden until roughly a second later. By then the
        // red10a_baked movie clip component is gone and flow event 5 of Screen10 has been sent.
        StartAt(11);
        Assert.NotNull(Find<GAF.Core.GAFBakedMovieClip>());
        Player.RunFor(1.1f);
        Assert.False(Game.screen10State.FirstTimeOnScreen);
        Assert.False(FindAny("UI_AD10GoDownImage").activeSelf);
        Player.RunFor(1.1f);
        Assert.True(FindAny("UI_AD10GoDownImage").activeSelf);
        Assert.False(FindAny("red10a_baked").GetComponent<GAF.Core.GAFBakedMovieClip>());
        Assert.Contains("Design GameFlow:Screen10:5:0", GameAnalyticsSent);
    }

    [Fact]
    public void ThePictureHintDependsOnTheWheel()
    {
        StartAt(11);
        Screen10Manager junction = Find<Screen10Manager>();
        // Without the wheel the hint is the maze map. Adding S7_Wheel switches it to the way to
        // the wheel at once, with no frame run in between.
        Assert.Equal(HintsManager.SCREENX__MAZE_MAP, junction.GetPicHintIndex(false));
        ItemsManager.Instance.AddItem(ItemsManager.GAME_ITEMS.S7_Wheel);
        Assert.Equal(HintsManager.SCREEN7__MAZE_TO_WHEEL, junction.GetPicHintIndex(false));
    }
}

public class LastRoomTests : GameTest
{
    [Fact]
    public void AfterEightSecondsRateUsThenTheToBeContinuedPopup()
    {
        // Rate-us appears between 7.5 and 8.5 seconds after screen 36 is reached. Declining it
        // with No and then NoThanks leads to the to-be-continued popup about a second later.
        StartAt(36);
        Player.RunFor(7.5f);
        Assert.Null(Find<RateUsCanvasScript>());
        Player.RunFor(1f);
        Assert.NotNull(Find<RateUsCanvasScript>());
        Player.RunFor(1.1f);
        Press("NoButton");
        Press("NoThanksButton");
        Player.RunFor(1.1f);
        Assert.NotNull(Find<ToBeCountinuedCanvasScript>());
    }

    [Fact]
    public void APlayerWhoRefusedRateUsGetsTheToBeContinuedPopupAtOnce()
    {
        // The refusal is saved and the player is restarted with the same data path, so the flag is
        // read back from storage. After the same wait no rate-us shows, and the to-be-continued
        // popup is already up.
        Game.Initialize();
        Game.playerData.rateUs.doNotShowAgain = true;
        Game.SaveData();
        Player.Reset(DataPath);
        StartAt(36);
        Player.RunFor(8.1f);
        Assert.Null(Find<RateUsCanvasScript>());
        Assert.NotNull(Find<ToBeCountinuedCanvasScript>());
    }
}
