/*
 * Runs a game made of numbered screens spread over nine Unity scenes, and moves between screens
 * behind an open/close transition movie. Initialize does one-time setup of services, language,
 * player data and blocking checks. Each screen object reports itself through ScreenInitFinished,
 * and once a scene's expected count is reached PrepareNewScene picks a screen and calls SetScreen.
 * A finished screen calls OnScreenFinished, which records time, saves and plays "close". When that
 * sequence stops, OnOpeningMovieStop calls SetScreen, which may hand off to LoadNewScene to switch
 * scenes and restart registration.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GAF.Core;


public class ScreensManager : Singleton<ScreensManager>
{
    //prefab
    public GAFBakedMovieClip mOpeningMovie;

    /// <summary>
    /// One slot per screen, indexed by eSCREENS_INDICES values; ScreenInitFinished fills the slots
    /// of the loaded scene and PrepareToUnloadScene nulls them again before a scene change.
    /// </summary>
    GameObject[] mScreens = new GameObject[37];

    /// <summary>
    /// Index of the screen shown now; SetScreen treats SCREEN_UNITIALIZED as no active screen,
    /// which is also the value LoadNewScene sets when a scene load begins.
    /// </summary>
    public int currentScreen = -1;

    /// <summary>
    /// True from the moment a screen starts until OnScreenFinished; while it is true,
    /// OnOpeningMovieStop ignores the transition movie stopping, so only a finished screen's
    /// "close" sequence leads to the next SetScreen.
    /// </summary>
    bool mDuringScreen = false;

    /// <summary>
    /// Guards the one-time block in Initialize and, while false, makes ScreenInitFinished defer the
    /// scene start until Initialize completes.
    /// </summary>
    bool mBInitialized = false;

    /// <summary>
    /// Next screen chosen by OnScreenFinished, read when the "close" sequence stops.
    /// </summary>
    int mNextScreenIndex = 0;

    /// <summary>
    /// Whether the next screen keeps the current background music; stored by OnScreenFinished and
    /// reused by PrepareNewScene when the next screen lives in another scene.
    /// </summary>
    bool mKeepBackgroundMusicNextScreenIndex = false;

    /// <summary>
    /// Passed to SetScreen as needToShowCheckpointAnimation, so the checkpoint animation plays
    /// after a screen that saved the resume point.
    /// </summary>
    bool mGameWasSaved = false;

    /// <summary>
    /// True while LoadNewScene waits for the asynchronous load; screens registering in that window
    /// only mark a pending start, which LoadNewScene runs once the load is done.
    /// </summary>
    bool mDuringLoadingScene = false;

    //prefab
    public GameObject mGameMenuCanvas;
    public PauseMenuScript mGameMenuCanvasScript;

    /// <summary>
    /// Every Show/Hide animation helper below plays states on this animator, so the menu canvas
    /// must exist before SetScreen or those helpers run.
    /// </summary>
    Animator mGameMenuCanvasAnimator;

    //one time only
    GameObject mBadClickImage;
    GameObject mGoodUICircleImage;


    /// <summary>
    /// Time.time when the current screen started; OnScreenFinished subtracts it to get that
    /// screen's play time.
    /// </summary>
    float mTotalScreenTimeCounter;

    /// <summary>
    /// Script of the active screen; hint calls are routed to it, and IsCurrentScreenAfterDLC
    /// returns false while it is null.
    /// </summary>
    ScreenBaseScript mCurrentScreenScript;

    /// <summary>
    /// Root object named "All" in the loaded scene, looked up again in each PrepareNewScene;
    /// SetScreen moves it back to the origin.
    /// </summary>
    GameObject mAllGameObject;


    /// <summary>
    /// Protected, so code outside the class hierarchy cannot construct it with new.
    /// </summary>
    protected ScreensManager()
    {
    }

    /// <summary>
    /// May run before or after the scene's screens have registered: if they finished first,
    /// mScreenIsPendingStart is set and the scene is started at the end of the one-time block.
    /// Later calls only refresh mFirstScreenInScene.
    /// </summary>
    public void Initialize()
    {
        // Outside Scene1 the first screen starts after a one-second delay (see SetScreen); this is
        // the only place that flag is set to true.
        if (SceneManager.GetActiveScene().name != "Scene1")
        {
            mFirstScreenInScene = true;
        }

        if (!mBInitialized)
        {
            // Set when the installer check blocks the user; it suppresses the privacy popup below.
            bool appleBlocked = false;
            // The transition movie is created once and kept across screens; its stop event drives
            // every screen change that goes through OnScreenFinished.
            mOpeningMovie = ((GameObject)Instantiate(Resources.Load("open_close_baked", typeof(GameObject)))).GetComponent<GAFBakedMovieClip>();
            mOpeningMovie.on_stop_play += this.OnOpeningMovieStop;

            //init google leader board
            GooglePlayGames.PlayGamesPlatform.Activate();
            SocialServicesHelper.Instance.SignIn(false);

            //set the game lang


            Debug.Log("Current language: " + Application.systemLanguage.ToString());
            // Simplified Chinese maps to the "Chinese" language key; any other system language is
            // passed by its enum name.
            if (Application.systemLanguage.ToString() == "ChineseSimplified")
            {
                Debug.Log("Using regular Chinese translation");
                LangScript.setLanguage("Chinese");
            }
            else
            {
                LangScript.setLanguage(Application.systemLanguage.ToString());
            }

            Singleton<AnalyticsUtils>.Instance.Initialize();
            Singleton<FBUtils>.Instance.Initialize();
            Singleton<MyIAPManager>.Instance.Initialize();
            Singleton<SupersonicUtils>.Instance.Initialize();


            // GameManager must be initialized before playerData is read below.
            Singleton<GameManager>.Instance.Initialize();

            // Captured before the flag is cleared and saved below, so the installer report and the
            // server update further down still see the first-launch value.
            bool isFirstTime = Singleton<GameManager>.Instance.playerData.general.isFirstTime;
            if (isFirstTime)
            {
                Singleton<AnalyticsUtils>.Instance.SendDeviceLanguage(Application.systemLanguage.ToString());
            }

            if (Singleton<GameManager>.Instance.playerData.general.isFirstTime)
            {
                Singleton<GameManager>.Instance.playerData.general.isFirstTime = false;
                Singleton<GameManager>.Instance.SaveData();
                Singleton<AnalyticsUtils>.Instance.SendABTestingInit(Singleton<GameManager>.Instance.playerData.general.ABNumber);
            }

            string installerName = PlatformUtils.getAndroidInstallerName();
            // A non-Google Play installer gets the blocking canvas, loses SettingsCanvas, is
            // reported on first launch only, and skips the privacy popup; the rest of
            // initialization still runs.
            if (! PlatformUtils.InstalledFromGooglePlay(installerName))
            {
                if (isFirstTime)
                {
                    Singleton<AnalyticsUtils>.Instance.SendAndroidStonlen(installerName);
                }

                BlockUserCanvasScript blockUserCanvas = ((GameObject)Instantiate(Resources.Load("BlockUserCanvas", typeof(GameObject)))).GetComponent<BlockUserCanvasScript>();
                blockUserCanvas.SetMessage(LangScript.getString("USER_BLOCKED_MESSAGE"));
                Destroy(GameObject.Find("SettingsCanvas"));
                appleBlocked = true;
            }

            // The listener is registered before the popup is created so its close event is
            // handled; the handler saves the agreement, so the popup is not shown on later
            // launches.
            if (!Singleton<GameManager>.Instance.playerData.general.privacyPolicyAgreed && !appleBlocked)
            {
                Singleton<EventManagerScript>.Instance.StartListening("event_privacyPopupClosed", this.OnPrivacyPolicyClosed);
                Instantiate(Resources.Load("PrivacyPolicyCanvas", typeof(GameObject)));
            }

            // Registered before the server update coroutine starts; the handler removes itself
            // after one call.
            Singleton<EventManagerScript>.Instance.StartListening("event__serverTransactionFinished", this.OnServerTransactionFinished);

            StartCoroutine(ServerUtilsScript.Instance.UpdataDataFromServer(isFirstTime, Application.systemLanguage.ToString()));


            // Starting directly in another scene: the menu canvas is created here instead of in
            // PrepareNewScene, and UI marks are switched on.
            if (SceneManager.GetActiveScene().name != "Scene1")
            {
                Debug.Log("We are on scene (" + SceneManager.GetActiveScene().name + "), this is only for debug purpose!!!");
                mGameMenuCanvas = (GameObject)Instantiate(Resources.Load("GameMenuCanvas", typeof(GameObject)));
                mGameMenuCanvasScript = mGameMenuCanvas.GetComponent<PauseMenuScript>();
                mGameMenuCanvasAnimator = mGameMenuCanvas.GetComponent<Animator>();
                AppConfigurationScript.SHOW_UI_MARKS = true;
            }
            mBInitialized = true;
            // Screens that finished registering before initialization left a pending start; it is
            // run now.
            if (mScreenIsPendingStart)
            {
                PrepareNewScene();
            }
        }
    }

    /// <summary>
    /// Runs once: it unsubscribes itself, then records and saves the agreement.
    /// </summary>
    private void OnPrivacyPolicyClosed(object obj)
    {
        Singleton<EventManagerScript>.Instance.StopListening("event_privacyPopupClosed", this.OnPrivacyPolicyClosed);
        Singleton<GameManager>.Instance.playerData.general.privacyPolicyAgreed = true;
        Singleton<GameManager>.Instance.SaveData();
    }

    /// <summary>
    /// True only when a screen script is set and the current index is 8 or more; before the first
    /// screen starts it is false.
    /// </summary>
    public bool IsCurrentScreenAfterDLC()
    {
        if (mCurrentScreenScript != null)
        {
            return (currentScreen >= 8);
        }
        return false;
    }

    private void OnServerTransactionFinished(object obj)
    {
        Singleton<EventManagerScript>.Instance.StopListening("event__serverTransactionFinished", this.OnServerTransactionFinished);
        // A blocked user gets a blocking canvas showing the message stored in playerData.
        if (Singleton<GameManager>.Instance.playerData.blockUser.blockUser)
        {
            Debug.Log("Blocking user with reason: " + Singleton<GameManager>.Instance.playerData.blockUser.blockMessage);
            GameObject blockUserCanvas = ((GameObject)Instantiate(Resources.Load("BlockUserCanvas", typeof(GameObject))));
            blockUserCanvas.GetComponent<BlockUserCanvasScript>().SetMessage(Singleton<GameManager>.Instance.playerData.blockUser.blockMessage);
        }
    }

    /// <summary>
    /// Receives every stop of the transition movie but acts only when the "close" sequence ended
    /// and no screen is running, which is the state OnScreenFinished leaves behind.
    /// </summary>
    private void OnOpeningMovieStop(GAFInternal.Core.IGAFMovieClip movieClip)
    {
        string currentSequenceName = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());

        if (!mDuringScreen)
        {
            if (currentSequenceName == "close")
            {
                // mGameWasSaved goes in as needToShowCheckpointAnimation.
                SetScreen(mNextScreenIndex, mKeepBackgroundMusicNextScreenIndex, mGameWasSaved);
            }
        }
    }

    /// <summary>
    /// Counts ScreenInitFinished calls for the current scene and is reset by LoadNewScene. The
    /// array below is indexed by the active scene's build index; its counts (2,2,2,2,2,7,11,6,3)
    /// match the groups PrepareToUnloadScene clears for Scene1 to Scene9 in order, e.g. Scene7
    /// holds SCREEN_18 to SCREEN_28, eleven screens.
    /// </summary>
    int mNumOfScreensInSceneThatAreInitialized = 0;
    //must update the array when adding screens and change scenes ScreenIndex array
    int[] mNumOfScreensInSceneThatNeedToBeInitializedInScene = {2,2,2,2,2, 7, 11, 6, 3  };

    /// <summary>
    /// Set when a scene's screens are all registered but the manager cannot start yet (not
    /// initialized, or still loading); Initialize and LoadNewScene check it and call
    /// PrepareNewScene.
    /// </summary>
    bool mScreenIsPendingStart = false;

    /// <summary>
    /// Called by each screen object once its own setup is done. The scene starts on the exact call
    /// that makes the count equal the expected number, so with an expected count of 7 the seventh
    /// call triggers it; a count that never reaches it leaves the scene unstarted.
    /// </summary>
    public void ScreenInitFinished(int screenIndex, GameObject screenGameObject )
    {
        mNumOfScreensInSceneThatAreInitialized++;
        mScreens[screenIndex] = screenGameObject;
        Debug.Log("screens inited: " + mNumOfScreensInSceneThatAreInitialized);
        if (mNumOfScreensInSceneThatAreInitialized == mNumOfScreensInSceneThatNeedToBeInitializedInScene[SceneManager.GetActiveScene().buildIndex])
        {
            Debug.Log("All screens are initialized (" + mNumOfScreensInSceneThatAreInitialized+ "), preparing new scene");
            if (!mBInitialized || mDuringLoadingScene)
            {
                mScreenIsPendingStart = true;
            }
            else
            {
                PrepareNewScene();
            }

        }
    }

    /// <summary>
    /// nextScreenIndex of -1 means the following index, so finishing screen 4 with -1 moves to 5.
    /// Play time and saving happen here, but the switch itself waits for the "close" sequence to
    /// stop (OnOpeningMovieStop).
    /// </summary>
    public void OnScreenFinished(bool needToSaveGame, int nextScreenIndex, bool keepBackgroundMusic)
    {
        //measure time for this screen
        float currentScreenGamePlayTime = Time.time - mTotalScreenTimeCounter;
        Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed += currentScreenGamePlayTime;
        // Rounds the running total to two decimals: 123.456 becomes 12345.6 after *100, rounds to
        // 12346, then divides back to 123.46.
        Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed = Mathf.Round(Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed * 100f) / 100f;

        Debug.Log("Screen " + (currentScreen + 1) + " finished, Total game play time: " + Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed + " sec ");

        // Runs before SaveData below, so the sent flag it may set is saved in the same write.
        CheckTotalGamePlayTime();

        if (nextScreenIndex != -1)
        {
            mNextScreenIndex = nextScreenIndex;
        }
        else
        {
            mNextScreenIndex = currentScreen + 1;
        }

        // Only saving screens move the resume point; SaveData still runs every time so play time
        // is stored.
        if (needToSaveGame)
        {
            Singleton<GameManager>.Instance.playerData.general.lastScreenPlayed = mNextScreenIndex;
        }


        Singleton<GameManager>.Instance.SaveData();

        mKeepBackgroundMusicNextScreenIndex = keepBackgroundMusic;
        mGameWasSaved = needToSaveGame;
        // Cleared before "close" starts so that its stop is acted on.
        mDuringScreen = false;
        mOpeningMovie.setSequence("close", true);
    }

    /// <summary>
    /// Detaches this manager's handler from the screen's finish event before destroying it; null
    /// slots are skipped, so a screen that never registered causes no call.
    /// </summary>
    void UnloadScreen(GameObject screen)
    {
        if (screen != null)
        {
            Debug.Log("Unloading screen: " + screen.name);
            ScreenBaseScript screenBaseScript = screen.GetComponent<ScreenBaseScript>();
            if (screenBaseScript != null)
            {
                screenBaseScript.on_screen_finish -= this.OnScreenFinished;
            }
            Destroy(screen);
        }
    }

    /// <summary>
    /// Destroys and nulls the screens of the active scene, chosen by scene name; these groups must
    /// match the scene ranges in SetScreen and the expected counts above. An unlisted scene name
    /// unloads nothing.
    /// </summary>
    void PrepareToUnloadScene()
    {
        if (SceneManager.GetActiveScene().name == "Scene1")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_1]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_2]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_1] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_2] = null;
        }
        else
        if (SceneManager.GetActiveScene().name == "Scene2")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_3]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_4]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_3] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_4] = null;
        }
        else
       if (SceneManager.GetActiveScene().name == "Scene3")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_5]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_6]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_5] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_6] = null;
        }
        else
        if (SceneManager.GetActiveScene().name == "Scene4")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_7]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_8]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_7] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_8] = null;
        }
        else
        if (SceneManager.GetActiveScene().name == "Scene5")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_9]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_10]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_9] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_10] = null;
        }

        else
        if (SceneManager.GetActiveScene().name == "Scene6")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_11]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_12]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_13]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_14]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_15]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_16]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_17]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_11] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_12] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_13] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_14] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_15] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_16] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_17] = null;
        }

        else
        if (SceneManager.GetActiveScene().name == "Scene7")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_18]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_19]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_20]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_21]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_22]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_23]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_24]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_25]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_26]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_27]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_28]);
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_18] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_19] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_20] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_21] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_22] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_23] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_24] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_25] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_26] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_27] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_28] = null;
        }

        else
        if (SceneManager.GetActiveScene().name == "Scene8")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_29]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_30]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_31]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_32]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_33]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_34]);

            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_29] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_30] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_31] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_32] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_33] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_34] = null;
        }

        else
        if (SceneManager.GetActiveScene().name == "Scene9")
        {
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_35]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_36]);
            UnloadScreen(mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_37]);

            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_35] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_36] = null;
            mScreens[(int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_37] = null;

        }

        
    }

    /// <summary>
    /// Screen to show once a scene load completes; -1 means none, and PrepareNewScene resets it
    /// after use.
    /// </summary>
    private int mPendingScreenIndexToShowAfterSceneLoad = -1;

    bool mFirstScreenInScene = false;

    /// <summary>
    /// The current screen, if any, is closed and hidden first. If the target belongs to a scene
    /// other than the active one, LoadNewScene is started and the method returns; PrepareNewScene
    /// repeats the call after the new scene's screens register. Otherwise the target's slot in
    /// mScreens must already be filled.
    /// </summary>
    public void SetScreen(int newScreenindex, bool keepBackgroundMusicNextScreenIndex = false, bool needToShowCheckpointAnimation = false)
    {
        Debug.Log("Screen changed from: " + currentScreen + " to: " + newScreenindex);

        // Forces a full garbage collection on every screen change, including those that lead to a
        // scene load.
        System.GC.Collect();

        // Shows the loading indicator; it is hidden once the new screen has started.
        ShowOnGoingAnimation();

        // mScreens[currentScreen] must be registered whenever currentScreen is set.
        if (currentScreen != (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_UNITIALIZED)
        {
            ScreenBaseScript screenScript = mScreens[currentScreen].GetComponent<ScreenBaseScript>();
            screenScript.OnPrepareToCloseScreen();
            mScreens[currentScreen].SetActive(false);
        }

        // Each branch maps an index range to the scene that holds it; e.g. SCREEN_20 lies in
        // SCREEN_18..SCREEN_28, so outside Scene7 it triggers a load of Scene7.
        if (newScreenindex == (int) AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_1 || newScreenindex == (int) AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_2)
        {
            if (SceneManager.GetActiveScene().name != "Scene1")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene1"));
                return;
            }
        }
        else
        if (newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_3 || newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_4)
        {
            if (SceneManager.GetActiveScene().name != "Scene2")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene2"));
                return;
            }
        }
        else
        if (newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_5 || newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_6)
        {
            if (SceneManager.GetActiveScene().name != "Scene3")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene3"));
                return;
            }
        }
        else
        if (newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_7 || newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_8)
        {
            if (SceneManager.GetActiveScene().name != "Scene4")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene4"));
                return;
            }
        }
        else
        if (newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_9 || newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_10)
        {
            if (SceneManager.GetActiveScene().name != "Scene5")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene5"));
                return;
            }
        }
        else
        if (newScreenindex >= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_11 && newScreenindex <= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_17)
        {
            if (SceneManager.GetActiveScene().name != "Scene6")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene6"));
                return;
            }
        }
        else
        if (newScreenindex >= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_18 && newScreenindex <= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_28)
        {
            if (SceneManager.GetActiveScene().name != "Scene7")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene7"));
                return;
            }
        }
        else
        if (newScreenindex >= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_29 && newScreenindex <= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_34)
        {
            if (SceneManager.GetActiveScene().name != "Scene8")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene8"));
                return;
            }
        }
        else
        if (newScreenindex >= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_35 && newScreenindex <= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_37)
        {
            if (SceneManager.GetActiveScene().name != "Scene9")
            {
                StartCoroutine(LoadNewScene(newScreenindex, "Scene9"));
                return;
            }
        }

        // Pipe audio is loaded for SCREEN_10 to SCREEN_27 and released on SCREEN_9 or SCREEN_28;
        // any other screen leaves it as it is.
        if (newScreenindex >= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_10 && newScreenindex <= (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_27)
        {
            Singleton<AudioManager>.Instance.PreparePipesAudio();
        }
        else
        if (newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_9 || newScreenindex == (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_28)
        {
            Singleton<AudioManager>.Instance.UnLoadPipesAudio();
        }

        // Skipped for the first screen and right after a scene load, where currentScreen was
        // reset, so sounds are stopped here only when a screen of this scene was active.
        if (currentScreen != (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_UNITIALIZED)
        {
            if (!keepBackgroundMusicNextScreenIndex)
            {
                Singleton<AudioManager>.Instance.StopBackgroundMusic();
            }
            Singleton<AudioManager>.Instance.StopAllSound();
        }

        Singleton<AudioManager>.Instance.PrepareAudioForScreen(newScreenindex, keepBackgroundMusicNextScreenIndex);
        Debug.Log("Starting screen: " + newScreenindex);

        // Play time for OnScreenFinished is counted from here.
        mTotalScreenTimeCounter = Time.time;
        //hide old screen hints
        SetPicHintActive(false);
        SetBinocularHintActive(false);
        mCurrentScreenScript = mScreens[newScreenindex].GetComponent<ScreenBaseScript>();
        // Resets the shared root so a position left by the previous screen does not carry over.
        mAllGameObject.transform.position = Vector2.zero;

        currentScreen = newScreenindex;
        // The "open" sequence is set with false here and with true once StartScreen has run,
        // either below or in StartScreenDelayed.
        mOpeningMovie.setSequence("open", false);
        mScreens[newScreenindex].SetActive(true);

        // Only the first screen after starting outside Scene1 takes the delayed path.
        if (mFirstScreenInScene)
        {
            mFirstScreenInScene = false;
            StartCoroutine(StartScreenDelayed());
        }
        else
        {
            mCurrentScreenScript.StartScreen();
            HideOnGoingAnimation();
            mOpeningMovie.setSequence("open", true);
            mDuringScreen = true;
        }

        if (needToShowCheckpointAnimation)
        {
            ShowCheckpointAnimation();
        }

        // Build index 0 gets no pause button; LoadNewScene disables it while a load runs.
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            mGameMenuCanvasScript.PauseButtonEnabled(true);
        }
    }

    /// <summary>
    /// Waits one second of scaled game time, then does the same steps as the immediate branch in
    /// SetScreen.
    /// </summary>
    IEnumerator StartScreenDelayed()
    {
        yield return new WaitForSeconds(1f);
        mCurrentScreenScript.StartScreen();
        HideOnGoingAnimation();
        mOpeningMovie.setSequence("open", true);
        mDuringScreen = true;

    }

    public void BlinkHints()
    {
        mGameMenuCanvasScript.BlinkHints();
    }

    /// <summary>
    /// Tears down the old scene's screens, resets the current screen and registration counter,
    /// keeps held items across the load, and waits for it to finish. The new scene's screens
    /// register through ScreenInitFinished; if they all do so before the load is reported done, the
    /// start is deferred and run at the end here.
    /// </summary>
    IEnumerator LoadNewScene(int screenIndex, string sceneName)
    {
        PrepareToUnloadScene();
        mPendingScreenIndexToShowAfterSceneLoad = screenIndex;
        mDuringLoadingScene = true;
        currentScreen = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_UNITIALIZED;
        mGameMenuCanvasScript.PauseButtonEnabled(false);
        mNumOfScreensInSceneThatAreInitialized = 0;
        Debug.Log("Loading new scene: " + sceneName);
        //clear the popups queue otherwise it would be loaded in the new screen
        Singleton<GameManager>.Instance.popupsManager.Clear();
        // Items are copied out before clearing and added back after the load, so the player's
        // items survive the scene change.
        ItemsManager.GAME_ITEMS[]  gameItems = Singleton<ItemsManager>.Instance.GetAllItems();
        Singleton<ItemsManager>.Instance.ClearItems();

        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        // Polls the async operation once per frame until Unity reports it done.
        while (!asyncOperation.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Loading scene finished");

        Singleton<ItemsManager>.Instance.AddItems(gameItems);
        // Cleared before the pending check, so screens registering after this point start the
        // scene themselves.
        mDuringLoadingScene = false;
        if (mScreenIsPendingStart)
        {

            PrepareNewScene();
        }


    }

    /// <summary>
    /// Re-finds the "All" root, creates the menu canvas on first use, hides the hint buttons and
    /// calls SetScreen with the pending index, falling back to the scene's first screen by name, or
    /// to SCREEN_1 for an unlisted scene.
    /// </summary>
    void PrepareNewScene()
    {
        // A deferred start is consumed here, so the next scene load waits for its own screens.
        mScreenIsPendingStart = false;
        mAllGameObject = GameObject.Find("All");
        if (mGameMenuCanvas == null)
        {
            mGameMenuCanvas = (GameObject)Instantiate(Resources.Load("GameMenuCanvas", typeof(GameObject)));
            mGameMenuCanvasScript = mGameMenuCanvas.GetComponent<PauseMenuScript>();
            mGameMenuCanvasAnimator = mGameMenuCanvas.GetComponent<Animator>();
        }

        mGameMenuCanvasScript.ShowHintButtons(false, false);

        ShowOnGoingAnimation();

        int nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_1;

        // A pending index from LoadNewScene takes priority and is consumed.
        if (mPendingScreenIndexToShowAfterSceneLoad != -1)
        {
            nextScreenIndex = mPendingScreenIndexToShowAfterSceneLoad;
            mPendingScreenIndexToShowAfterSceneLoad = -1;
        }
        else
        {
            //Scene loaded by default (debug) this code will never be called in release
            switch (SceneManager.GetActiveScene().name)
            {
                case ("Scene1"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_1;
                    break;
                case ("Scene2"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_3;
                    break;
                case ("Scene3"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_5;
                    break;
                case ("Scene4"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_7;
                    break;
                case ("Scene5"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_9;
                    break;
                case ("Scene6"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_11;
                    break;
                case ("Scene7"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_18;
                    break;
                case ("Scene8"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_29;
                    break;
                case ("Scene9"):
                    nextScreenIndex = (int)AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_35;
                    break;
            }
        }
        // Reuses the music and checkpoint flags stored by the OnScreenFinished that led here.
        SetScreen(nextScreenIndex, mKeepBackgroundMusicNextScreenIndex, mGameWasSaved);
    }

    /// <summary>
    /// Clears game state, hint markers and items, then goes through OnScreenFinished toward
    /// SCREEN_1 without moving the resume point, so the normal close transition and, if needed, a
    /// load of Scene1 follow.
    /// </summary>
    public void GoToMainMenu()
    {
        Singleton<GameManager>.Instance.ClearAllStates();
        mGameMenuCanvasScript.SetPicHintActive(false);
        mGameMenuCanvasScript.SetBinocularHintActive(false);
        ItemsManager.Instance.ClearItems();
        OnScreenFinished(false, (int) AppMainConfigurationScript.eSCREENS_INDICES.SCREEN_1, false);

    }


    /// <summary>
    /// Animator.Play with normalized time 0 restarts the state on the given layer; layer 0 carries
    /// the loading indicator, layer 1 the click feedback and layer 2 the checkpoint animation.
    /// </summary>
    public void ShowOnGoingAnimation()
    {
        mGameMenuCanvasAnimator.Play("OnGoingShow", 0, 0f);
    }

    public void HideOnGoingAnimation()
    {
        mGameMenuCanvasAnimator.Play("OnGoingHide", 0, 0f);
    }

    /// <summary>
    /// The image is looked up by name once and cached, then moved to the clicked position.
    /// </summary>
    public void ShowBadUIClick(Vector3 position)
    {
        mGameMenuCanvasAnimator.Play("BadUIClickAnimation", 1, 0f);
        if (mBadClickImage == null)
        {
            mBadClickImage = GameObject.Find("BadClickImage");
        }
        mBadClickImage.transform.position = position;
    }

    public void ShowCheckpointAnimation()
    {
        mGameMenuCanvasAnimator.Play("CheckPointNoTextAnimation", 2, 0f);

    }

    public void ShowGoodIClick(Vector3 position)
    {
        if (mGoodUICircleImage == null)
        {
            mGoodUICircleImage = GameObject.Find("GoodUICircleImage");
        }
        mGameMenuCanvasAnimator.Play("GoodUIClickAnimation", 1, 0f);
        mGoodUICircleImage.transform.position = position;
    }

    /// <summary>
    /// Sends the minimum-play-time event once; fbMinTimeEventSent stays true afterwards and is
    /// persisted by the SaveData call in OnScreenFinished. The total must be strictly greater than
    /// the threshold.
    /// </summary>
    void CheckTotalGamePlayTime()
    {
        if ((Singleton<GameManager>.Instance.playerData.general.totalGameTimePlayed > AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC)
            && !Singleton<GameManager>.Instance.playerData.general.fbMinTimeEventSent)
        {
            Debug.Log("Sending min time for game play event to FB (" + AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC + ")");
            Singleton<GameManager>.Instance.playerData.general.fbMinTimeEventSent = true;
            FBUtils.Instance.SendUserPlayedMinTimeEvent(AppConfigurationScript.MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC);
        }
    }


    public void ShowHintsReminder()
    {
        mGameMenuCanvasScript.ShowHintsReminder();
    }


    /// <summary>
    /// Indices at or above PIC_HINT_SELF_HANDLED_BASE_ID are handled by the screen itself, other
    /// non-zero indices are shown by the menu canvas, and 0 does nothing and sends no analytics.
    /// </summary>
    public void OnPicHintPressed()
    {
        int picHintIndex = mCurrentScreenScript.GetPicHintIndex(true);
        if (picHintIndex >= HintsManager.PIC_HINT_SELF_HANDLED_BASE_ID)
        {
            mCurrentScreenScript.HandleSelfPicHint(picHintIndex);
            Singleton<AnalyticsUtils>.Instance.SendPicHIntActivated(mCurrentScreenScript.name, picHintIndex);
        }
        else
        if (picHintIndex != 0)
        {
            mGameMenuCanvasScript.ShowPicHint(mCurrentScreenScript.name, picHintIndex);
            Singleton<AnalyticsUtils>.Instance.SendPicHIntActivated(mCurrentScreenScript.name, picHintIndex);
        }
    }

    /// <summary>
    /// Forwards to the menu canvas, so the canvas must exist; SetScreen calls this to clear the
    /// previous screen's hint.
    /// </summary>
    public void SetPicHintActive(bool isActive)
    { 
        mGameMenuCanvasScript.SetPicHintActive(isActive);
    }

  

    public void ShowBinocularHint()
    {
        mCurrentScreenScript.ShowBinocularHint();
    }

    public void SetBinocularHintActive(bool isActive)
    {
        mGameMenuCanvasScript.SetBinocularHintActive(isActive);
    }

    public void ShowHintButtons(bool bShowBHint, bool bShowPicHint)
    {
        mGameMenuCanvasScript.ShowHintButtons(bShowBHint, bShowPicHint);
    }
}
