// Stand-in for analytics: events are only recorded in memory, never sent.
using System.Collections.Generic;

namespace VelviNia.Analytics.Runtime { }

public class Analytics
{
    public enum MasterContext { Main, Gate, Tournament }

    private readonly List<string> recorded = new List<string>();

    public static Analytics Instance { get; private set; }

    public Analytics(CloudClient cloudClient, ConfigurationManager configurationManager) { Instance = this; }

    public void SetMasterContext(MasterContext context) { recorded.Add("master " + context); }

    public void AddSubContext(string context) { recorded.Add("+" + context); }

    public void RemoveSubContext(string context) { recorded.Add("-" + context); }

    /// <summary>
    /// The mission argument is ignored; only the level's index is recorded.
    /// </summary>
    public void UpdateMissioncontext(LevelProxy level, object mission = null) { recorded.Add("mission " + level.Index); }

    public void InvalidateMissionContext() { recorded.Add("mission none"); }

    public void LogLevelSessionCreated(LevelSession session) { recorded.Add("session " + session.Level.Index); }
}

public class SynetroAnalytics
{
    public static SynetroAnalytics Instance { get; } = new SynetroAnalytics();
}
