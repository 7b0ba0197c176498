/*
 * Adds oven-related Spine animations to a boss actor. The scene calls these methods to play the
 * closing sequence, the looping closed-oven pose and the opening.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class BossArleneTheatreActor : BossTheatreActor
{
    [SerializeField, SpineAnimation]
    private string ovenClosesAnimation;

    [SerializeField, SpineAnimation]
    private string goToOvenAnimation;

    [SerializeField, SpineAnimation]
    private string idleOvenClosedAnimation;

    [SerializeField, SpineAnimation]
    private string openOverAnimation;

    public void PlayOvenClosesAnimation()
    {
        // The oven-close animation is queued first. The go-to-oven animation follows it with
        // GoBackToIdle off, so the queue does not hand back to idle afterwards.
        var params1 = new PlayAnimationParams { AnimationName = ovenClosesAnimation };
        var params2 = new PlayAnimationParams { AnimationName = goToOvenAnimation, GoBackToIdle = false };
        PlayQueuedAnimations(new List<PlayAnimationParams> { params1, params2 });
    }

    public void PlayPullOvenAnimation()
    {
        // Loops the closed-oven idle and leaves idle off, so it keeps playing after one cycle.
        PlayAnimation(new PlayAnimationParams { AnimationName = idleOvenClosedAnimation, Loop = true, GoBackToIdle = false });
    }

    public void PlayOpenOvenAnimation()
    {
        PlayAnimation(openOverAnimation);
    }
}
