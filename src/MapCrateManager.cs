/*
 * Holds one process-wide instance that reads the crate config on every access, so Enabled and the
 * level list follow the current config. CreateInstance may run only once, and a second call
 * throws.
 */
using System;
using System.Collections.Generic;

public class MapCrateManager
{
    private MapCrateManager()
    {
        
    }

    public static MapCrateManager CreateInstance()
    {
        if (Instance != null)
        {
            throw new Exception("MapCrateManager Instance already exists!");
        }
        Instance = new MapCrateManager();
        return Instance;
    }

    public static MapCrateManager Instance { get; private set; }

    private MapCratesConfig Config
    {
        get { return Synetro.ConfigurationManager.Get<MapCratesConfig>(); }
    }

    public bool Enabled
    {
        get { return Config.Enabled; }
    }

    public List<int> GetUnlockingLevelNumbers()
    {
        if (!Config.Enabled)
        {
            return null;
        }

        return Config.TargetLevels;
    }
}
