using System;
using UnityEngine;

/// <summary>
/// A dot on a map that stands for a level.
/// </summary>
public abstract class MapDotBase : MonoBehaviour
{
    public abstract int LevelId { get; set; }

    public abstract bool IsCompleted { get; }

    public abstract bool IsUnlocked { get; }

    public abstract void Initialize();

    public abstract void UpdateUI();
}

public class LevelDot : MapDot
{
    protected override ILevelDatabase LevelContext { get { throw new NotImplementedException(); } }

    protected override void UpdateUI(bool isGameRunning)
    {
        throw new NotImplementedException();
    }
}

public class GateDot : MapDot
{
    protected override ILevelDatabase LevelContext { get { throw new NotImplementedException(); } }

    protected override void UpdateUI(bool isGameRunning)
    {
        throw new NotImplementedException();
    }
}

public class TournamentDot : MapDot
{
    protected override ILevelDatabase LevelContext { get { throw new NotImplementedException(); } }

    protected override void UpdateUI(bool isGameRunning)
    {
        throw new NotImplementedException();
    }
}
