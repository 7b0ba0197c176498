// Stand-in for crash reporting: when a frame throws, it writes the game's crash data to crash.json in the save folder instead of uploading it.
using System;
using System.IO;
using UnityEngine;

namespace P31.Challenge.Logging { }

public static class HockeySDKCommon
{
    internal static string CrashFile { get { return Path.Combine(Application.persistentDataPath, "crash.json"); } }

    public static void init(Func<string> crashData)
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception) File.WriteAllText(CrashFile, crashData());
        };
    }
}

/// Reads the crash reporter's record of the last session.
public class UserCareManager
{
    public static UserCareManager Instance { get; private set; }

    public static UserCareManager CreateInstance() { return Instance = new UserCareManager(); }

    public bool CrashedInLastSession { get; private set; } = File.Exists(HockeySDKCommon.CrashFile);

    public void ResetCrashCheck()
    {
        File.Delete(HockeySDKCommon.CrashFile);
        CrashedInLastSession = false;
    }
}
