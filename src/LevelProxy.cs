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

    public LevelMetaData LevelMetaData { get { throw new NotImplementedException(); } }

    public int[] StarThresholds { get { throw new NotImplementedException(); } }

    public bool IsCompleted { get { return IsValid && index < database.CompletedPoints.Count; } }

    public bool IsUnlocked { get { throw new NotImplementedException(); } }

    public void SaveSessionAccomplishment(int points, bool flag = true)
    {
        throw new NotImplementedException();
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
