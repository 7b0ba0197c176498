using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage above the board where the characters and bosses act.
/// </summary>
public class Theatre : MonoBehaviour
{
    public void SetBossCounterMoves(int moves)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// A scene on the theatre's stage, with the actors its prefabs instantiate.
/// </summary>
public abstract class TheatreScene : MonoBehaviour
{
    [SerializeField] protected List<Instantiator> actorsPrefabs = new List<Instantiator>();

    protected Theatre theatre;
    protected GameLogic gameLogic;

    public virtual bool IsBoss { get { return false; } }

    public virtual void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        this.theatre = theatre;
        this.gameLogic = gameLogic;
        BindEvents();
    }

    protected abstract void BindEvents();

    protected abstract void UnbindEvents();

    protected virtual void Step()
    {
    }

    public virtual void PreIntro()
    {
    }

    public virtual void Intro()
    {
    }

    public virtual void EndScene()
    {
        UnbindEvents();
    }
}

public class PlayAnimationParams
{
    public string AnimationName;
    public bool Loop;
    public bool GoBackToIdle = true;
}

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

    protected virtual void Step()
    {
    }

    public void PlayIdleAnimation()
    {
        throw new NotImplementedException();
    }

    public void PlayAnimation(string animationName)
    {
        PlayAnimation(new PlayAnimationParams { AnimationName = animationName });
    }

    public void PlayAnimation(PlayAnimationParams parameters)
    {
        throw new NotImplementedException();
    }

    public void PlayQueuedAnimations(List<PlayAnimationParams> animations)
    {
        throw new NotImplementedException();
    }
}
