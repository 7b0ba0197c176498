/*
 * Base for boss scenes. Initialize takes the game's boss runner and instantiates each actor prefab
 * that has a BossTheatreActor. It initializes each actor's boss controller, then lets the subclass
 * find its specific controller and hook its boss logic. The turn counter is wired last. Boss
 * progress changes are passed on to every actor's controller. EndScene uninitializes the
 * controllers and removes that handler.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BossTheatreScene : TheatreScene
{
    [SerializeField]
    protected BossType bossType;

    protected BossRunner bossRunner;

    public BossType BossType => bossType;

    public override bool IsBoss => true;

    protected List<BossTheatreActor> bossActors = new List<BossTheatreActor>();

    public override void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        base.Initialize(theatre, gameLogic);
        bossRunner = gameLogic.BossRunner;
        // bossRunner has to be set first, because each controller is initialized with it.
        InitializeBossActors();

        bossRunner.OnBossProgressChanged += OnBossProgressChanged;
    }

    private void OnBossProgressChanged(float progress)
    {
        foreach (var actor in bossActors)
        {
            actor.BossController.OnBossProgressChanged(progress);
        }
    }

    protected virtual void InitializeBossActors()
    {
        foreach (var actorPrefab in actorsPrefabs)
        {
            var bossActor = actorPrefab.GetInstance<BossTheatreActor>();
            // Prefabs whose instance has no BossTheatreActor are skipped.
            if (!bossActor) continue;
            bossActors.Add(bossActor);
            bossActor.BossController.Initialize(bossRunner, bossActor);
        }

        // Order matters here. Subclass GetBossLogic uses the controller that SetBossController
        // stores, and both InitializeBossLogic and SetCounterListener call into it.
        SetBossController();

        InitializeBossLogic();

        SetCounterListener();
    }

    protected abstract void SetBossController();
    protected abstract void InitializeBossLogic();
    protected abstract T GetBossLogic<T>() where T : BossLogic;

    protected void SetCounterListener()
    {
        if (!IsCounterEnabled()) return;

        // The handler shows turnCounter as it is and ignores attackFrequency.
        GetBossLogic<BossLogic>().TurnChanged = (int turnCounter, int attackFrequency) =>
        {
            SetCountDown(turnCounter);
        };

        SetCountDown(GetBossLogic<BossLogic>().AttackFrequency); //adding this here because we need counter to show as init
    }

    /// <summary>
    /// The counter shows only for bosses with an AttackFrequency above 0. A value of 0 or less
    /// disables it.
    /// </summary>
    public virtual bool IsCounterEnabled() { return GetBossLogic<BossLogic>().AttackFrequency > 0; }

    protected void SetCountDown(int countDown)
    {
        theatre.SetBossCounterMoves(countDown);
    }

    protected override void BindEvents() { }

    protected override void UnbindEvents() { }

    public override void EndScene()
    {
        base.EndScene();

        foreach (var actor in bossActors)
        {
            actor.BossController.Uninitialize();
        }

        // Removes only this class's handler; subclasses remove their own separate methods.
        bossRunner.OnBossProgressChanged -= OnBossProgressChanged;
    }

    public virtual void OnBossDefeated() { }
}
