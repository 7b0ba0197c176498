using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character on the stage, playing its animations and falling back to idle.
/// </summary>
public class TheatreActor : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation spine;
    [SerializeField, Spine.Unity.SpineAnimation] protected string idleAnimation;

    protected Fibers.Fiber idleFiber = new Fibers.Fiber();
    protected Fibers.Fiber animationFiber = new Fibers.Fiber();

    public SkeletonAnimation Spine { get { return spine; } }

    public string CurrentAnimationName { get { return spine.AnimationName; } }

    public virtual bool IsInIdle { get { return CurrentAnimationName == idleAnimation; } }

    private void Update()
    {
        Step();
    }

    protected virtual void Step()
    {
    }

    public void PlayIdleAnimation()
    {
        animationFiber.Terminate();
        idleFiber.Terminate();
        spine.PlayAnimation(0, idleAnimation, true);
    }

    public void PlayAnimation(string animationName)
    {
        PlayAnimation(new PlayAnimationParams { AnimationName = animationName });
    }

    public void PlayAnimation(PlayAnimationParams parameters)
    {
        PlayQueuedAnimations(new List<PlayAnimationParams> { parameters });
    }

    /// <summary>
    /// The first starts now. When one ends the next starts, and after the last the idle fiber
    /// goes back to idle, unless the last says not to.
    /// </summary>
    public void PlayQueuedAnimations(List<PlayAnimationParams> animations)
    {
        idleFiber.Terminate();
        animationFiber.Start(PlayInTurn(animations));
        animationFiber.Step();
    }

    private IEnumerator PlayInTurn(List<PlayAnimationParams> animations)
    {
        foreach (var parameters in animations)
        {
            bool ended = false;
            spine.PlayAnimation(0, parameters.AnimationName, parameters.Loop).Complete += entry => ended = true;
            while (!ended)
            {
                yield return null;
            }
        }
        if (animations[animations.Count - 1].GoBackToIdle)
        {
            idleFiber.Start(Idle());
        }
    }

    private IEnumerator Idle()
    {
        spine.PlayAnimation(0, idleAnimation, true);
        yield break;
    }
}
