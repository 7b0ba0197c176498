using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One attempt at a level: its moves, points and outcome.
/// </summary>
public class LevelSession
{
    public enum SessionState
    {
        Playing,
        Completed,
        Failed
    }

    public event Action<int> PointsAdded;

    public LevelSession(LevelProxy level, string levelType, List<LevelFlowBase.SelectedBooster> startingBoosters)
    {
        Level = level;
        StartingBoosters = startingBoosters;
    }

    public LevelProxy Level { get; private set; }

    public Level LevelAsset { get { throw new NotImplementedException(); } }

    public List<LevelFlowBase.SelectedBooster> StartingBoosters { get; private set; }

    public SessionState State { get; private set; }

    public int Points { get; private set; }

    public int MovesUsed { get; private set; }

    public int MovesLeft { get { throw new NotImplementedException(); } }

    public bool FirstTimeCompleted { get { throw new NotImplementedException(); } }

    public bool AftermathDisabled { get { throw new NotImplementedException(); } }

    /// <summary>
    /// The running session's state for a crash report, handed out once.
    /// </summary>
    public static Hashtable ConsumeDebugData()
    {
        return null;
    }

    public void Initialize()
    {
        throw new NotImplementedException();
    }

    public void End()
    {
        throw new NotImplementedException();
    }
}
