using System.Collections.Generic;

public class GateManagerHelper
{
}

/// <summary>
/// The gate the player stands at: the keys collected and the gate levels played to open it.
/// </summary>
public class GateManager
{
    /// <summary>
    /// The level indices of the gates that got their key.
    /// </summary>
    public class PersistableState
    {
        public List<int> keys = new List<int>();
    }

    public static GateManager Instance { get; private set; }

    public static GateManager CreateInstance(GateManagerHelper helper)
    {
        return Instance = new GateManager();
    }

    private List<int> Keys { get { return UserSettingsManager.Get<PersistableState>().keys; } }

    /// <summary>
    /// True while the player has reached a gate that is not open yet.
    /// </summary>
    public bool PlayerOnGate { get { return GetCurrentGate().IsValid && !CurrentGateComplete; } }

    /// <summary>
    /// A gate opens with one key, which beating its gate level gives.
    /// </summary>
    public bool CurrentGateComplete { get { return Keys.Contains(GetCurrentGate().Index); } }

    /// <summary>
    /// A gate has one gate level: its own.
    /// </summary>
    public LevelProxy CurrentGateLevel { get { return GetCurrentGate(); } }

    /// <summary>
    /// The last gate level at or before the farthest unlocked level, so an opened gate stays current
    /// until the player reaches the next one; the invalid level before the first gate.
    /// </summary>
    public LevelProxy GetCurrentGate()
    {
        var level = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy();
        while (level.IsValid && !(level.LevelMetaData is GateMetaData))
        {
            level = level.PreviousLevel;
        }
        return level;
    }

    /// <summary>
    /// A gate's key comes from beating its gate level, never from a friend: nobody has given one.
    /// </summary>
    public bool IsUserAlreadyAGateKeyGiver(string facebookId)
    {
        return false;
    }

    public void AddKey()
    {
        Keys.Add(GetCurrentGate().Index);
    }

    /// <summary>
    /// Gates open by keys alone: no timer runs.
    /// </summary>
    public void ResetTimer()
    {
    }

    /// <summary>
    /// The current gate follows the progress on each read: nothing to update.
    /// </summary>
    public void UpdateGate()
    {
    }
}
