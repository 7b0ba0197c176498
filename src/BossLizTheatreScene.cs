/*
 * Finds the Liz boss controller among the actors. Its logic gets a trick handler that only waits
 * one frame, so the scene adds no visuals of its own for the trick.
 */
using System.Collections;
using UnityEngine;

public class BossLizTheatreScene : BossTheatreScene
{
    BossLizController bossLizController;

    private IEnumerator HandleTrickActivatedDelegate()
    {
        yield return null;
    }

    protected override void SetBossController()
    {
        foreach (var actor in bossActors)
        {
            if (actor.BossController is BossLizController)
            {
                bossLizController = actor.BossController as BossLizController;
                break;
            }
        }
    }

    protected override void InitializeBossLogic()
    {
        if (bossLizController != null)
        {
            bossLizController.GetLogic<BossLizLogic>().TrickActivated = HandleTrickActivatedDelegate;
        }
    }

    protected override T GetBossLogic<T>()
    {
        // Assumes SetBossController found a Liz controller. Otherwise the field is null here.
        return bossLizController.GetLogic<T>();
    }
}
