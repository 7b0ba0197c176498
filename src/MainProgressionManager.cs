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

    public static MainProgressionManager CreateInstance(GateManager gateManager, MainProgressionProvider provider, LevelDatabaseCollection levelDatabaseCollection)
    {
        return Instance = new MainProgressionManager();
    }

    public int MaxAvailableLevel { get { throw new NotImplementedException(); } }

    public MainLevelDatabase GetDatabase()
    {
        throw new NotImplementedException();
    }

    public LevelProxy GetFarthestUnlockedLevelProxy()
    {
        throw new NotImplementedException();
    }

    public LevelProxy GetFarthestCompletedLevelProxy()
    {
        throw new NotImplementedException();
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
        throw new NotImplementedException();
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
