/*
 * Enables a SkeletonRenderSeparator only while the actor is idle or playing its order-completed
 * animation. This applies only from one second after the intro until the level completes. Step
 * re-checks the condition on every call.
 */
using System.Collections;
using Fibers;
using NinjaUI;
using Spine.Unity.Modules;
using UnityEngine;

public class ValvavanTheatreActor : GFTTheatreActor
{
    [Space(10f)]
    [SerializeField]
    private SkeletonRenderSeparator skeletonRenderSeparator;
    private bool allowSkeletonRenderSeparator = false;

    private bool ShouldEnableSkeletonRendererSeparator => (IsInIdle || CurrentAnimationName == orderCompleted) && allowSkeletonRenderSeparator;

    public override void Intro()
    {
        base.Intro();

        FiberCtrl.Pool.Run(WaitToEnableSeparator(1f), false);
    }

    private IEnumerator WaitToEnableSeparator(float time)
    {
        yield return FiberHelper.Wait(time);
        // From here on the separator may be enabled, until OnLevelCompleted clears this flag.
        allowSkeletonRenderSeparator = true;
    }

    protected override void Step()
    {
        base.Step();
        // Set on every step, so the separator follows animation changes without needing separate
        // hooks.
        skeletonRenderSeparator.enabled = ShouldEnableSkeletonRendererSeparator;
    }

    public override void OnLevelCompleted()
    {
        base.OnLevelCompleted();
        allowSkeletonRenderSeparator = false;
    }

}
