// Stand-in for the iOS keychain plugin: one key and value per device, kept in a file under the persistent data folder.
using System.IO;
using UnityEngine;

public static class KeyChainBinding
{
    static string FilePath => Path.Combine(Application.persistentDataPath, "keychain-" + SystemInfo.deviceUniqueIdentifier + ".txt");

    /// <summary>The stored key and value; both null when nothing is stored.</summary>
    public static void GetKeyChainData(out string applicationKey, out string data)
    {
        applicationKey = data = null;
        if (!File.Exists(FilePath)) return;
        string[] lines = File.ReadAllLines(FilePath);
        applicationKey = lines[0];
        data = lines[1];
    }

    public static void SetKeyChainData(string applicationKey, string data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllLines(FilePath, new[] { applicationKey, data });
        Debug.Output.WriteLine("[keychain] stored " + applicationKey);
    }
}
