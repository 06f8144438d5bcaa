/*
 * Checks the item bar, the four audio channels, the log line format and several small components:
 * the lamp, camera sizing, objects kept across a scene load, the picture code panel and the A/B
 * product choice. Items and audio start from BootScene1 so their managers exist. The small
 * components are built alone with Obj and given one Player.Frame before use.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemsTests : GameTest
{
    static string[] Icons()
    {
        // Reads the panel's children in order, so these asserts check the order as well as the
        // contents.
        Transform panel = GameObject.Find("ItemsPanel").transform;
        return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).name).ToArray();
    }

    [Fact]
    public void ItemsAreAddedOnceShownAsIconsMovedRemovedAndCleared()
    {
        BootScene1();
        ItemsManager items = ItemsManager.Instance;
        // S2_Cup is listed twice but appears once; AddItem appends to the end.
        items.AddItems(new[] { ItemsManager.GAME_ITEMS.S2_Cup, ItemsManager.GAME_ITEMS.S7_Wheel, ItemsManager.GAME_ITEMS.S2_Cup });
        items.AddItem(ItemsManager.GAME_ITEMS.S31_Coin);
        Assert.Equal(new[] { "S2_Cup", "S7_Wheel", "S31_Coin" }, Icons());
        // Each icon is named after its enum value, and its sprite is loaded from Items/ by that
        // name.
        Assert.Same(Resources.Load<Sprite>("Items/s2_Cup"), GameObject.Find("S2_Cup").GetComponent<Image>().sprite);

        items.MoveItemToEnd(ItemsManager.GAME_ITEMS.S2_Cup);
        Assert.Equal(new[] { "S7_Wheel", "S31_Coin", "S2_Cup" }, Icons());

        items.RemoveItem(ItemsManager.GAME_ITEMS.S7_Wheel);
        // Removing an item that is already gone does nothing. HaveItem is false at once, while the
        // icon is checked only after a frame.
        items.RemoveItem(ItemsManager.GAME_ITEMS.S7_Wheel);
        Assert.False(items.HaveItem(ItemsManager.GAME_ITEMS.S7_Wheel));
        Player.Frame();
        Assert.Equal(new[] { "S31_Coin", "S2_Cup" }, Icons());
        items.AddItem(ItemsManager.GAME_ITEMS.S3_Hammer);
        // The hammer goes to the end, after the earlier reorder.
        Assert.Equal(new[] { ItemsManager.GAME_ITEMS.S31_Coin, ItemsManager.GAME_ITEMS.S2_Cup, ItemsManager.GAME_ITEMS.S3_Hammer }, items.GetAllItems());

        items.ClearItems();
        // As with RemoveItem, a frame passes before the icons are checked.
        Player.Frame();
        Assert.Empty(Icons());
        Assert.Empty(items.GetAllItems());
    }
}

public class AudioTests : GameTest
{
    [Fact]
    public void GeneralScreenAndPipesClipsPlayOnTheirChannels()
    {
        BootScene1();
        AudioManager audio = AudioManager.Instance;
        audio.PlayGeneralSound(AudioManager.Sound_general_popin);
        // General and screen sounds play as one-shots on Channel(0).
        Assert.Equal("popin", Channel(0).lastOneShot.name);

        audio.PrepareAudioForScreen(5, false);
        audio.PlaySound(AudioManager.Sound_s4_open);
        Assert.Equal("open", Channel(0).lastOneShot.name);
        audio.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true);
        // Before PreparePipesAudio the pipes clip is not loaded, so this call leaves Channel(1)
        // with no clip.
        Assert.Null(Channel(1).clip);
        audio.PreparePipesAudio();
        // The third argument delays the start: nothing plays until 1 s has passed.
        audio.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 1f);
        Assert.False(Channel(1).isPlaying);
        Player.RunFor(1.1f);
        Assert.True(Channel(1).isPlaying);
        audio.PlaySound3(AudioManager.Sound_s4_game_click, false);
        Assert.True(Channel(2).isPlaying);
        audio.PlayBackgroundMusicScreen();
        // Background music loops on Channel(3), under the clip's own name backround_music.
        Assert.Equal("backround_music", Channel(3).clip.name);
        Assert.True(Channel(3).loop);

        audio.StopAllSound();
        Assert.False(Channel(1).isPlaying);
        // StopAllSound stops the effect channels but leaves the background music running.
        Assert.True(Channel(3).isPlaying);
    }

    [Fact]
    public void ContinueResumesOnlyWhatPauseStoppedAndSoundsOffKeepsSilence()
    {
        BootScene1();
        AudioManager audio = AudioManager.Instance;
        audio.PrepareAudioForScreen(5, false);
        audio.PlaySound2(AudioManager.Sound_s4_open, true);
        audio.PauseAllSounds();
        Assert.False(Channel(1).isPlaying);
        audio.PlaySound3(AudioManager.Sound_s4_game_click, true);
        audio.StopSound3();
        // Continue restarts only Channel(1), which the pause stopped. Channel(2) was played and
        // stopped during the pause and stays silent.
        audio.ContinueAllSounds();
        Assert.True(Channel(1).isPlaying);
        Assert.False(Channel(2).isPlaying);

        Game.playerData.general.soundsEnabled = false;
        audio.StopAllSound();
        audio.StopBackgroundMusic();
        audio.PlaySound2(AudioManager.Sound_s4_open, true);
        audio.PlayGeneralSound(AudioManager.Sound_general_popout);
        audio.ContinueBackgroundMusicScreen();
        Assert.False(Channel(1).isPlaying);
        // The ?. lets the check pass when no one-shot has played at all.
        Assert.NotEqual("popout", Channel(0).lastOneShot?.name);
        Assert.False(Channel(3).isPlaying);

        Game.playerData.general.soundsEnabled = true;
        audio.PlaySound2(AudioManager.Sound_s4_open, true);
        audio.PauseAllSounds();
        Game.playerData.general.soundsEnabled = false;
        audio.ContinueAllSounds();
        audio.PauseAllSounds();
        Game.playerData.general.soundsEnabled = true;
        audio.ContinueAllSounds();
        // While muted, Continue resumes nothing and the second Pause finds nothing playing. Yet
        // after unmuting, Continue still restarts the loop stopped by the first Pause.
        Assert.True(Channel(1).isPlaying);
    }
}

public class DebugTests : GameTest
{
    [Fact]
    public void LogLinesAreTaggedWithTimeModuleAndMethod()
    {
        string log = CaptureLog(LogTwice);
        // With both flags on, the line starts with HH:MM:SS and [class:method]. With both off, the
        // warning keeps its "Warning:" prefix and shows [:LogTwice] with an empty module. Dropping
        // \r makes the match the same for either line ending.
        Assert.Matches(@"^\d\d:\d\d:\d\d \[DebugTests:LogTwice\] hello\nWarning: \[:LogTwice\] careful", log.Replace("\r", ""));
    }

    static void LogTwice()
    {
        Debug.Log("hello");
        Debug.Instance.isTimeStampShown = false;
        Debug.Instance.isModuleNameShown = false;
        Debug.LogWarning("careful");
        // The flags go back on because Debug.Instance is shared with later tests.
        Debug.Instance.isTimeStampShown = true;
        Debug.Instance.isModuleNameShown = true;
    }
}

public class SmallVisualsTests : GameTest
{
    [Fact]
    public void TheLampFadesInAndOut()
    {
        GameObject lamp = Obj("Lamp", null, typeof(Image));
        Image glow = Obj("Glow", lamp, typeof(Image)).GetComponent<Image>();
        lamp.AddComponent<LightScript>();
        Player.Frame();
        lamp.GetComponent<LightScript>().SwitchLight(true);
        Player.RunFor(0.1f);
        // Switching on fades the glow in: part way at 0.1 s and full by 0.3 s, after which it
        // stays between 0.8 and 1.
        Assert.InRange(glow.color.a, 0.2f, 0.5f);
        Player.RunFor(0.2f);
        Assert.Equal(1f, glow.color.a);
        Player.RunFor(3f);
        Assert.InRange(glow.color.a, 0.8f, 1f);
        lamp.GetComponent<LightScript>().SwitchLight(false);
        // Four seconds after switching off, the glow is fully gone.
        Player.RunFor(4f);
        Assert.Equal(0f, glow.color.a);
    }

    [Fact]
    public void TheCameraSizeFollowsTheAspect()
    {
        GameObject camera = Obj("Main Camera", null, typeof(Camera));
        camera.GetComponent<Camera>().aspect = 2f;
        camera.AddComponent<SetResolution>();
        Player.Frame();
        Assert.Equal(3.2f, camera.GetComponent<Camera>().orthographicSize, 4);
    }

    [Fact]
    public void AnObjectWithDontDestroyScriptOutlivesASceneLoad()
    {
        GameObject kept = Obj("Kept", null, typeof(DontDestroyScript));
        GameObject child = Obj("Child", kept);
        GameObject lost = Obj("Lost", null);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Scene2", UnityEngine.SceneManagement.LoadSceneMode.Single);
        Player.RunFor(0.1f);
        // A destroyed Unity object converts to false. So these asserts show that the kept object
        // and its child survived while the plain root did not.
        Assert.True(kept);
        Assert.True(child);
        Assert.False(lost);
    }

    [Fact]
    public void ThePictureCodePanelShowsAndGoesAfterItsHideAnimation()
    {
        GameObject panel = Obj("PicCodeCanvas", null, typeof(Animator), typeof(PicCodeCanvasScript));
        // The end of the hide animation calls OnHideAnimationFinished, and the panel is gone once
        // CALLBACK_TIME has passed.
        panel.GetComponent<Animator>().events = "PicCodeHideAnimation:OnHideAnimationFinished";
        Player.Frame();
        Assert.True(IsPlaying(panel.GetComponent<Animator>(), 0, "PicCodeShowAnimation"));
        panel.GetComponent<PicCodeCanvasScript>().HidePicCode();
        Player.RunFor(Animator.CALLBACK_TIME + 0.1f);
        Assert.False(panel);
    }

    [Fact]
    public void ABGroupsPickTheirProductIdsAndBundleSet()
    {
        Game.Initialize();
        Game.playerData.general.ABNumber = 1;
        // Group 1 gets the numbered bundle, the standard part-2 product and set A; group 3 gets
        // the "a" bundle and set B; group 4 switches part 2 to IAP_GAME_PART_2a.
        Assert.Equal(Constants.IAP_HAPPY_BUNDLE2, ABTestingUtils.GetHappyBundleAccordingToAB(2));
        Assert.Equal(Constants.IAP_GAME_PART_2, ABTestingUtils.GetPart2BundleAccordingToAB());
        Assert.Same(Constants.HappyBundleSetA, ABTestingUtils.GetHappyBundleSetAccordingToAB());
        Game.playerData.general.ABNumber = 3;
        Assert.Equal(Constants.IAP_HAPPY_BUNDLE5a, ABTestingUtils.GetHappyBundleAccordingToAB(5));
        Assert.Equal(Constants.IAP_GAME_PART_2, ABTestingUtils.GetPart2BundleAccordingToAB());
        Assert.Same(Constants.HappyBundleSetB, ABTestingUtils.GetHappyBundleSetAccordingToAB());
        Game.playerData.general.ABNumber = 4;
        Assert.Equal(Constants.IAP_HAPPY_BUNDLE1, ABTestingUtils.GetHappyBundleAccordingToAB(1));
        Assert.Equal(Constants.IAP_GAME_PART_2a, ABTestingUtils.GetPart2BundleAccordingToAB());
    }
}
