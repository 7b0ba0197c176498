/*
 * Drives an oven prop alongside the Arlene boss. The oven idles from the start and plays its match
 * animation on every positive progress change. It opens or closes whenever the boss logic reports
 * a vulnerability change. After each close, a manually stepped fiber waits a tuned delay and then
 * starts the pull animation on both the boss and the oven, so the two Spine rigs line up. The turn
 * counter is switched off for this boss.
 */
using System.Collections;
using Fibers;
using UnityEngine;

public class BossArleneTheatreScene : BossTheatreScene
{
    [SerializeField]
    private UIInstantiator ovenPrefab;

    [SerializeField, Header("Match this time to Arlenes go to oven animation, to trigger the next one at the same time in both spines")]
    private float waitToPlayPullAnimation;

    private BossArleneController bossArleneController;

    private OvenController ovenController;

    /// <summary>
    /// The manual bucket means this fiber advances only through Step below, so the pull delay runs
    /// on the scene's own stepping.
    /// </summary>
    private Fiber pullFiber = new Fiber(FiberBucket.Manual);

    protected override void Step()
    {
        base.Step();
        pullFiber.Step();
    }

    public override void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        base.Initialize(theatre, gameLogic);
        ovenController = ovenPrefab.GetInstance<OvenController>();
        // This is a second handler beside the base class's own. EndScene removes it again.
        bossRunner.OnBossProgressChanged += OnBossProgressChanged;
        ovenController.PlayIdle();
    }

    private void OnBossProgressChanged(float progress)
    {
        if (progress > 0f)
        {
            ovenController.PlayMatchAnimation();
        }
    }

    public override void EndScene()
    {
        base.EndScene();
        bossRunner.OnBossProgressChanged -= OnBossProgressChanged;
    }

    protected override void SetBossController()
    {
        foreach (var actor in bossActors)
        {
            if (actor.BossController is BossArleneController)
            {
                bossArleneController = actor.BossController as BossArleneController;
                break;
            }
        }
    }

    protected override T GetBossLogic<T>()
    {
        // Relies on SetBossController having stored an Arlene controller. If no actor had one, the
        // field is null here.
        return bossArleneController.GetLogic<T>();
    }

    protected override void InitializeBossLogic()
    {
        GetBossLogic<BossArleneLogic>().OnVulnerableStateChanged += OnVulnerableStateChanged;
    }

    private void OnVulnerableStateChanged(bool isVulnerable)
    {
        if (isVulnerable)
        {
            ovenController.PlayOpenAnimation();
        }
        else
        {
            ovenController.PlayCloseAnimation();
        }

        if (!isVulnerable)
        {
            // The pull only follows a close. Opening plays no follow-up animation.
            pullFiber.Start(WaitToPull());
        }

        // The controller is told only after the oven animations have been started.
        bossArleneController.OnVulnerableStateChanged(isVulnerable);
    }

    private IEnumerator WaitToPull()
    {
        yield return FiberHelper.Wait(waitToPlayPullAnimation);
        bossArleneController.PlayPullAnimation();
        ovenController.PlayPullAnimation();
    }

    /// <summary>
    /// Overrides the base rule, so SetCounterListener neither binds TurnChanged nor shows a
    /// countdown for this boss.
    /// </summary>
    public override bool IsCounterEnabled() { return false; }
}
