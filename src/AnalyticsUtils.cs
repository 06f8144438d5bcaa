using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.UI;

#if UNITY_ANDROID
using GameAnalyticsSDK;
#endif

using SimpleJSON;
public class AnalyticsUtils : Singleton<AnalyticsUtils> 
{

    private float mVersion = 0;

    public static string BUTTON__PLAY = "play";
    public static string BUTTON__CONTINUE = "Continue";
    public static string BUTTON__NEW_GAME = "new game";
    public static string BUTTON__YES = "Yes";
    public static string BUTTON__NO = "No";
    public static string BUTTON__CONTACT_US = "Contact us";
    public static string BUTTON__RATE_US = "Rate us";
    public static string BUTTON__ASK_LATER = "Ask me later";
    public static string BUTTON__NEVER_AGAIN = "Never show again";
    public static string BUTTON__LICENSE_AGREEMENT = "License agreement";
    public static string BUTTON__AGREE = "Agree";
    public static string BUTTON__PRIVACY_POLICY = "privacy policy";
    public static string BUTTON__MAIN_MENU = "Main Menu";
    public static string BUTTON__BUY = "Buy";
    public static string BUTTON__SEND_EMAIL = "Sending email";
    public static string BUTTON_B_HINT = "B Hint";
    public static string BUTTON_PIC_HINT = "Pic Hint";
    public static string BUTTON__MORE_GAMES = "MORE_GAMES";
    public static string BUTTON__RESTORE_PURCHASE = "Restore purchase";
    public static string BUTTON__LIKE_US_FB = "Like us FB";
    public static string BUTTON__GOOGLE_PLAY_GAMES = "Google play games";
    public static string BUTTON__GET_MORE_GAMES = "more games";
    public static string BUTTON__ABOUT_US = "about us";
    public static string BUTTON__INVITE_FRIENDS = "invite friends";

    public static int OPENING_SCREEN__NEW_GAME = 5;
    public static int FLOW__INTRO_MOVIE__SKIP = 5;

    public static int FLOW__SCREEN1__CLICK_FLOWER = 5;
    public static int FLOW__SCREEN1__CLICK_RED_LIGHT = 10;
    public static int FLOW__SCREEN1__TRY_TO_ESCAPE_RIGHT = 15;
    public static int FLOW__SCREEN1__SMILING_AT_WOMAN = 20;

    public static int FLOW__SCREEN2__GO_TO_LIGHT = 5;
    public static int FLOW__SCREEN2__PRESS_RED_LIGHT = 10;
    public static int FLOW__SCREEN2__GO_TO_TABLE = 15;
    public static int FLOW__SCREEN2__TAKE_CUP = 20;
    public static int FLOW__SCREEN2__FILL_WATER = 25;

    public static int FLOW__SCREEN3__KICK_PINIYATA = 5;
    public static int FLOW__SCREEN3__TAKE_BROOM = 10;
    public static int FLOW__SCREEN3__BREAK_PINIYATA = 15;
    public static int FLOW__SCREEN3__SWITCH_HAMMER = 20;
    public static int FLOW__SCREEN3__BREAK_GLASS = 25;
    public static int FLOW__SCREEN3__PUSH_BUTTON = 28;
    public static int FLOW__SCREEN3__HIDE_IN_MACHINE = 32;
    public static int FLOW__SCREEN3__CATCH_BY_BOSS = 33;
    public static int FLOW__SCREEN3__ESCAPE_ROOM = 37;

    public static int FLOW__SCREEN4__ORDER_ELEVATOR = 5;
    public static int FLOW__SCREEN4__PLAY_RIDDLE = 10;
    public static int FLOW__SCREEN4__RIDDLE_ALMOST_SOLVED = 12;
    public static int FLOW__SCREEN4__RIDDLE_SOLVED = 15;

    public static int FLOW__SCREEN5__TAKE_LIGHT_BOLB = 5;
    public static int FLOW__SCREEN5__PIC_RIDDLE_OPEN = 8;
    public static int FLOW__SCREEN5__WIN_PIC_GAME = 11;
    public static int FLOW__SCREEN5__PIC_REMOVE = 14;
    public static int FLOW__SCREEN5__SHOW_LOCKER = 17;
    public static int FLOW__SCREEN5__SHOW_PIC_RIDDLE = 20;
    public static int FLOW__SCREEN5__TAKE_PEPER_FROM_SAFE = 22;
    public static int FLOW__SCREEN5__TOOK_PEPPER_FROM_TABLE = 25;
    public static int FLOW__SCREEN5__ENABLE_FIRE_COFFEE = 28;
    public static int FLOW__SCREEN5__MAKE_FIRE_COFFEE = 30;
    public static int FLOW__SCREEN5__ENABLE_LOVE_COFFEE = 31;
    public static int FLOW__SCREEN5__MAKE_LOVE_COFFEE = 32;
    public static int FLOW__SCREEN5__START_FLY_GAME = 35;

