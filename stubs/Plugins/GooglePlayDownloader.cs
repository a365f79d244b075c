// Stand-in of the Google Play expansion-file (OBB) downloader plug-in (GooglePlayDownloader). The expansion folder is
// Android/obb/<identifier> under the persistent data folder, and the main file in it is main.<version>.<identifier>.obb,
// as the Android convention names it. Fetching one needs the store's licence check, which this stand-in always
// refuses: no file is ever downloaded.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
    /// <summary>Sets the public key the licence check is made with; the check refuses whatever the key.</summary>
    public static void Initialize(string publicKey)
    {
    }

    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    /// <summary>The folder that holds this application's expansion files.</summary>
    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "Android", "obb", Application.identifier);
    }

    /// <summary>The main expansion file in the folder (the highest version if there are several), or null if there is none.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
        {
            return null;
        }

        string suffix = "." + Application.identifier + ".obb";
        return Directory.GetFiles(expansionFilePath, "main.*" + suffix)
            .Select(path => (path, version: Path.GetFileName(path).Substring("main.".Length)))
            .Select(file => (file.path, version: file.version.Substring(0, file.version.Length - suffix.Length)))
            .Where(file => int.TryParse(file.version, out _))
            .OrderByDescending(file => int.Parse(file.version))
            .Select(file => file.path)
            .FirstOrDefault();
    }

    /// <summary>Asks the store for the expansion files; the licence check refuses, so nothing is downloaded.</summary>
    public static void FetchOBB()
    {
        Debug.LogWarning("[GooglePlayDownloader] Licence check refused: the expansion files are not downloaded.");
    }
}
