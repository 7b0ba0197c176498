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

    /// <summary>
    /// The session being played, until it ends or a crash report takes it.
    /// </summary>
    private static LevelSession running;

    private readonly string levelType;
    private bool wasCompleted;
    private int extraMoves;

    public event Action<int> PointsAdded;

    public LevelSession(LevelProxy level, string levelType, List<LevelFlowBase.SelectedBooster> startingBoosters)
    {
        Level = level;
        this.levelType = levelType;
        StartingBoosters = startingBoosters;
    }

    public LevelProxy Level { get; private set; }

    public Level LevelAsset { get { return Level.LevelAsset; } }

    public List<LevelFlowBase.SelectedBooster> StartingBoosters { get; private set; }

    public SessionState State { get; private set; }

    public int Points { get; private set; }

    public int MovesUsed { get; private set; }

    public int MovesLeft { get { return LevelAsset.moves + extraMoves - MovesUsed; } }

    /// <summary>
    /// Completed now, and not before this session started.
    /// </summary>
    public bool FirstTimeCompleted { get { return State == SessionState.Completed && !wasCompleted; } }

    public bool AftermathDisabled { get { return LevelAsset.disableAftermath; } }

    /// <summary>
    /// The running session's state for a crash report, handed out once.
    /// </summary>
    public static Hashtable ConsumeDebugData()
    {
        var session = running;
        running = null;
        if (session == null)
        {
            return null;
        }
        return new Hashtable
        {
            { "Level", session.Level.Index },
            { "LevelType", session.levelType },
            { "Points", session.Points },
            { "MovesUsed", session.MovesUsed },
            { "State", session.State.ToString() }
        };
    }

    public void Initialize()
    {
        running = this;
        Restart();
    }

    /// <summary>
    /// A new attempt: no points, no moves used, playing.
    /// </summary>
    public void Restart()
    {
        wasCompleted = Level.IsCompleted;
        State = SessionState.Playing;
        Points = 0;
        MovesUsed = 0;
        extraMoves = 0;
        if (PointsAdded != null) PointsAdded(0);
    }

    public void AddPoints(int points)
    {
        Points += points;
        if (PointsAdded != null) PointsAdded(points);
    }

    public void UseMove()
    {
        MovesUsed++;
    }

    public void AddMoves(int moves)
    {
        extraMoves += moves;
    }

    public void Complete()
    {
        State = SessionState.Completed;
    }

    public void Fail()
    {
        State = SessionState.Failed;
    }

    public void End()
    {
        if (running == this)
        {
            running = null;
        }
    }
}