    public static int FLOW__SCREEN6__OPEN_BOOK = 3;
    public static int FLOW__SCREEN6__TAKE_WORM = 5;
    public static int FLOW__SCREEN6__SWITCH_PIG_COFFEE_FIRE = 7;
    public static int FLOW__SCREEN6__SWITCH_PIG_COFFEE_LOVE = 9;
    public static int FLOW__SCREEN6__TAKE_BIRD_HEAD = 11;
    public static int FLOW__SCREEN6__OPEN_LIGHT = 13;
    public static int FLOW__SCREEN6__PUT_LIGHT_BOLB = 15;
    public static int FLOW__SCREEN6__FLY_OUT = 17;
    public static int FLOW__SCREEN6__WORM_NEAR_BUNNY = 19;
    public static int FLOW__SCREEN6__TAKE_CANDY = 21;
    public static int FLOW__SCREEN6__TAKE_PEN = 23;
    public static int FLOW__SCREEN6__CARROT_JUMP_DURING_FIRE = 26;
    public static int FLOW__SCREEN6__TOOK_LEAF = 28;
    public static int FLOW__SCREEN6__SWITCH_PINEAPPLE_COFFEE_FIRE = 30;
    public static int FLOW__SCREEN6__SWITCH_PINEAPPLE_COFFEE_LOVE = 32;
    public static int FLOW__SCREEN6__BOARD_SWITCH = 34;

    public static int FLOW__SCREEN7__AFTER_PURCHASE = 2;
    public static int FLOW__SCREEN7__KNOCK_ON_RIGHT_DOOR_NEED_PAPER = 3;
    public static int FLOW__SCREEN7__KNOCK_ON_RIGHT_DOOR = 5;
    public static int FLOW__SCREEN7__OPEN_LEFT_DOOR = 7;
    public static int FLOW__SCREEN7__FLUSH_EMPTY = 10;
    public static int FLOW__SCREEN7__TOOK_SCREWSRIVER = 13;
    public static int FLOW__SCREEN7__START_RIDDLE_GAME = 20;
    public static int FLOW__SCREEN7__WON_RIDDLE_GAME = 25;

    public static int FLOW__SCREEN8__OPEN_WATER = 3;
    public static int FLOW__SCREEN8__HATCH_OPENED = 10;
    public static int FLOW__SCREEN8__GOT_INTO_HATCH = 15;

    public static int FLOW__SCREEN9__ENTER = 5;
    public static int FLOW__SCREEN10__ENTER = 5;

    public static int FLOW__SCREEN11__ENTER = 5;
    public static int FLOW__SCREEN11__PUT_WHEEL_IN = 10;
    public static int FLOW__SCREEN11__START_WHEEL_GAME = 15;
    public static int FLOW__SCREEN11__WON_WHEEL_GAME = 20;

    public static int FLOW__SCREEN12__ENTER = 5;
    public static int FLOW__SCREEN13__ENTER = 5;
    public static int FLOW__SCREEN14__ENTER = 5;
    public static int FLOW__SCREEN15__ENTER = 5;
    public static int FLOW__SCREEN16__ENTER = 5;
    public static int FLOW__SCREEN17__ENTER = 5;
    public static int FLOW__SCREEN18__ENTER = 5;
    public static int FLOW__SCREEN19__ENTER = 5;
    public static int FLOW__SCREEN20__ENTER = 5;
    public static int FLOW__SCREEN21__ENTER = 5;
    public static int FLOW__SCREEN22__ENTER = 5;
    public static int FLOW__SCREEN23__ENTER = 5;
    public static int FLOW__SCREEN24__ENTER = 5;
    public static int FLOW__SCREEN25__ENTER = 5;

    public static int FLOW__SCREEN26__ENTER = 5;
    public static int FLOW__SCREEN26__TOOK_TOILET_PAPER = 10;

    public static int FLOW__SCREEN27__ENTER = 5;
    public static int FLOW__SCREEN27__PRESS_OWL_REGULAR = 8;
    public static int FLOW__SCREEN27__PRESS_OWL_TURNED = 13;
    public static int FLOW__SCREEN27__TAKE_COIN = 18;

