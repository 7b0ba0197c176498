/*
 * Connects the Bark boss logic to the scene. The logic is given a coroutine that plays every boss
 * actor's action animation and then spawns one piece per target, one frame apart.
 */
using System.Collections;
using UnityEngine;

public class BossBarkTheatreScene : BossTheatreScene
{
    private BossBarkController bossBarkController;

    protected override void SetBossController()
    {
        foreach (var actor in bossActors)
        {
            if (actor.BossController is BossBarkController)
            {
                bossBarkController = actor.BossController as BossBarkController;
                break;
            }
        }
    }

    protected override T GetBossLogic<T>()
    {
        return bossBarkController.GetLogic<T>();
    }

    protected override void InitializeBossLogic()
    {
        // If no Bark controller was found, the delegate stays unset.
        if (bossBarkController == null) return;

        bossBarkController.GetLogic<BossBarkLogic>().MovePiecesToTarget = HandleMovePiecesToTargetDelegate;
    }

    private IEnumerator HandleMovePiecesToTargetDelegate(Vector3[] targets, System.Action spawnPiece)
    {
        foreach (var item in bossActors)
        {
            item.PlayActionAnimation();
        }

        // Targets only set the count, since spawnPiece takes no position. Three targets spawn
        // three pieces over three frames.
        foreach (var target in targets)
        {
            spawnPiece();
            yield return null;
        }
    }
}
