using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A screen of the rooms whose managers are not part of this code: it only reports in, starts and
/// finishes, so that a scene holds the number of screens ScreensManager waits for.
/// </summary>
public class TestScreen : ScreenBaseScript
{
    /// <summary>
    /// Screen index passed to the base class in Start; BuildScene sets it in the same statement
    /// that adds the component.
    /// </summary>
    public int index;
    /// <summary>
    /// Set once OnStartScreen runs, so a test can see that ScreensManager started this screen.
    /// </summary>
    public bool started;

    /// <summary>
    /// Copies index into mScreenIndex before InitBaseScript and StartCommon, so both run with this
    /// screen's index rather than the field's default.
    /// </summary>
    void Start()
    {
        mScreenIndex = index;
        InitBaseScript();
        StartCommon();
    }

    /// <summary>
    /// picHint is what GetPicHintIndex reports; tests set it and then call CheckHints.
    /// selfHandledHint keeps the last index given to HandleSelfPicHint.
    /// </summary>
    public int picHint;
    public int selfHandledHint;

    public override void OnStartScreen()
    {
        started = true;
        // The hint checks run as the screen starts, so the hint buttons match this screen from the
        // start.
        CheckHints();
    }

    /// <summary>
    /// Public so a test can rerun both hint checks after changing picHint or hiding the door.
    /// </summary>
    public void CheckHints()
    {
        CheckPicHintActivation();
        CheckBHintActivation();
    }

    /// <summary>
    /// Ignores activated and returns picHint whichever state the caller asks about.
    /// </summary>
    public override int GetPicHintIndex(bool activated) { return picHint; }

    public override void HandleSelfPicHint(int picHintIndex) { selfHandledHint = picHintIndex; }

    public void Finish(bool needToSaveGame, int nextScreenIndex = -1) { SendScreenFinishedEvent(needToSaveGame, nextScreenIndex); }
}