    public static int FLOW__SCREEN28__ENTER = 5;
    public static int FLOW__SCREEN28__TAKE_STRING = 5;
    public static int FLOW__SCREEN28__VODO_PART1 = 10;
    public static int FLOW__SCREEN28__VODO_PART2 = 11;
    public static int FLOW__SCREEN28__VODO_PART3 = 12;
    public static int FLOW__SCREEN28__VODO_PART4 = 13;
    public static int FLOW__SCREEN28__VODO_PART5 = 14;
    public static int FLOW__SCREEN28__VODO_PART6 = 15;
    public static int FLOW__SCREEN28__VODO_PART7 = 16;
    public static int FLOW__SCREEN28__TAKE_SPOON = 24;
    public static int FLOW__SCREEN28__OPEN_TV = 26;

    public static int FLOW__SCREEN29__ENTER = 5;
    public static int FLOW__SCREEN29__GAME_START_LEVEL1 = 10;
    public static int FLOW__SCREEN29__GAME_START_LEVEL2 = 11;
    public static int FLOW__SCREEN29__GAME_START_LEVEL3 = 12;
    public static int FLOW__SCREEN29__GAME_START_LEVEL4 = 13;
    public static int FLOW__SCREEN29__GAME_START_LEVEL5 = 14;
    public static int FLOW__SCREEN29__GAME_START_LEVEL6 = 15;
    public static int FLOW__SCREEN29__GOT_OWL = 20;

    public static int FLOW__SCREEN30__ENTER = 5;
    public static int FLOW__SCREEN30__TOOK_REMOTE = 10;

    public static int FLOW__SCREEN31__ENTER = 5;
    public static int FLOW__SCREEN31__TOOK_COIN1 = 10;
    public static int FLOW__SCREEN31__TOOK_SCISSORS = 12;
    public static int FLOW__SCREEN31__TOOK_COIN2 = 14;

    public static int FLOW__SCREEN32__ENTER = 5;
    public static int FLOW__SCREEN32__START_GAME = 10;
    public static int FLOW__SCREEN32__WIN_GAME = 15;

    public static int FLOW__SCREEN33__ENTER = 5;

    public static int FLOW__SCREEN34__ENTER = 5;
    public static int FLOW__SCREEN34__TAKE_FLOWER = 10;

    public static int FLOW__SCREEN35__ENTER = 5;

    protected AnalyticsUtils () 
    {
    }

    public void Initialize ()
    {
        Single.TryParse (Application.version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mVersion);

        //Device Unique Id
        #if UNITY_ANDROID
        GameAnalyticsSDK.GameAnalytics.SetCustomId (SystemInfo.deviceUniqueIdentifier);
        UnityEngine.Analytics.Analytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
        #endif

    }

    public void SendUserPurchaceEvent(string currencyType, Decimal amount, string itemType, string itemId, string receipt) 
    {
        #if UNITY_ANDROID
        // Try to parse the "receipt" as JSON, that's how it originally comes from the Unity purchasing framework
        try 
        {
            JSONNode googleReceipt = JSON.Parse(receipt);
            
            string innerReceiptStr = googleReceipt["Payload"].ToString();
            
            GameAnalytics.NewBusinessEventGooglePlay(
                                                currencyType,
                                                (int)(amount*100),
                                                itemType,
                                                itemId,
                                                string.Empty,
                                                innerReceiptStr);
            
        }
        catch (Exception exp) 
        {
            Debug.LogError("JSON receipt parse error: " + exp.Message);
        }
        #endif
    }

    public void SendGameFlowEventWithCheck (string screenName, int eventId, long param = 0)
    {
        if (Singleton<GameManager>.Instance.playerData.MarkFlowWithCheck (Singleton<ScreensManager>.Instance.currentScreen, eventId))
        {
            Debug.Log ("First time with this flow (screen index: " + Singleton<ScreensManager>.Instance.currentScreen + ", eventId: " + eventId + ")");
            SendGameFlow (screenName, eventId, param);
            Singleton<GameManager>.Instance.SaveData ();
        }
    }

    public void SendScreenEvent(string screenName) 
    {
#if UNITY_ANDROID
        GameAnalytics.NewDesignEvent("ScreenStart:" + screenName);
        
        string eventName = "ScreenStart";
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("name", screenName);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

        if (GoogleAnalyticsV4.instance != null) 
        {
            GoogleAnalyticsV4.instance.LogScreen(screenName);
        }
#endif

    }
    
