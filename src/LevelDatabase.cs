using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public interface ILevelDatabase
{
    LevelProxy GetLevel(int index);
}

/// <summary>
/// The levels of one map, read from Resources/Levels/[map].json, and the player's accomplishments on them.
/// </summary>
public class LevelDatabase : ILevelDatabase
{
    /// <summary>
    /// The best points of each completed level, per map.
    /// </summary>
    public class PersistableState
    {
        public Dictionary<string, List<int>> completedPoints = new Dictionary<string, List<int>>();
    }

    private List<Level> levels;
    private MapIdentifier map;

    public void Load(MapIdentifier map)
    {
        this.map = map;
        levels = JsonConvert.DeserializeObject<List<Level>>(Resources.Load<TextAsset>("Levels/" + map.Name).text);
    }

    /// <summary>
    /// The map the levels were loaded for.
    /// </summary>
    public MapIdentifier Map { get { return map; } }

    public int NumberOfLevels { get { return levels.Count; } }

    public int NumberOfAvailableLevels { get { return NumberOfLevels; } }

    /// <summary>
    /// The best points of each level completed so far, in level order.
    /// </summary>
    public List<int> CompletedPoints
    {
        get
        {
            var state = UserSettingsManager.Get<PersistableState>();
            if (!state.completedPoints.TryGetValue(map.Name, out var points))
            {
                state.completedPoints[map.Name] = points = new List<int>();
            }
            return points;
        }
    }

    public LevelProxy GetLevel(int index)
    {
        return new LevelProxy(this, index);
    }

    public Level GetLevelAsset(int index)
    {
        return levels[index];
    }
}

public class MainLevelDatabase : LevelDatabase
{
    public void Save()
    {
        UserSettingsManager.Instance.Save();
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
    private readonly Dictionary<string, LevelDatabase> databases = new Dictionary<string, LevelDatabase>();

    public LevelDatabaseCollection(AssetBundleManager assetBundleManager, SynetroAnalytics analytics)
    {
    }

    /// <summary>
    /// Each map's database is loaded on first use.
    /// </summary>
    public T GetLevelDatabase<T>(MapIdentifier map) where T : LevelDatabase, new()
    {
        if (!databases.TryGetValue(map.Name, out var database))
        {
            databases[map.Name] = database = new T();
            database.Load(map);
        }
        return (T)database;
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
