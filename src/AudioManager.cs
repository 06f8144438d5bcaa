/*
 * Plays the game's sound effects and music through four AudioSources that Initialize adds to this
 * object: one for overlapping one-shot effects, two that each hold a single assigned clip, and one
 * for looped music. Clips are loaded from Resources folders and found by exact name. The General
 * set loads once, PrepareAudioForScreen swaps the current screen's folder, and the Pipes set loads
 * and unloads on request and is searched only after the screen set. Every play path checks the
 * player's soundsEnabled flag. Initialize must run before any play, pause or stop call, and
 * PrepareAudioForScreen must run before screen sounds are played.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Protected, so code outside the class hierarchy cannot create an instance with new.
    /// </summary>
    protected AudioManager ()
    {
    }

    //general
    public static string Sound_general_popin = "popin";
    public static string Sound_general_popout = "popout";
    public static string Sound_general_button_click = "button_click";

    //screen1
    public static string Sound_s1_heroIdle1 = "heroIdle1";
    public static string Sound_s1_banana = "banana";
    public static string Sound_s1_heroOut = "heroOut";
    public static string Sound_s1_heroRed = "heroRed";
    public static string Sound_s1_heroWork = "heroWork";
    public static string Sound_s1_redOut = "redOut";

    //screen2
    public static string Sound_s2_open = "open";
    public static string Sound_s2_cap = "cap";
    public static string Sound_s2_fly = "fly";
    public static string Sound_s2_tap = "tap";
    public static string Sound_s2_tap_water = "tap_water";
    public static string Sound_s2_walk_01 = "walk_01";
    public static string Sound_s2_walk_02 = "walk_02";

    //screen3	
    public static string Sound_s3_alarm = "alarm";
    public static string Sound_s3_boss_hair = "boss_hair";
    public static string Sound_s3_hero_walk = "hero_walk";
    public static string Sound_s3_boss_walkToButton = "boss_walkToButton";
    public static string Sound_s3_hero_boss_bossShout = "hero_boss_bossShout";
    public static string Sound_s3_hero_boss_breakWithHammer = "hero_boss_breakWithHammer";
    public static string Sound_s3_hero_boss_breakWithToy = "hero_boss_breakWithToy";
    public static string Sound_s3_hero_boss_goBoss = "hero_boss_goBoss";
    public static string Sound_s3_hero_boss_idleToHide = "hero_boss_idleToHide";
    public static string Sound_s3_hero_boss_open = "hero_boss_open";
    public static string Sound_s3_hero_boss_pressOnButton = "hero_boss_pressOnButton";
    public static string Sound_s3_hero_boss_switch = "hero_boss_switch";
    public static string Sound_s3_hero_boss_takeBroom = "hero_boss_takeBroom";
    public static string Sound_s3_hero_boss_takeHammer = "hero_boss_takeHammer";
    public static string Sound_s3_hero_break = "hero_break";
    public static string Sound_s3_hero_kick = "hero_kick";
    public static string Sound_s3_hero_open = "hero_open";
    public static string Sound_s3_hero_open2 = "hero_open2";
    public static string Sound_s3_hero_takeToy = "hero_takeToy";
    public static string Sound_s3_hero_walk1 = "hero_walk1";
    public static string Sound_s3_hero_walkOut1 = "hero_walkOut1";
    public static string Sound_s3_hero_walkOut2 = "hero_walkOut2";
    public static string Sound_s3_hero_walkOut3 = "hero_walkOut3";
    public static string Sound_s3_man_hammer = "man_hammer";
    public static string Sound_s3_man_toy = "man_toy";
    public static string Sound_s3_music_part3 = "music_part3";
    public static string Sound_s3_pinyata_open = "pinyata_open";
    public static string Sound_s3_water = "water";

    //screen4	
    public static string Sound_s4_elevator1 = "elevator1";
    public static string Sound_s4_enterElevator = "enterElevator";
    public static string Sound_s4_finish_bells = "finish_bells";
    public static string Sound_s4_finish_elevator = "finish_elevator";
    public static string Sound_s4_game_click = "game_click";
    public static string Sound_s4_goGame = "goGame";
    public static string Sound_s4_goStairs = "goStairs";
    public static string Sound_s4_noStairs = "noStairs";
    public static string Sound_s4_open = "open";
    public static string Sound_s4_outElevator = "outElevator";
    public static string Sound_s4_blast = "blast";

    //screen 5	
    public static string Sound_s5_takeFly = "takeFly";
    public static string Sound_s5_floor2_intro = "floor2_intro";
    public static string Sound_s5_takeLight = "takeLight";
    public static string Sound_s5_piece_move1 = "piece_move1";
    public static string Sound_s5_piece_move2 = "piece_move2";
    public static string Sound_s5_up_down = "up_down";
    public static string Sound_s5_finish = "finish";
    public static string Sound_s5_safe_up = "safe_up";
    public static string Sound_s5_safe_Out = "safe_Out";
    public static string Sound_s5_safe_open = "safe_open";
    public static string Sound_s5_safe_finish = "safe_finish";
    public static string Sound_s5_safe_fail = "safe_fail";
    public static string Sound_s5_button = "button";
    public static string Sound_s5_makeFire = "makeFire";
    public static string Sound_s5_makeLove = "makeLove";
    public static string Sound_s5_noPepper = "noPepper";
    public static string Sound_s5_goCoffee = "goCoffee";
    public static string Sound_s5_goIdle = "goIdle";
    public static string Sound_s5_pushFire = "pushFire";
    public static string Sound_s5_push_fire_2 = "push_fire_2";
    public static string Sound_s5_pushLove = "pushLove";
    public static string Sound_s5_takePepper = "takePepper";
    public static string Sound_s5_take = "take";
    public static string Sound_s5_fly = "fly";
    /// <summary>
    /// Lookup uses the value up, not the field name, so the first clip named up in the loaded set
    /// is played.
    /// </summary>
    public static string Sound_s5_fly_game_up = "up";
    public static string Sound_s5_fly_game_ambiant = "fly_ambiant";
    public static string Sound_s5_fly_game_try = "try";
    public static string Sound_s5_fly_game_catch = "catch";
    public static string Sound_s5_pic_code_up = "pic_code_up";
    public static string Sound_s5_pic_code_down = "pic_code_down";

    //screen 6
    public static string Sound_s6_hero_takeWorm = "hero_takeWorm";
    public static string Sound_s6_book_book_up = "book_book_up";
    public static string Sound_s6_book_down = "book_down";
    public static string Sound_s6_book_turnPaper = "book_turnPaper";
    public static string Sound_s6_board_boardSwitch = "board_boardSwitch";
    public static string Sound_s6_bunny_bunny_worm = "bunny_bunny_worm";
    public static string Sound_s6_candy_takeCandy = "candy_takeCandy";
    public static string Sound_s6_carrot_fly = "carrot_fly";
    public static string Sound_s6_fan_fan_1 = "fan_fan_1";
    public static string Sound_s6_fan_fan_2 = "fan_fan_2";
    public static string Sound_s6_fan_fan_3 = "fan_fan_3";
    public static string Sound_s6_fan_fan_stop = "fan_fan_stop";
    public static string Sound_s6_hero_back = "hero_back";
    public static string Sound_s6_hero_fanNo = "hero_fanNo";
    public static string Sound_s6_hero_flyOut = "hero_flyOut";
    public static string Sound_s6_hero_lightNo = "hero_lightNo";
    public static string Sound_s6_hero_openFan = "hero_openFan";
    public static string Sound_s6_hero_openLight = "hero_openLight";
    public static string Sound_s6_hero_out_out2 = "hero_out_out2";
    public static string Sound_s6_hero_putLight = "hero_putLight";
    public static string Sound_s6_hero_startFan = "hero_startFan";
    public static string Sound_s6_hero_takeBird = "hero_takeBird";
    public static string Sound_s6_hero_under = "hero_under";
    public static string Sound_s6_leaf_takeLeaf = "leaf_takeLeaf";
    public static string Sound_s6_pan_takePen = "pan_takePen";
    public static string Sound_s6_pig_fire_2 = "pig_fire_2";
    public static string Sound_s6_pig_love_1 = "pig_love_1";
    public static string Sound_s6_pineApple_fire = "pineApple_fire";
    public static string Sound_s6_pineApple_fly = "pineApple_fly";
    public static string Sound_s6_pineApple_love = "pineApple_love";
    public static string Sound_s6_carrot_Up = "carrot_Up";
    public static string Sound_s6_party_music_start = "party_music_start";

    //screen 7
    public static string Sound_s7_red = "toilet_red";
    public static string Sound_s7_knock = "toilet_ani_p1_knock";
    public static string Sound_s7_knock_and_open = "toilet_ani_p1_kncok2";
    public static string Sound_s7_open_toilet_b = "toilet_ani_p2_toliet_B_open";
    public static string Sound_s7_toilet_flush_empty = "toilet_ani_p2_flash_empty";
    public static string Sound_s7_flush_water = "toilet_ani_p2_flash_again_without_take";
    public static string Sound_s7_walk_and_flush = "toilet_ani_p2_walk_flash";
    public static string Sound_s7_throw_paper = "toilet_ani_p1_paper";
    public static string Sound_s7_riddle2 = "toilet_ani_p1_riddle_2nd_version";
    public static string Sound_s7_riddle1 = "toilet_ani_p1_riddle";
    public static string Sound_s7_riddle_win = "toilet_ani_p1_win";
    public static string Sound_s7_riddle_wrong = "toilet_ani_p1_wrong";
    public static string Sound_s7_take_screw = "toilet_ani_p2_take";
    public static string Sound_s7_hero_walk = "hero_walk";
    public static string Sound_s7_vx4 = "toilet_ani_p1_vx4";

    //screen 8
    public static string Sound_s8_red = "pipes_room_red_out";
    public static string Sound_s8_open_try = "pipes_room_open_try";
    public static string Sound_s8_open_screw = "pipes_room_open_screw";
    public static string Sound_s8_open_water = "pipes_room_open_pipe";
    public static string Sound_s8_back_to_room = "pipes_room_back_to_room";
    public static string Sound_s8_open_enter = "pipes_room_open_enter";
    public static string Sound_s8_hero_walk = "hero_walk";

    //pipes screens
    public static string Sound_pipes_crawl_loop = "CrawlingInPipes_Loop";
    public static string Sound_pipes_red = "p2_in_red_fly";
    public static string Sound_pipes_wheel_in = "pipes4_weel_in";
    public static string Sound_pipes_need_wheel = "pipes4_need_weel";
    public static string Sound_pipes_wheel_popup = "pipes4_weel_PopUp";
    public static string Sound_pipes_open_gate = "pipes4_gate_open_in_sync";
    public static string Sound_pipes_wheel_turn = "pipes4_weel_turn";
    public static string Sound_pipes_wheel_popout = "pipes4_weel_turn_popup_close";
    public static string Sound_pipes_land = "pipes_land-01";
    public static string Sound_pipes_jump = "pipes_jump1";
    public static string Sound_pipes_walk_and_jump = "pipes_walk_and_jump";
    public static string Sound_pipes_slide = "pipes_slide";
    public static string Sound_pipes_grab_after_jump = "pipes_land";
    public static string Sound_pipes_jump_and_hang = "pipes_jump_and_hang_on_side";
    public static string Sound_pipes_toilet_take = "pipes_toliet_take";

    //screen27 Sheep owl - forest 1
    public static string Sound_s27_hero_walk = "hero_walk";
    public static string Sound_s27_coin1 = "forest_1_coin1";
    public static string Sound_s27_coin2 = "forest_1_coin2";
    public static string Sound_s27_owl_idleA = "forest_1_idleA";
    public static string Sound_s27_idleD = "forest_1_idleD";
    public static string Sound_s27_hero_enter = "forest_1_enter";
    public static string Sound_s27_take_coin = "forest_1_take_coin";

    //screen28 Sheep Canary - forest 2
    public static string Sound_s28_hero_walk = "hero_walk";
    public static string Sound_s28_tv1 = "forest_2_tv1";
    public static string Sound_s28_tv2 = "forest_2_tv2";
    public static string Sound_s28_tv3 = "forest_2_tv3";
    public static string Sound_s28_swing1 = "forest_2_swing1";
    public static string Sound_s28_swing2 = "forest_2_swing2";
    public static string Sound_s28_swing3 = "forest_2_swing3";
    public static string Sound_s28_swing4 = "forest_2_swing4";
    public static string Sound_s28_swing5 = "forest_2_swing5";
    public static string Sound_s28_swing6 = "forest_2_swing6";
    public static string Sound_s28_string = "forest_2_string";
    public static string Sound_s28_spoon1 = "forest_2_spoon1";
    public static string Sound_s28_spoon2 = "forest_2_spoon2";

    //screen29 Sheep Bunny - forest 3
    public static string Sound_s29_hero_walk = "hero_walk";
    public static string Sound_s29_game_pop = "forest_3_game_pop";
    public static string Sound_s29_pop_down = "forest_3_pop_down";
    public static string Sound_s29_win = "forest_3_win";
    public static string Sound_s29_level_end = "forest_3_InGameSounds_LevelEnd";
    public static string Sound_s29_restart_level = "forest_3_InGameSounds_RestartLevel";
    public static string Sound_s29_bulb_on = "forest_3_InGameSounds_LightBulbOn-ForEachOne";
    public static string Sound_s29_in_game_select = "forest_3_InGameSounds_SelectOne";
    public static string Sound_s29_lights_win = "forest_3_InGameSounds_LightsWinSequence-01";

    //screen30 Sheep Rabbit - forest 4
    public static string Sound_s30_hero_walk = "hero_walk";
    public static string Sound_s30_out_bush = "forest_4_man_OutFromBush";
    public static string Sound_s30_out_bush_press = "forest_4_man_OutFromBush_Press";
    public static string Sound_s30_out_tree = "forest_4_man_OutFromTree";
    public static string Sound_s30_out_tree_press = "forest_4_man_OutFromTree_Press";
    public static string Sound_s30_take_remote = "forest_4_take_remote";

    //screen31 Sheep Mouse - forest 5
    public static string Sound_s31_hero_walk = "hero_walk";
    public static string Sound_s31_take_coin = "forest_5_piece_take";
    public static string Sound_s31_dig_spoon = "forest_5_dig_spoon";
    public static string Sound_s31_take_scissors = "forest_5_dig_scissors";
    public static string Sound_s31_dig_no_spoon = "forest_5_dig_NoSpoon";

    //screen 32 - forest 6
    public static string Sound_s32_hero_walk = "hero_walk";
    public static string Sound_s32_ask_red = "forest_6_ask_red";
    public static string Sound_s32_ai_move = "forest_6_game_AI_turn_move";
    public static string Sound_s32_ai_line = "forest_6_game_AIMakeAFullLine";
    public static string Sound_s32_game_close = "forest_6_game_GameClose";
    public static string Sound_s32_player_line = "forest_6_game_PlayerMakeAFullLine";
    public static string Sound_s32_game_start = "forest_6_game_starts_and_tutorial";
    public static string Sound_s32_give = "forest_6_give";
    public static string Sound_s32_lose = "forest_6_lose";
    public static string Sound_s32_out = "forest_6_out";
    public static string Sound_s32_red_enter = "forest_6_red_enter";
    public static string Sound_s32_win = "forest_6_win";

    // screen 33 - forest 7
    public static string Sound_s33_hero_walk = "hero_walk";

    //screen34 - forest 8
    public static string Sound_s34_hero_walk = "hero_walk";
    public static string Sound_s34_red = "forest_8_red_flower";
    public static string Sound_s34_take_flower = "forest_8_flower";

    //screen 35 - forest 9
    public static string Sound_s35_wind_sound = "wind_sound";


    /// <summary>
    /// Each flag is set by its Pause method only when the source was actually playing. It is
    /// cleared by the matching Continue method or by PrepareAudioForScreen, and Continue resumes
    /// nothing unless its flag is set.
    /// </summary>
    private bool mSound1IsPaused;
    private bool mSound2IsPaused;
    private bool mSound3IsPaused;

    /// <summary>
    /// Source 1 plays through PlayOneShot, so its effects overlap. Sources 2 and 3 each hold one
    /// assigned clip, so a new PlaySound2 or PlaySound3 call replaces the clip on that source.
    /// </summary>
    private AudioSource soundsAudioSource;
    private AudioSource soundsAudioSource2;
    private AudioSource soundsAudioSource3;
    /// <summary>
    /// Music source; PauseAllSounds, ContinueAllSounds and StopAllSound never touch it.
    /// </summary>
    private AudioSource backgroundMusicAudioSource;

    /// <summary>
    /// Clips from the current screen's Resources folder, replaced on each PrepareAudioForScreen and
    /// null until the first such call.
    /// </summary>
    private AudioClip[] sounds;
    /// <summary>
    /// Clips from the Pipes folder, or null when not loaded. The play methods consult it only after
    /// a miss in sounds.
    /// </summary>
    private AudioClip[] pipeSounds;

    /// <summary>
    /// Loaded once and never unloaded by this class.
    /// </summary>
    private AudioClip[] generalSounds;

    /// <summary>
    /// Maps an index to a Resources folder name. Index 0 is OpeningScreen, 1 is IntroMovie, and
    /// index n from 2 upward is Screen(n-1), so 3 gives Screen2. The 37 entries allow indices 0 to
    /// 36.
    /// </summary>
    string[] ScreenNames ={"OpeningScreen", "IntroMovie",  "Screen1", "Screen2", "Screen3", "Screen4", "Screen5", "Screen6", "Screen7", "Screen8", "Screen9", "Screen10", "Screen11", "Screen12", "Screen13", "Screen14", "Screen15", "Screen16", "Screen17", "Screen18", "Screen19", "Screen20", "Screen21", "Screen22", "Screen23", "Screen24", "Screen25", "Screen26", "Screen27", "Screen28", "Screen29", "Screen30", "Screen31", "Screen32", "Screen33", "Screen34", "Screen35"};


    /// <summary>
    /// Drops the screen and pipe arrays without unloading their clips, adds the four sources to
    /// this GameObject, then loads the General clips.
    /// </summary>
    public void Initialize()
    {
        sounds = null;
        pipeSounds = null;
        soundsAudioSource = gameObject.AddComponent<AudioSource>();
        soundsAudioSource2 = gameObject.AddComponent<AudioSource>();
        soundsAudioSource3 = gameObject.AddComponent<AudioSource>();
        backgroundMusicAudioSource = gameObject.AddComponent<AudioSource>();
        PrepareGeneralSounds();
    }

    public void PrepareGeneralSounds()
    {
        // The null check means the folder is read only on the first call; later calls do nothing.
        if (generalSounds == null)
        {
            Debug.Log("Loading general sounds");
            // Returns every AudioClip under a Resources folder named General, possibly an empty
            // array.
            generalSounds = Resources.LoadAll<AudioClip>("General");
            Debug.Log("Number of general sounds loaded: " + generalSounds.Length);
        }
    }

    public void PlayGeneralSound(string sound)
    {
        // While sounds are disabled the request is dropped, not queued.
        if(Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            // Relies on generalSounds being loaded, which Initialize does; an unknown name plays
            // nothing.
            AudioClip soundToPlay = GetSound(generalSounds, sound);
            if (soundToPlay != null)
                soundsAudioSource.PlayOneShot(soundToPlay);
        }
    }

    public void PreparePipesAudio()
    {
        if (pipeSounds == null)
        {
            Debug.Log("Loading sounds for pipes screens");
            pipeSounds = Resources.LoadAll<AudioClip>("Pipes");
            Debug.Log("Number of sounds loaded: " + pipeSounds.Length);
        }
    }

    public void UnLoadPipesAudio()
    {
        if (pipeSounds != null)
        {
            Debug.Log("UnLoading " + pipeSounds.Length + " pipes sounds");
            // Each clip is released with Resources.UnloadAsset and its slot cleared. The array is
            // then dropped, so the play methods stop falling back to it and a later
            // PreparePipesAudio reads the folder again.
            for (int i = 0; i < pipeSounds.Length; i++)
            {
                Resources.UnloadAsset(pipeSounds[i]);
                pipeSounds[i] = null;
            }
            pipeSounds = null;
        }
    }

    /// <summary>
    /// Releases the previous screen's clips, loads the folder for screenIndex and clears all three
    /// pause flags. The sources themselves are not stopped. Passing true for keepBackgroundMusic
    /// keeps a clip named backround_music loaded, so music started from the old set can keep
    /// playing across the change.
    /// </summary>
    public void PrepareAudioForScreen(int screenIndex, bool keepBackgroundMusic)
    {
        if (sounds != null)
        {
            Debug.Log("UnLoading " + sounds.Length + " sounds for previous screen");
            for (int i = 0; i < sounds.Length; i++)
            {
                // Every clip is unloaded except one named backround_music when keepBackgroundMusic
                // is true. Example: with old set {backround_music, open} and keep true, only open
                // is unloaded; with keep false, both are.
                if ( (sounds[i].name != "backround_music") || (keepBackgroundMusic == false) )
                {
                    Resources.UnloadAsset(sounds[i]);
                }
                // The reference is cleared in both cases, so a kept music clip stays referenced
                // only through the music source's clip.
                sounds[i] = null;
            }
            sounds = null;
        }


        Debug.Log("Loading sounds for screen " + screenIndex);
        // ScreenNames[screenIndex] throws for an index outside 0 to 36.
        sounds = Resources.LoadAll<AudioClip>(ScreenNames[screenIndex]);
        
        Debug.Log("Number of sounds loaded: " + sounds.Length);

        // Pauses from the previous screen are forgotten, so a later Continue call will not resume
        // a source paused before this point.
        mSound1IsPaused = false;
        mSound2IsPaused = false;
        mSound3IsPaused = false;

    }


    /// <summary>
    /// With an index, loads the music clip by path, independent of the loaded set. With the default
    /// -1, takes the clip named backround_music from the current screen set and does nothing if it
    /// is absent. In both branches the clip, volume and loop are set even while sounds are
    /// disabled, so ContinueBackgroundMusicScreen can start it later.
    /// </summary>
    public void PlayBackgroundMusicScreen(int screenIndex=-1, float volume=1.0f)
    {
        if (screenIndex != -1)
        {
            // The +1 offset means screenIndex 2 reads Screen2/backround_music, while
            // PrepareAudioForScreen(2) loads Screen1. Valid indices here run from 0 to 35.
            AudioClip clipToPlay = Resources.Load<AudioClip>(ScreenNames[screenIndex+1] + "/" + "backround_music");
            backgroundMusicAudioSource.clip = clipToPlay;
            backgroundMusicAudioSource.volume = volume;
            backgroundMusicAudioSource.loop = true;

            if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
                backgroundMusicAudioSource.Play();
        }
        else
        {
            // Scans sounds, so PrepareAudioForScreen must have run first.
            AudioClip clipToPlay = GetSound(sounds, "backround_music");
            if (clipToPlay != null)
            {
                backgroundMusicAudioSource.clip = clipToPlay;
                backgroundMusicAudioSource.volume = volume;
                backgroundMusicAudioSource.loop = true;
                if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
                    backgroundMusicAudioSource.Play();
            }
        }
    }

    /// <summary>
    /// Covers the effect sources only; music keeps playing. The name suffixes differ from the
    /// Continue methods: PauseSound, PauseSound1 and PauseSound2 pause sources 1, 2 and 3.
    /// </summary>
    public void PauseAllSounds()
    {
        PauseSound();
        PauseSound1();
        PauseSound2();
    }

    public void ContinueAllSounds()
    {
        ContinueSound();
        ContinueSound2();
        ContinueSound3();
    }

    public void StopBackgroundMusic()
    {
        backgroundMusicAudioSource.Stop();
    }

    /// <summary>
    /// Plays whatever clip the music source holds, including one assigned while sounds were off. It
    /// has no effect while sounds are disabled.
    /// </summary>
    public void ContinueBackgroundMusicScreen()
    {
        if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
            backgroundMusicAudioSource.Play();

    }

    /// <summary>
    /// Stops the three effect sources but leaves their pause flags as they were.
    /// </summary>
    public void StopAllSound()
    {
        StopSound();
        StopSound2();
        StopSound3();
    }

    /// <summary>
    /// Takes party_music from the Resources root and replaces the music clip. When sounds are
    /// disabled it assigns nothing, so the previous music clip stays on the source, unlike in
    /// PlayBackgroundMusicScreen.
    /// </summary>
    public void PlayPartyMusicScreen(float volume)
    {
        if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            AudioClip clipToPlay = Resources.Load("party_music", typeof(AudioClip)) as AudioClip;
            if (clipToPlay != null)
            {
                backgroundMusicAudioSource.clip = clipToPlay;
                backgroundMusicAudioSource.loop = true;
                backgroundMusicAudioSource.volume = volume;
                backgroundMusicAudioSource.Play();
            }
        }
    }




    public void PlaySound(string sound)
    {
        if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            // A name found in both sets resolves to the screen clip; a name found in neither plays
            // nothing.
            AudioClip soundToPlay = GetSound(sounds, sound);
            if (soundToPlay == null && pipeSounds!=null)
                soundToPlay = GetSound(pipeSounds, sound);
            
            if (soundToPlay != null)
            {
                soundsAudioSource.PlayOneShot(soundToPlay);
            }
        }
    }

    /// <summary>
    /// Assigns the clip to source 2 and plays it now or after delay seconds. With a delay, the
    /// coroutine plays whatever clip source 2 holds when the wait ends. Example: PlaySound2(a,
    /// false, 2) followed at once by PlaySound2(b) plays b now and b again two seconds later.
    /// </summary>
    public void PlaySound2(string sound, bool loop = false, float delay = 0f, float volume = 1.0f)
    {
        if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {

            AudioClip soundToPlay = GetSound(sounds, sound);
            if (soundToPlay == null && pipeSounds!=null)
                soundToPlay = GetSound(pipeSounds, sound);

            if (soundToPlay != null)
            {
                soundsAudioSource2.clip = soundToPlay;
                soundsAudioSource2.loop = loop;
                soundsAudioSource2.volume = volume;
                if (delay == 0)
                {
                    soundsAudioSource2.Play();
                }
                else
                {
                    StartCoroutine(PlaySound2Delayed(delay));
                }
            }
        }
    }

    /// <summary>
    /// Works like PlaySound2 on source 3, including the delayed-play behaviour, but loop has no
    /// default and must be passed.
    /// </summary>
    public void PlaySound3(string sound, bool loop, float delay = 0f, float volume = 1.0f)
    {
        if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            AudioClip soundToPlay = GetSound(sounds, sound);
            if (soundToPlay == null && pipeSounds != null)
                soundToPlay = GetSound(pipeSounds, sound);

            if (soundToPlay != null)
            {
                soundsAudioSource3.clip = soundToPlay;
                soundsAudioSource3.loop = loop;
                soundsAudioSource3.volume = volume;
                if (delay == 0)
                {
                    soundsAudioSource3.Play();
                }
                else
                {
                    StartCoroutine(PlaySound3Delayed(delay));
                }
            }
        }
    }


    /// <summary>
    /// The flag is cleared only when the clip is resumed, so a clip paused while sounds are off
    /// comes back on a Continue once they are on again.
    /// </summary>
    public void ContinueSound()
    {
        if (mSound1IsPaused == true && Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            mSound1IsPaused = false;
            soundsAudioSource.UnPause();
        }
    }

    public void ContinueSound2()
    {
        if (mSound2IsPaused == true && Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            mSound2IsPaused = false;
            soundsAudioSource2.UnPause();
        }
    }

    public void ContinueSound3()
    {
        if (mSound3IsPaused == true && Singleton<GameManager>.Instance.playerData.general.soundsEnabled)
        {
            mSound3IsPaused = false;
            soundsAudioSource3.UnPause();
        }
    }



    public void PauseSound()
    {
        // A source that has already finished is not flagged, so Continue will leave it alone.
        if (soundsAudioSource.isPlaying)
        {
            soundsAudioSource.Pause();
            mSound1IsPaused = true;
        }
    }

    public void PauseSound1()
    {
        if (soundsAudioSource2.isPlaying)
        {
            soundsAudioSource2.Pause();
            mSound2IsPaused = true;
        }
    }

    public void PauseSound2()
    {
        if (soundsAudioSource3.isPlaying)
        {
            soundsAudioSource3.Pause();
            mSound3IsPaused = true;
        }
    }


    public void StopSound()
    {
        soundsAudioSource.Stop();
    }
    public void StopSound2()
    {
        soundsAudioSource2.Stop();
    }

    public void StopSound3()
    {
        soundsAudioSource3.Stop();
    }

    /// <summary>
    /// Started by PlaySound2 with a nonzero delay; each call starts its own coroutine. Nothing in
    /// this class cancels it, so StopSound2 during the wait does not prevent the later Play.
    /// </summary>
    IEnumerator PlaySound2Delayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        soundsAudioSource2.Play();
    }

    IEnumerator PlaySound3Delayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        soundsAudioSource3.Play();
    }


    /// <summary>
    /// Scans the list in order and returns the first clip whose name equals sound exactly, or null
    /// if none does. The list itself must not be null, which is why the play methods check
    /// pipeSounds before passing it.
    /// </summary>
    AudioClip GetSound(AudioClip[] list, string sound)
    {
        AudioClip ret = null;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].name == sound)
            {
                ret = list[i];
                break;
            }
        }
        return ret;
    }
}
