using System;

public class MainProgressionProvider
{
}

/// <summary>
/// The player's progress through the main map's levels.
/// </summary>
public class MainProgressionManager
{
    public static MainProgressionManager Instance { get; private set; }

    private readonly LevelDatabaseCollection levelDatabaseCollection;

    private MainProgressionManager(LevelDatabaseCollection levelDatabaseCollection)
    {
        this.levelDatabaseCollection = levelDatabaseCollection;
    }

    public static MainProgressionManager CreateInstance(GateManager gateManager, MainProgressionProvider provider, LevelDatabaseCollection levelDatabaseCollection)
    {
        return Instance = new MainProgressionManager(levelDatabaseCollection);
    }

    public int MaxAvailableLevel { get { return GetDatabase().NumberOfAvailableLevels; } }

    public MainLevelDatabase GetDatabase()
    {
        return levelDatabaseCollection.GetLevelDatabase<MainLevelDatabase>((MapIdentifier)"Main");
    }

    /// <summary>
    /// The level after the last completed one, or the last level once all are completed.
    /// </summary>
    public LevelProxy GetFarthestUnlockedLevelProxy()
    {
        var database = GetDatabase();
        return database.GetLevel(Math.Min(database.CompletedPoints.Count, database.NumberOfLevels - 1));
    }

    /// <summary>
    /// The last completed level, or the invalid level before the first completion.
    /// </summary>
    public LevelProxy GetFarthestCompletedLevelProxy()
    {
        var database = GetDatabase();
        return database.CompletedPoints.Count > 0 ? database.GetLevel(database.CompletedPoints.Count - 1) : LevelProxy.Invalid;
    }

    public int GetFarthestUnlockedLevelIndex()
    {
        return GetFarthestUnlockedLevelProxy().Index;
    }

    public int GetFarthestUnlockedLevelHumanNumber()
    {
        return GetFarthestUnlockedLevelProxy().HumanNumber;
    }

    public void Save()
    {
        GetDatabase().Save();
    }
}

/// <summary>
/// Shortcuts to the player's progress.
/// </summary>
public class PlayerState
{
    public static int FarthestUnlockedLevelIndex { get { return MainProgressionManager.Instance.GetFarthestUnlockedLevelIndex(); } }

    public static int FarthestUnlockedLevelHumanNumber { get { return MainProgressionManager.Instance.GetFarthestUnlockedLevelHumanNumber(); } }
}

public class PuzzleGameImplementation
{
    /// <summary>
    /// Loads the level data before the objects that need it are created.
    /// </summary>
    public static void InvokeSyncPoint()
    {
    }
}
