/*
 * Drives the pause menu, the binocular and picture hints, and the hint arrows and circles the way
 * the player would: key presses, button presses and time passing. Most cases start at screen 3, a
 * TestScreen whose door carries a DoorHint circle, so a binocular hint is on offer there. Picture
 * hints are switched on by setting picHint and calling CheckHints. Counts and flags are checked
 * through Saved(), which reads back what was stored.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseMenuTests : GameTest
{
    [Fact]
    public void PauseFreezesTimeAndSoundsAndContinueRestoresThem()
    {
        StartAt(3);
        // Screen index 5 is the elevator room, whose clips include Sound_s4_open. PlaySound2 loops
        // that clip on Channel(1), the channel the pause must silence.
        AudioManager.Instance.PrepareAudioForScreen(5, false);
        AudioManager.Instance.PlaySound2(AudioManager.Sound_s4_open, true);
        Player.PressKey(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("PausePanel").activeSelf);
        Assert.False(Channel(1).isPlaying);
        // The binocular hint button is hidden while paused and shown again after the second
        // Escape.
        Assert.False(FindAny("BHintImage").GetComponent<Image>().enabled);

        Player.PressKey(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(FindAny("PausePanel").activeSelf);
        Assert.True(Channel(1).isPlaying);
        Assert.True(FindAny("BHintImage").GetComponent<Image>().enabled);
    }

    [Fact]
    public void TheSoundToggleIsSavedAndRelabelled()
    {
        StartAt(3);
        Press("PausePressImage");
        Press("PauseSoundButton");
        // The toggle is stored at once, while the menu is still open.
        Assert.False(Saved().general.mSoundsEnabled);
        Assert.Equal(LangScript.getString("PAUSE_MENU__SOUND_OFF"), TextOf("SoundText"));
        Assert.Same(Resources.Load<Sprite>("sound_off"), FindAny("SoundImage").GetComponent<Image>().sprite);
        Press("PauseSoundButton");
        Assert.True(Saved().general.mSoundsEnabled);
        Assert.Equal(LangScript.getString("PAUSE_MENU__SOUND_ON"), TextOf("SoundText"));
    }

    [Fact]
    public void HintButtonsAskedForBeforeTheMenuStartsShowOnceItStarts()
    {
        Game.Initialize();
        UnityEngine.Object.Instantiate(Resources.Load("GameMenuCanvas"));
        // Called before the menu has run a frame. One Player.Frame later, the binocular button
        // (first argument) shows and the picture one (second argument) does not.
        Menu.ShowHintButtons(true, false);
        Player.Frame();
        Assert.True(FindAny("BHintImage").GetComponent<Image>().enabled);
        Assert.False(FindAny("PicHintImage").GetComponent<Image>().enabled);
    }

    [Fact]
    public void HintButtonsFadeWhenTheirHintComesAndGoes()
    {
        StartAt(3);
        Image bHint = FindAny("BHintImage").GetComponent<Image>();
        Player.RunFor(AppConfigurationScript.HINT_ICONS_SHOW_TIME);
        Assert.Equal(1f, bHint.color.a, 3);
        // Hiding the door also hides its DoorHint child, so the next CheckHints finds no binocular
        // hint and the button starts fading.
        Door(3).SetActive(false);
        Screen(3).CheckHints();
        Player.RunFor(AppConfigurationScript.HINT_ICONS_SHOW_TIME / 2);
        // Halfway through a fade from 1 down to 0.5 the alpha is near 0.75, hence the range of 0.6
        // to 0.9.
        Assert.InRange(bHint.color.a, 0.6f, 0.9f);
        Player.RunFor(AppConfigurationScript.HINT_ICONS_SHOW_TIME);
        Assert.Equal(0.5f, bHint.color.a, 3);
    }

    [Fact]
    public void AQuietScreenBlinksItsActiveHintsAndTheReminderPlays()
    {
        StartAt(3);
        Animator menu = Menu.GetComponent<Animator>();
        // One second short of the quiet time nothing blinks. After 1.1 s more the quiet time has
        // passed by 0.1 s, layer 3 blinks and layer 5 plays the reminder.
        Player.RunFor(AppConfigurationScript.HINTS_NOTICE_BLINK_TIME_SEC - 1);
        Assert.False(IsPlaying(menu, 3, "HintBNoticeAnimation"));
        Player.RunFor(1.1f);
        Assert.True(IsPlaying(menu, 3, "HintBNoticeAnimation"));
        Assert.False(IsPlaying(menu, 4, "HintPicNoticeAnimation"));
        Assert.True(IsPlaying(menu, 5, "HintsReminderShow"));
    }

    [Fact]
    public void APressOnAMarkResetsTheQuietTimeAndGivesTheGoodClick()
    {
        StartAt(3);
        Animator menu = Menu.GetComponent<Animator>();
        Player.RunFor(AppConfigurationScript.HINTS_NOTICE_BLINK_TIME_SEC - 1);
        Press(Door(3));
        Assert.True(IsPlaying(menu, 1, "GoodUIClickAnimation"));
        // The press at blink time minus 1 restarts the quiet count, so 2 s later, which is 1 s
        // past the first deadline, no blink has begun.
        Player.RunFor(2);
        Assert.False(IsPlaying(menu, 3, "HintBNoticeAnimation"));
    }
}

public class HintsTests : GameTest
{
    [Fact]
    public void ABinocularHintSpendsOneAndShowsTheScreensHintsForTheirTime()
    {
        StartAt(3);
        Player.RunFor(1);
        Image hint = Door(3).transform.GetChild(0).gameObject.GetComponent<Image>();
        Assert.False(hint.enabled);
        Press("BHintImage");
        Player.Frame();
        // A fresh save holds one binocular hint, so one press takes it from 1 to 0, both in
        // storage and on the label.
        Assert.Equal(0, Saved().payment.bHintCount);
        Assert.Equal("0", TextOf("BHintText"));
        Assert.True(hint.enabled);
        // The event names the screen's object, TestScreen3.
        Assert.Contains("Design BHint Activated:TestScreen3 = 1", GameAnalyticsSent);
        Player.RunFor(AppConfigurationScript.BINOCULAR_HINT_SHOW_TIME);
        Assert.False(hint.enabled);
    }

    [Fact]
    public void APictureHintSpendsOneAndShowsItsPicture()
    {
        StartAt(3);
        // CheckHints follows, so the button picks up the new picHint.
        Screen(3).picHint = HintsManager.SCREEN4__HALF_SOLUTION;
        Screen(3).CheckHints();
        Press("PicHintImage");
        Assert.Equal(0, Saved().payment.picHintCount);
        Player.RunFor(0.5f);
        PictureHintCanvasScript popup = Find<PictureHintCanvasScript>();
        Assert.Same(Resources.Load<Sprite>("Hints/hint0002"), popup.transform.GetChild(0).GetComponent<Image>().sprite);
        // The picture hint button is hidden while its popup is open and comes back after X closes
        // it.
        Assert.False(FindAny("PicHintImage").GetComponent<Image>().enabled);
        Press("XButton");
        Player.RunFor(0.6f);
        Assert.Null(Find<PictureHintCanvasScript>());
        Assert.True(FindAny("PicHintImage").GetComponent<Image>().enabled);
    }

    [Fact]
    public void ASelfHandledPictureHintGoesToTheScreen()
    {
        StartAt(3);
        // Indices from PIC_HINT_SELF_HANDLED_BASE_ID up go to the screen's HandleSelfPicHint and
        // open no popup.
        Screen(3).picHint = HintsManager.PIC_HINT_SELF_HANDLED_BASE_ID + 2;
        Screen(3).CheckHints();
        Press("PicHintImage");
        Assert.Equal(HintsManager.PIC_HINT_SELF_HANDLED_BASE_ID + 2, Screen(3).selfHandledHint);
        Assert.Null(Find<PictureHintCanvasScript>());
    }

    [Fact]
    public void WithNoHintLeftTheBuyPopupOpensAndAWatchedVideoAddsOneOfThatType()
    {
        StartAt(3);
        Game.playerData.payment.bHintCount = 0;
        Press("BHintImage");
        Player.RunFor(0.6f);
        HintsBuyCanvasScript popup = Find<HintsBuyCanvasScript>();
        Assert.True(popup.gameObject.activeSelf);
        // The pause button is hidden while the buy popup is open.
        Assert.False(FindAny("PausePressImage").activeSelf);
        Press("WatchMovieButton");
        Player.RunFor(0.6f);

        Assert.Null(Find<HintsBuyCanvasScript>());
        PlayerDataVO saved = Saved();
        // The video adds one binocular hint (0 to 1); the picture count is still the fresh save's
        // 1.
        Assert.Equal(1, saved.payment.bHintCount);
        Assert.Equal(1, saved.payment.picHintCount);
        Assert.Equal(1, saved.general.numOfRewardedVideoWatched);
        Assert.True(FindAny("PausePressImage").activeSelf);
    }

    [Fact]
    public void ClosingTheBuyPopupAddsNothing()
    {
        StartAt(3);
        Game.playerData.payment.picHintCount = 0;
        Screen(3).picHint = HintsManager.SCREEN4__IN_ELEVATOR;
        Screen(3).CheckHints();
        Press("PicHintImage");
        Player.RunFor(0.6f);
        // Escape closes the buy popup; no hint is added and no picture popup follows.
        Player.PressKey(KeyCode.Escape);
        Player.RunFor(0.6f);
        Assert.Null(Find<HintsBuyCanvasScript>());
        Assert.Equal(0, Game.playerData.payment.picHintCount);
        Assert.Null(Find<PictureHintCanvasScript>());
    }
}

public class HintVisualsTests : GameTest
{
    [Fact]
    public void AHintArrowTurnsByQuartersAndHidesAfterItsTime()
    {
        GameObject arrow = Obj("Arrow", null, typeof(Image), typeof(BHintArrowScript));
        Player.Frame();
        // The arrow shows from one second after now, with direction 3. It turns three quarters,
        // 270 degrees, at once and stays hidden until that start time.
        arrow.GetComponent<BHintArrowScript>().ShowHintCircle(Time.time + 1, 3);
        Assert.Equal(270f, arrow.transform.eulerAngles.z);
        Player.RunFor(0.5f);
        Assert.False(arrow.GetComponent<Image>().enabled);
        // At 1.5 s the start time has passed and the arrow shows; it hides again
        // BINOCULAR_HINT_SHOW_TIME later.
        Player.RunFor(1f);
        Assert.True(arrow.GetComponent<Image>().enabled);
        Player.RunFor(AppConfigurationScript.BINOCULAR_HINT_SHOW_TIME);
        Assert.False(arrow.GetComponent<Image>().enabled);
    }

    [Fact]
    public void AHintCircleTurnsWhileShown()
    {
        GameObject circle = Obj("Circle", null, typeof(Image), typeof(BHintCircleScript));
        Player.Frame();
        circle.GetComponent<BHintCircleScript>().ShowHintCircle(Time.time, 0);
        Player.RunFor(1f);
        Assert.True(circle.GetComponent<Image>().enabled);
        // Started now, the circle has turned about a quarter, about 90 degrees, after 1 s.
        Assert.InRange(circle.transform.eulerAngles.z, 80f, 100f);
    }

    [Fact]
    public void TheSidedHintArrowShowsAndHidesByItself()
    {
        GameObject arrow = Obj("HintArrow", null, typeof(Animator), typeof(SpriteRenderer), typeof(HintArrowScript));
        Player.Frame();
        Assert.False(arrow.GetComponent<SpriteRenderer>().enabled);
        // A 1 s ShowHint shows the sprite and plays the show animation at once. After 1.1 s the
        // hide animation plays and IsShown is false.
        arrow.GetComponent<HintArrowScript>().ShowHint(1f, HintDataVO.TYPE.Side);
        Assert.True(arrow.GetComponent<SpriteRenderer>().enabled);
        Assert.True(arrow.GetComponent<HintArrowScript>().IsShown());
        Assert.True(IsPlaying(arrow.GetComponent<Animator>(), 0, "ArrowShowAnimation"));
        Player.RunFor(1.1f);
        Assert.True(IsPlaying(arrow.GetComponent<Animator>(), 0, "ArrowHideAnimation"));
        Assert.False(arrow.GetComponent<HintArrowScript>().IsShown());
    }
}
