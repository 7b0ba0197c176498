using System;
using System.Collections.Generic;

public interface ILevelDatabase
{
    LevelProxy GetLevel(int index);
}

/// <summary>
/// The levels of one map, read from Resources/Levels/[map].json.
/// </summary>
public class LevelDatabase : ILevelDatabase
{
    public int NumberOfLevels { get { throw new NotImplementedException(); } }

    public int NumberOfAvailableLevels { get { return NumberOfLevels; } }

    public LevelProxy GetLevel(int index)
    {
        return new LevelProxy(this, index);
    }
}

public class MainLevelDatabase : LevelDatabase
{
    public void Save()
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// A map's name, such as "Main" or "Tournament".
/// </summary>
public struct MapIdentifier
{
    public readonly string Name;

    private MapIdentifier(string name)
    {
        Name = name;
    }

    public static explicit operator MapIdentifier(string name)
    {
        return new MapIdentifier(name);
    }
}

public class LevelDatabaseCollection
{
    public LevelDatabaseCollection(AssetBundleManager assetBundleManager, SynetroAnalytics analytics)
    {
    }

    public T GetLevelDatabase<T>(MapIdentifier map) where T : LevelDatabase
    {
        throw new NotImplementedException();
    }
}

public class LevelMetaData
{
}

public class NormalLevelMetaData : LevelMetaData
{
}

public class GateMetaData : LevelMetaData
{
}
