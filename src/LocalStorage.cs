using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the encrypted player data in one file under the persistent data path, so progress
/// survives a restart.
/// </summary>
public class LocalStorage
{
    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, AppConfigurationScript.LocalStorageFileName); }
    }

    public static void SavePlayerData(string playerData)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, playerData);
    }

    /// <summary>
    /// string.Empty when nothing was saved.
    /// </summary>
    public static string LoadPlayerData()
    {
        if (!File.Exists(FilePath))
        {
            return string.Empty;
        }
        return File.ReadAllText(FilePath);
    }
}