    public void SendScreenTiming(string screenName, long interval)
    {
        GameAnalytics.NewDesignEvent("ScreenTime:" + screenName, interval);
        
        string eventName = "ScreenTime";

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("name", screenName);
        parameters.Add("time", interval);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendDeviceLanguage(string language)
    {
        GameAnalytics.NewDesignEvent("DeviceLanguage:" + language);
        
        string eventName = "DeviceLanguage";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("language", language);
        
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendGameFlow(string screenName, int eventId, long param = 0)
    {
        GameAnalytics.NewDesignEvent("GameFlow:" + screenName + ":" + eventId + ":" + param);
        
        string eventName = "GameFlow";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("name", screenName);
        parameters.Add("eventId", eventId);
        parameters.Add("param", param);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendScreenClicks(string screenName, int clicks)
    {
        GameAnalytics.NewDesignEvent("ScreenClicks:" + screenName, clicks);
        
        string eventName = "ScreenClicks";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("name", screenName);
        parameters.Add("clicks", clicks);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendButtonClicked(string screenName, string buttonname)
    {
        GameAnalytics.NewDesignEvent("ButtonClick:" + screenName + ":" + buttonname, 1);
        
        string eventName = "ButtonClick";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("name", screenName);
        parameters.Add("button", buttonname);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendRiddleGameProgress(string levelId, string riddleLevel, bool result)
    {
        GameAnalytics.NewDesignEvent("RiddleGameProgress:" + levelId + ":" + riddleLevel + ":" + result, 1);
        
        string eventName = "RiddleGameProgress";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("levelId", levelId);
        parameters.Add("riddleLevel", riddleLevel);
        parameters.Add("result", result);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendLightsGameLevelStart (int levelId)
    {
        GameAnalytics.NewDesignEvent("LightsGameLevelStart:" + levelId, 1);
        
        string eventName = "LightsGameLevelStart";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("levelId", levelId);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendLightsGameLevelSuccess (int levelId)
    {
        GameAnalytics.NewDesignEvent("LightsGameLevelSuccess:" + levelId, 1);
        
        string eventName = "LightsGameLevelSuccess";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("levelId", levelId);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendServerInit(bool success, string errorStr, float time)
    {
        GameAnalytics.NewDesignEvent("ServerInit:" + success);
        
        string eventName = "ServerInit";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("success", success);
        parameters.Add("time", time);
        parameters.Add("errorStr", errorStr);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendUserSentEmail(bool success, float time)
    {
        GameAnalytics.NewDesignEvent("ServerSendEmail:" + success);
        
        string eventName = "ServerSendEmail";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("success", success);
        parameters.Add("time", time);
        parameters.Add("AB", Singleton<GameManager>.Instance.playerData.general.ABNumber);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendAndroidStonlen(string installerName)
    {
        GameAnalytics.NewDesignEvent("AndroidStonlen:" + installerName);
        
        string eventName = "AndroidStonlen";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("installerName", installerName);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendABTestingInit(int ABUser)
    {
        GameAnalytics.NewDesignEvent("ABUser:" + ABUser);
        
        string eventName = "ABUser";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("ABUser", ABUser);
        parameters.Add("platform", Application.platform);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendBHIntActivated (string screenName)
    {
        GameAnalytics.NewDesignEvent("BHint Activated:" + screenName, 1);
        
        string eventName = "BHint Activated:";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("soundActive", Singleton<GameManager>.Instance.playerData.general.mSoundsEnabled);
        parameters.Add("name", screenName);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendPicHIntActivated (string screenName, int hintIndex)
    {
        GameAnalytics.NewDesignEvent("Pic Hint Activated:" + screenName + ":" + hintIndex , 1);
        
        string eventName = "Pic Hint Activated:";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("hintIndex", hintIndex);
        parameters.Add("name", screenName);
        
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void SendErrorReport(string errorStr)
    {
        GameAnalytics.NewDesignEvent("ErrorReport:" + errorStr, 1);
        
        string eventName = "ErrorReport:";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("errorStr", errorStr);
        
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
    
    public void SendBossGameStat(int tryIndex, int level, bool result)
    {
        GameAnalytics.NewDesignEvent("BossGameStat:" + tryIndex + ":" + level + ":" + result, 1);
        
        string eventName = "BossGameStat:";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version", mVersion);
        parameters.Add("platform", Application.platform);
        parameters.Add("tryIndex", tryIndex);
        parameters.Add("level", level);
        parameters.Add("result", result);
        
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }
}
