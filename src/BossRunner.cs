using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum BossType
{
    Arlene,
    Bark,
    Liz,
    Mom,
    Nermal,
    Squeak
}

/// <summary>
/// Runs a boss fight's turns and reports how far the boss is beaten, from 0 to 100.
/// </summary>
public class BossRunner
{
    public event Action<float> OnBossProgressChanged;
}

public class BossLogic
{
    public int AttackFrequency;
    public Action<int, int> TurnChanged;
}

/// <summary>
/// Joins a boss actor on the stage to its logic on the board.
/// </summary>
public class BossController : MonoBehaviour
{
    public void Initialize(BossRunner bossRunner, BossTheatreActor actor)
    {
        throw new NotImplementedException();
    }

    public T GetLogic<T>() where T : BossLogic
    {
        throw new NotImplementedException();
    }

    public void OnBossProgressChanged(float progress)
    {
        throw new NotImplementedException();
    }

    public void Uninitialize()
    {
        throw new NotImplementedException();
    }
}

public class BossArleneLogic : BossLogic
{
    public event Action<bool> OnVulnerableStateChanged;
}

public class BossArleneController : BossController
{
    public void OnVulnerableStateChanged(bool isVulnerable)
    {
        throw new NotImplementedException();
    }

    public void PlayPullAnimation()
    {
        throw new NotImplementedException();
    }
}

public class BossBarkLogic : BossLogic
{
    public Func<Vector3[], Action, IEnumerator> MovePiecesToTarget;
}

public class BossBarkController : BossController
{
}

public class BossLizLogic : BossLogic
{
    public Func<IEnumerator> TrickActivated;
}

public class BossLizController : BossController
{
}

public class BossMomLogic : BossLogic
{
    public Action<bool> TrickActivated;
}

public class BossMomController : BossController
{
}

public class BossNermalLogic : BossLogic
{
    public Func<GameLogic, List<Tile>, IEnumerator> ModifyTiles;
}

public class BossNermalController : BossController
{
}

public class BossSqueakLogic : BossLogic
{
    public Func<Tile[], Action<Tile[]>, IEnumerator> TrapTiles;
}

public class BossSqueakController : BossController
{
    public IEnumerator PlaySpawnAnimation(Action<Transform> spawnPointReady)
    {
        throw new NotImplementedException();
    }
}
