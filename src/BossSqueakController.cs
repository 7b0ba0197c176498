using System;
using System.Collections;
using UnityEngine;

public class BossSqueakController : BossController
{
    protected override BossLogic CreateLogic()
    {
        return new BossSqueakLogic();
    }

    /// <summary>
    /// Squeak's action throws the traps, from where Squeak stands.
    /// </summary>
    public IEnumerator PlaySpawnAnimation(Action<Transform> spawnPointReady)
    {
        actor.PlayActionAnimation();
        spawnPointReady(actor.transform);
        yield break;
    }
}
