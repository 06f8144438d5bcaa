/// <summary>
/// Holds game-wide settings as public static fields that any code can read or overwrite at runtime,
/// since none are readonly or const. They cover the default language, a storage key name, feature
/// flags, a riddle count, timing values in seconds, ad placement names, and store, support, legal
/// and web-service addresses.
/// </summary>
public class AppConfigurationScript
{
    public static string DefaultLanguage = "English";

    public static int DBVersion = 1;

    public static string SCREEN_SIZE_MAX = "1024*766";

    public static string LocalStorageFileName = "cachebash1";

    public static bool SHOW_UI_MARKS = false;
    public static bool DEV_SETTINGS_VISIBLE = false;

    public static int NUM_OF_RIDDLES_TO_PASS_IN_SCREEN7 = 4;

    //Animation parameters
    public static float SCREEN11_WHEEL_SPIN_TIME = 2.4F / 5;  //The time 1 number in the wheel is present

    /// <summary>
    /// 1200 seconds is 20 minutes; only the _IN_SEC suffix gives the unit.
    /// </summary>
    public static int MIN_TIME_FOR_PLAY_FB_EVENT_IN_SEC = 1200;

    public static string SUPERSONIC_APP_ID = "YOUR_SUPERSONIC_APP_ID";
    public static string SUPERSONIC_PLACEMENT_BEFORE_DLC = "DefaultRewardedVideo";
    public static string SUPERSONIC_PLACEMENT_AFTER_DLC = "AfterDLC";
    public static string LICENCE_AGREEMENT_URL = "http://www.studio.example/license";
    public static string PRIVACY_POLICY_UTL = "http://www.studio.example/privacy";
    public static string SUPPOT_EMAIL = "support@studio.example";
    public static string CONTACT_US_EMAIL = "contact@studio.example";
    public static string FACEBOOK_LIKE_URL = "https://www.facebook.com/OfficeQuest/";
    public static float BINOCULAR_HINT_SHOW_TIME = 3f;

    public static float HINT_ICONS_SHOW_TIME = 0.5f;

    public static string SERVICE_DATA_URL = "https://www.service.example/TheOfficeQuest/HelloUser.php";
    public static string SERVICE_EMAIL_URL = "https://www.service.example/TheOfficeQuest/GetEmail.php";

    public static float SETTINGS_FIRST_TIME_SHOW_TIME = 1f;
    public static string FB_APP_LINK_URL = "https://fb.me/YOUR_APP_LINK_ID";
    public static string FB_APP_INVITE_PIC_URL = "http://service.example/TheOfficeQuest/Pics/invite_pic.jpg";

    public static string IOS_APP_ID = "YOUR_IOS_APP_ID";
    public static string RATE_US_ANDROID_URL = "https://play.google.com/store/apps/details?id=com.example.theofficequest";
    /// <summary>
    /// Static fields initialize in textual order, so IOS_APP_ID is already set when this is built.
    /// Assigning IOS_APP_ID later at runtime does not change this string.
    /// </summary>
    public static string RATE_US_IOS_URL = "itms-apps://itunes.apple.com/app/id" + IOS_APP_ID;

    //The time the notification on the HINTS_NOTICE blinks when there was no play for this amount
    //Currently : 1.5 minutes
    public static float HINTS_NOTICE_BLINK_TIME_SEC = 90f;
}
