/*
 * Adds a fridge prop to the Squeak boss scene and gives the boss logic a tile-trapping coroutine.
 * Positive progress changes make the fridge play its match animation. The trap coroutine waits for
 * the boss spawn animation to report a spawn point and then calls the supplied trapTiles callback
 * with all targets. It then scales each target's trapped sprite from zero up to its set scale over
 * half a second, all in parallel. The fridge slides in from 1000 units left during the intro and
 * back out when the boss is defeated. Both slides share one fiber.
 */
using System.Collections;
using Fibers;
using UnityEngine;

public class BossSqueakTheatreScene : BossTheatreScene
{
    [SerializeField]
    private UIInstantiator fridgePrefab;

    [SerializeField]
    private AnimationCurve bagAppearCurve;

    private BossSqueakController bossSqueakController;
    private FridgeController fridgeController;
    private readonly Fiber animationFiber = new Fiber();

    public override void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        base.Initialize(theatre, gameLogic);
        fridgeController = fridgePrefab.GetInstance<FridgeController>();
        bossRunner.OnBossProgressChanged += OnBossProgressChanged;
    }

    private void OnBossProgressChanged(float progress)
    {
        if (progress > 0f)
        {
            fridgeController.PlayMatchAnimation();
        }
    }

    public override void EndScene()
    {
        base.EndScene();
        bossRunner.OnBossProgressChanged -= OnBossProgressChanged;
    }

    protected override T GetBossLogic<T>()
    {
        return bossSqueakController.GetLogic<T>();
    }

    protected override void SetBossController()
    {
        foreach (var actor in bossActors)
        {
            if (actor.BossController is BossSqueakController)
            {
                bossSqueakController = actor.BossController as BossSqueakController;
                break;
            }
        }
    }

    protected override void InitializeBossLogic()
    {
        // Without a Squeak controller the TrapTiles delegate is left unset.
        if (bossSqueakController == null) return;

        bossSqueakController.GetLogic<BossSqueakLogic>().TrapTiles = TrapTiles;

    }

    private IEnumerator TrapTiles(Tile[] targets, System.Action<Tile[]> trapTiles)
    {
        Transform spawnPoint = null;
        // The callback stores the spawn point. The loop below keeps waiting in case it arrives
        // after the spawn coroutine returns; if it never arrives, the wait never ends.
        yield return bossSqueakController.PlaySpawnAnimation((t) => { spawnPoint = t; });

        while (spawnPoint == null)
        {
            yield return null;
        }

        var movingTraps = new IEnumerator[targets.Length];
        // trapTiles gets the whole target array at once, before any grow animation starts.
        trapTiles(targets);

        for (int i = 0; i < targets.Length; i++)
        {
            var tile = targets[i];
            // One routine per target, so n targets give n scale animations running together.
            movingTraps[i] = MoveTrapToTile(spawnPoint, tile);
        }

        yield return FiberHelper.RunParallel(movingTraps);
    }

    private IEnumerator MoveTrapToTile(Transform startPoint, Tile targetTile)
    {
        var trappedSprite = targetTile.TrappedSprite;
        // The current scale is the end value, so the sprite grows back to its configured size.
        var originalScale = trappedSprite.transform.localScale;

        // Starting from zero makes the sprite pop from nothing to full size over 0.5 s along
        // bagAppearCurve.
        yield return FiberAnimation.ScaleTransform(trappedSprite.transform,
                                                    Vector3.zero,
                                                    originalScale,
                                                    bagAppearCurve,
                                                    1f/2f);
    }

    public override void Intro()
    {
        // Shifts 1000 units left, then slides from there back to the placed position over 1 s with
        // an ease-in curve.
        fridgeController.transform.localPosition += Vector3.left * 1000f;
        animationFiber.Start(FiberAnimation.MoveLocalTransform(fridgeController.transform,
                                                               fridgeController.transform.localPosition,
                                                               fridgeController.transform.localPosition + Vector3.right * 1000f,
                                                               SingletonAsset<CommonCurves>.Instance.easeIn,
                                                               1f));
        // Activated only after the fridge has been moved left and the slide has started.
        fridgeController.gameObject.SetActive(true);
        base.Intro();
    }

    public override void OnBossDefeated()
    {
        // Stops an intro slide that may still be running, then slides 1000 units left over 0.75 s
        // from the current position.
        animationFiber.Terminate();
        animationFiber.Start(FiberAnimation.MoveLocalTransform(fridgeController.transform,
                                                               fridgeController.transform.localPosition,
                                                               fridgeController.transform.localPosition + Vector3.left * 1000f,
                                                               SingletonAsset<CommonCurves>.Instance.easeOut,
                                                               0.75f));
    }
}
