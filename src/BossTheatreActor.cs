/*
 * Theatre actor that carries a BossController and two boss animations. Boss scenes read its
 * controller to wire up boss logic and call these methods for the action and goal-collected
 * animations.
 */
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(BossController))]
public class BossTheatreActor : GFTTheatreActor
{
    [Header("Boss")] 
    [SerializeField]
    protected BossController bossController;

    [SerializeField, SpineAnimation]
    protected string actionAnimation;

    [SerializeField, SpineAnimation]
    protected string bossGoalCollectedAnimation;

    protected BossRunner BossRunner => gameLogic.BossRunner;

    public BossController BossController => bossController;

    public virtual void PlayActionAnimation()
    {
        // The action animation is dropped while the actor is busy with a non-idle animation.
        if (!IsInIdle) return;
        PlayAnimation(actionAnimation);
    }

    public virtual void PlayBossGoalCollectedAnimation()
    {
        PlayAnimation(bossGoalCollectedAnimation);
    }
}
