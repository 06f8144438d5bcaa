using UnityEngine;

/// <summary>
/// The check against copies that were not installed from the store.
/// </summary>
public class PlatformUtils
{
    private const string GOOGLE_PLAY_INSTALLER = "com.android.vending";

    public static string getAndroidInstallerName()
    {
        return Application.installerName;
    }

    public static bool InstalledFromGooglePlay(string installerName)
    {
        return installerName == GOOGLE_PLAY_INSTALLER;
    }
}
