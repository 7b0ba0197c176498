/*
 * Base theatre actor for the game's characters. It adds order-completed, aftermath, random,
 * booster and extra-move animations on top of TheatreActor. While enabled it listens to Aftermath:
 * a skipped aftermath divides the Spine time scale by the given factor, and the aftermath's end
 * restores the saved value. Random animations count as idle, so idle-gated methods can follow one
 * with another or cut into it. Scenes call the virtual intro and level hooks, and Initialize
 * stores the GameLogic that subclasses read.
 */
using System.Collections.Generic;
using NinjaUI;
using Spine.Unity;
using UnityEngine;

public class GFTTheatreActor : TheatreActor
{
    [SerializeField, SpineAnimation]
    protected string orderCompleted;

    [SerializeField, SpineAnimation]
    protected string afterMathAnimation;

    [Header("Random")] 
    [SerializeField, SpineAnimation]
    protected List<string> randomAnimations = new List<string>();

    [Header("Boosters")]
    [SerializeField]
    protected List<BoosterAnimation> boosterAnimations = new List<BoosterAnimation>();

    [Space(10f)]
    [SerializeField, SpineAnimation]
    private string extraMoveSingle;

    private float previousTimeScale = 1f;
    protected GameLogic gameLogic;

    /// <summary>
    /// A random animation counts as idle, so idle-gated animations such as the order-completed one
    /// may interrupt it.
    /// </summary>
    public override bool IsInIdle => base.IsInIdle || randomAnimations.Contains(CurrentAnimationName);

    protected bool IsInAftermath => CurrentAnimationName == afterMathAnimation;

    private void OnEnable()
    {
        // Idle restarts each time the object is enabled, before the aftermath listeners are added.
        PlayIdleAnimation();

        Aftermath.OnAftermathSkipped += OnAftermathSkipped;
        Aftermath.OnAftermathEnded += OnAftermathEnded;
    }

    private void OnDisable()
    {
        Aftermath.OnAftermathSkipped -= OnAftermathSkipped;
        Aftermath.OnAftermathEnded -= OnAftermathEnded;
    }

    public virtual void PreIntro() {}
    public virtual void Intro() {}
    public virtual void PostIntro() {}

    public virtual void Initialize(GameLogic gameLogic)
    {
        this.gameLogic = gameLogic;
    }

    public virtual void PlayAftermath()
    {
        // An empty name turns aftermath off, and an aftermath that is already playing is not
        // restarted.
        if (afterMathAnimation == string.Empty|| IsInAftermath) return;

        // The idle and animation fibers are stopped first so they do not take over from the looped
        // aftermath.
        idleFiber.Terminate();
        animationFiber.Terminate();

        PlayAnimation(new PlayAnimationParams { AnimationName = afterMathAnimation, Loop = true, GoBackToIdle = false });
    }

    private void OnAftermathSkipped(float timeScale)
    {
        // The scale is saved before dividing. For example, 1 with a factor of 0.25 becomes 4, and
        // OnAftermathEnded puts 1 back.
        previousTimeScale = Spine.timeScale;
        Spine.timeScale /= timeScale;
    }

    private void OnAftermathEnded()
    {
        Spine.timeScale = previousTimeScale;
    }

    public virtual void PlayRandom()
    {
        if (!Aftermath.IsResolving && randomAnimations.Count > 0 && IsInIdle)
        {
            PlayAnimation(randomAnimations.GetRandom());
        }
    }

    public virtual void PlayOrderCompleted()
    {
        if (!IsInIdle) return;
        PlayAnimation(orderCompleted);
    }

    public virtual void PlayBoosterUsed(BoosterPower.BoosterPowerParameters boosterPowerParameters)
    {
        InventoryItem boosterId = boosterPowerParameters.BoosterId;

        // A configured animation for this booster wins. Otherwise only a pregame extra-moves power
        // with no booster id plays extraMoveSingle, and anything else plays nothing.
        var boosterAnimation = boosterAnimations.Find(a => a.Booster == boosterId);

        if (boosterAnimation != null)
        {
            PlayAnimation(boosterAnimation.AnimationName);
            return;
        }

        if (boosterPowerParameters.BoosterId == null && boosterPowerParameters.BoosterPower is PregameExtraMovesPower)
        {
            PlayAnimation(extraMoveSingle);
        }
    }

    public virtual void OnLevelCompleted() {}

    /// <summary>
    /// Inspector entry that pairs a booster item with the animation to play for it.
    /// </summary>
    [System.Serializable]
    protected class BoosterAnimation
    {
        [SpineAnimation]
        public string AnimationName;
        public InventoryItem Booster;
    }
}