/// <summary>
/// Each test is a fresh start of the program with its own saved data. The scenes are built here as
/// the game's scenes hold them (the engine's part); everything else runs through the game's code.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh GUID folder under the temp path per instance. xUnit makes a new instance for each
    /// test, so no test sees another's saved data.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Row n-1 lists the screen indices of SceneN. For example, Scene6 holds 10 to 16 (Range(10,
    /// 7)) and Scene9 holds 34 to 36; together the rows cover 0 to 36 once each.
    /// </summary>
    static readonly int[][] ScreensOfScene =
    {
        new[] { 0, 1 }, new[] { 2, 3 }, new[] { 4, 5 }, new[] { 6, 7 }, new[] { 8, 9 },
        Enumerable.Range(10, 7).ToArray(), Enumerable.Range(17, 11).ToArray(), Enumerable.Range(28, 6).ToArray(), new[] { 34, 35, 36 }
    };

    /// <summary>No test leaves this machine: the server settings point at a closed local port unless a test's own server answers.</summary>
    protected GameTest()
    {
        AppConfigurationScript.SERVICE_DATA_URL = "http://127.0.0.1:1/HelloUser.php";
        AppConfigurationScript.SERVICE_EMAIL_URL = "http://127.0.0.1:1/GetEmail.php";
        AppConfigurationScript.SHOW_UI_MARKS = false;
        AppConfigurationScript.DEV_SETTINGS_VISIBLE = false;
        Player.Reset(DataPath);
        // With this hook, loading a scene by name runs BuildScene for it.
        Player.SceneLoaded = BuildScene;
    }

    public void Dispose()
    {
        // Resets again before deleting, then removes the folder and all under it; the Exists check
        // covers a test that never wrote any data.
        Player.Reset(DataPath);
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    protected static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    protected static T Find<T>() where T : Component
    {
        // First component of type T on any object, or null when there is none; tests assert that
        // null after a popup has closed.
        return Engine.AllObjects().SelectMany(go => go.GetComponents<T>()).FirstOrDefault();
    }

    protected static GameObject FindAny(string name)
    {
        // Matches the exact name and returns the first hit or null; tests use it for objects they
        // check as hidden, such as PausePanel after Continue.
        return Engine.AllObjects().FirstOrDefault(go => go.name == name);
    }

    /// <summary>
    /// Throws when no object has that name.
    /// </summary>
    protected static string TextOf(string name) { return FindAny(name).GetComponent<Text>().text; }

    /// <summary>
    /// Calls the Button's onClick listeners directly, with no pointer event in between.
    /// </summary>
    protected static void Press(GameObject mark) { mark.GetComponent<Button>().onClick.Invoke(); }

    /// <summary>The player's press on a button or a screen's mark by name: only a shown one can be pressed.</summary>
    protected static void Press(string button) { Press(GameObject.Find(button)); }

    protected static bool IsPlaying(Animator animator, int layer, string state) { return animator.GetCurrentAnimatorStateInfo(layer).IsName(state); }

    /// <summary>AudioManager's channels 1 to 3 are 0 to 2; 3 is the background music.</summary>
    protected static AudioSource Channel(int i) { return AudioManager.Instance.gameObject.GetComponents<AudioSource>()[i]; }

    protected static PauseMenuScript Menu { get { return Find<PauseMenuScript>(); } }

    /// <summary>The game as the player opens it: Scene1 with its two screens, the opening screen started.</summary>
    protected void BootScene1()
    {
        Player.Boot();
        BuildScene("Scene1");
        Player.RunFor(0.2f);
    }

    /// <summary>Boots, then goes to a screen as the developer settings do.</summary>
    protected void StartAt(int screenIndex)
    {
        BootScene1();
        ScreensManager.Instance.SetScreen(screenIndex);
        // Gives the switch half a second; the assert stops the test at once if the screen was not
        // reached.
        Player.RunFor(0.5f);
        Assert.Equal(screenIndex, ScreensManager.Instance.currentScreen);
    }

    protected void BuildScene(string sceneName)
    {
        GameObject all = Obj("All", null);
        // Substring(5) drops the "Scene" prefix, so "Scene2" gives row 1, which is screens 2 and
        // 3. A name without a number from 1 to 9 throws.
        int[] screens = ScreensOfScene[int.Parse(sceneName.Substring(5)) - 1];
        foreach (int index in screens)
        {
            // Indices 0, 1, 5, 11 and 36 get rooms with their real managers; the room objects are
            // named one lower (Screen4, Screen10, Screen35).
            if (index == 0) OpeningScreen(all);
            else if (index == 1) IntroMovie(all);
            else if (index == 5) ElevatorRoom(all);
            else if (index == 11) PipesJunction(all);
            else if (index == 36) LastRoom(all);
            else
            {
                // Each other index gets a TestScreen whose first child, UIDoorImage, holds a
                // DoorHint circle, so the screen has a binocular hint to show. Door and the hint
                // tests rely on this child order.
                GameObject screen = Obj("TestScreen" + index, all);
                GameObject door = Obj("UIDoorImage", screen, typeof(Image));
                Obj("DoorHint", door, typeof(Image), typeof(BHintCircleScript));
                screen.AddComponent<TestScreen>().index = index;
            }
        }
    }

    protected static TestScreen Screen(int index)
    {
        return Engine.AllObjects().SelectMany(go => go.GetComponents<TestScreen>()).First(s => s.index == index);
    }

    static void OpeningScreen(GameObject all)
    {
        GameObject screen = Obj("OpeningScreen", all, typeof(OpeningScreenManager));
        GameObject canvas = Obj("OpeningCanvas", screen);
        foreach (string button in new[] { "PlayButton", "ContinueButton", "NewGameButton", "GPGSignIn", "GPGSignAcheivements" })
            Obj(button, canvas, typeof(Button));
        // FindAny reaches the PlayButton made in the loop just above, so these steps must stay in
        // this order.
        Obj("PlayButtonText", FindAny("PlayButton"), typeof(Text));
        Obj("SoundOnImage", Obj("SoundOnButton", canvas, typeof(Button)), typeof(Image));
        Obj("SoundOffImage", Obj("SoundOffButton", canvas, typeof(Button)), typeof(Image));
        Obj("VersionNumberText", canvas, typeof(Text));
        Obj("AboutBack", Obj("AboutCanvas", screen), typeof(Text));
        GameObject panel = Obj("SettingsPanel", screen);
        for (int i = 1; i <= 10; i++) Obj("SettingsButton" + i, panel, typeof(Button));
        // The settings canvas is built as a root object, not under the opening screen.
        SettingsCanvas();
    }

    protected static GameObject SettingsCanvas()
    {
        GameObject canvas = Obj("SettingsCanvas", null);
        Obj("SettingsBKPanel", canvas, typeof(Image));
        GameObject settings = Obj("SettingsImage", canvas, typeof(Image));
        settings.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 710);
        Obj("RopeImage", settings, typeof(Image));
        GameObject buttons = Obj("SettingButtonsContainer", settings);
        Obj("RestorePurchaseButton", buttons, typeof(Button));
        Obj("SettingsGPGText", buttons, typeof(Text));
        GameObject moreGames = Obj("MoreGamesContainer", settings);
        Obj("Game6Button", moreGames, typeof(Button));
        canvas.AddComponent<SettingsCanvasScript>();
        return canvas;
    }

    static void IntroMovie(GameObject all)
    {
        GameObject screen = Obj("IntroMovie", all);
        Animator animator = screen.AddComponent<Animator>();
        // entry names the first state. events pairs each state with the method called when it
        // ends, written as state:method with pairs separated by semicolons.
        animator.entry = "IntroMovieAnimation1";
        animator.events = "IntroMovieAnimation1:OnAnimation1Finished;IntroMovieAnimation2:OnAnimation2Finished";
        foreach (string part in new[] { "FirstPart", "SecondPart", "ThirdPart", "ForthPart", "FifthPart" }) Obj(part, screen);
        Obj("SkipButtonText", Obj("Canvas", screen), typeof(Text));
        // The manager is added after its parts, so they exist when it is attached.
        screen.AddComponent<IntroMovieScreenManager>();
    }

    static void ElevatorRoom(GameObject all)
    {
        GameObject screen = Obj("Screen4", all);
        Obj("BackgroundImage", screen, typeof(Image));
        foreach (string mark in new[] { "UIGoToStairsLeftPositionImage", "UIStairsPositionImage", "UIElevatorPositionImage", "UIElevatorOutPositionImage", "UIElevatorGamePositionImage", "NM_GameButtonCloseImage" })
            Obj(mark, screen, typeof(Image));
        GameObject buttons = Obj("GameButtonsCanvas", screen);
        // Five pairs, 0 to 4: an NM_GameButton image on the screen and a Game image on the buttons
        // canvas.
        for (int i = 0; i < 5; i++)
        {
            Obj("NM_GameButton" + i + "Image", screen, typeof(Image));
            Obj("Game" + i + "Image", buttons, typeof(Image));
        }
        foreach (string clip in new[] { "hero4_baked", "light4_baked", "elevator4_baked", "box4_baked" }) Obj(clip, screen, typeof(GAF.Core.GAFBakedMovieClip));
        screen.AddComponent<Screen4Manager>();
    }

    static void PipesJunction(GameObject all)
    {
        GameObject screen = Obj("Screen10", all);
        Obj("BackgroundImage", screen, typeof(Image));
        foreach (string mark in new[] { "UI_AL10GoLeftImage", "UI_AD10GoDownImage", "UI_AR10GoRightImage" }) Obj(mark, screen, typeof(Image));
        Obj("hero10_baked", screen, typeof(GAF.Core.GAFBakedMovieClip));
        Obj("red10a_baked", screen, typeof(GAF.Core.GAFBakedMovieClip));
        screen.AddComponent<Screen10Manager>();
    }

    static void LastRoom(GameObject all)
    {
        GameObject screen = Obj("Screen35", all);
        Obj("BackgroundImage", screen, typeof(Image));
        foreach (string clip in new[] { "hero35_baked", "cloud35_baked", "weesh35_baked" }) Obj(clip, screen, typeof(GAF.Core.GAFBakedMovieClip));
        screen.AddComponent<Screen35Manager>();
    }

    /// <summary>The saved progress as a fresh start of the game reads it back.</summary>
    /// <summary>The mark of a TestScreen, holding its binocular hint.</summary>
    protected static GameObject Door(int screenIndex) { return Screen(screenIndex).transform.GetChild(0).gameObject; }

    /// <summary>
    /// Reads what LocalStorage holds into a new PlayerDataVO, so asserts see what was written
    /// rather than the live Game.playerData.
    /// </summary>
    protected static PlayerDataVO Saved()
    {
        var data = new PlayerDataVO();
        data.LoadFromString(LocalStorage.LoadPlayerData());
        return data;
    }

    protected static string CaptureLog(Action run)
    {
        // The old writer is put back in finally even when run throws. Tests run one at a time, so
        // swapping the shared Console.Out does not mix their output.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// The events GameAnalytics has recorded, as strings such as "Design BHint
    /// Activated:TestScreen3 = 1".
    /// </summary>
    protected static List<string> GameAnalyticsSent { get { return GameAnalyticsSDK.GameAnalytics.sent; } }
}
