using System;

/// <summary>
/// A level of one database by its zero-based index; the default value is the invalid level.
/// </summary>
public struct LevelProxy
{
    public static readonly LevelProxy Invalid = default(LevelProxy);

    private readonly LevelDatabase database;
    private readonly int index;

    public LevelProxy(LevelDatabase database, int index)
    {
        this.database = database;
        this.index = index;
    }

    public int Index { get { return index; } }

    public int HumanNumber { get { return index + 1; } }

    public string DisplayName { get { return HumanNumber.ToString(); } }

    public LevelDatabase RootDatabase { get { return database; } }

    public bool IsValid { get { return database != null && index >= 0 && index < database.NumberOfLevels; } }

    public LevelProxy NextLevel { get { return new LevelProxy(database, index + 1); } }

    public LevelProxy PreviousLevel { get { return new LevelProxy(database, index - 1); } }

    public Level LevelAsset { get { return database.GetLevelAsset(index); } }

    public LevelMetaData LevelMetaData
    {
        get { return LevelAsset.kind == "gate" ? (LevelMetaData)new GateMetaData() : new NormalLevelMetaData(); }
    }

    public int[] StarThresholds { get { return LevelAsset.starThresholds; } }

    public bool IsCompleted { get { return IsValid && index < database.CompletedPoints.Count; } }

    /// <summary>
    /// Levels are played in order: a level is unlocked once the one before it is completed.
    /// </summary>
    public bool IsUnlocked { get { return IsValid && index <= database.CompletedPoints.Count; } }

    /// <summary>
    /// The best points saved for the level, 0 while it is not completed.
    /// </summary>
    public int BestPoints { get { return IsCompleted ? database.CompletedPoints[index] : 0; } }

    /// <summary>
    /// How many of the three star thresholds the points reach.
    /// </summary>
    public int GetStars(int points)
    {
        return Array.FindAll(StarThresholds, threshold => points >= threshold).Length;
    }

    /// <summary>
    /// Keeps the best points of a completed level; completing the farthest unlocked level unlocks the next.
    /// </summary>
    public void SaveSessionAccomplishment(int points, bool saveNow = true)
    {
        var completed = database.CompletedPoints;
        if (index < completed.Count)
        {
            completed[index] = Math.Max(completed[index], points);
        }
        else if (index == completed.Count)
        {
            completed.Add(points);
        }
        if (saveNow)
        {
            UserSettingsManager.Instance.Save();
        }
    }

    public static bool operator ==(LevelProxy a, LevelProxy b)
    {
        return a.database == b.database && a.index == b.index;
    }

    public static bool operator !=(LevelProxy a, LevelProxy b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is LevelProxy other && other == this;
    }

    public override int GetHashCode()
    {
        return index;
    }
}
