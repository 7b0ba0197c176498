/*
 * Adds a lemonade jar prop to the Mom boss scene. Positive boss progress values go to the jar,
 * which advances through its fill stages. Trick activations make each boss actor play its action
 * animation. The jar is hidden before the intro and slides in from 1000 units to the left over one
 * second during the intro. It slides back out over 0.75 seconds when the boss is defeated. One
 * fiber runs both slides, so the defeat slide cuts off an intro slide that is still running.
 */
using Fibers;
using UnityEngine;

public class BossMomTheatreScene : BossTheatreScene
{
    [SerializeField]
    private UIInstantiator lemonadeJarPrefab;

    BossMomController bossMomController;
    LemonadeJarController lemonadeJarController;
    /// <summary>
    /// This single fiber holds both the jar's slide-in and its slide-out.
    /// </summary>
    private readonly Fiber animationFiber = new Fiber();

    public override void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        base.Initialize(theatre, gameLogic);
        lemonadeJarController = lemonadeJarPrefab.GetInstance<LemonadeJarController>();
        bossRunner.OnBossProgressChanged += OnBossProgressChanged;
    }

    private void OnBossProgressChanged(float progress)
    {
        // Zero progress is skipped, so the jar keeps its starting look until progress first rises.
        if (progress > 0f)
        {
            UpdateProgress(progress);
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
            if (actor.BossController is BossMomController)
            {
                bossMomController = actor.BossController as BossMomController;
                break;
            }
        }
    }

    protected override T GetBossLogic<T>()
    {
        return bossMomController.GetLogic<T>();
    }

    protected override void InitializeBossLogic()
    {
        if (bossMomController != null)
        {
            GetBossLogic<BossMomLogic>().TrickActivated = OnTrickActivated;
        }
    }

    private void OnTrickActivated(bool firstShot)
    {
        // PlayActionAnimation returns early for any actor that is not idle, so busy actors skip
        // the reaction.
        foreach (var actor in bossActors)
        {
            actor.PlayActionAnimation();
        }
    }

    public void UpdateProgress(float progress)
    {
        // Unity's object check, so a missing or destroyed jar is skipped instead of being called.
        if (lemonadeJarController)
        {
            lemonadeJarController.SetProgress(progress);
        }
    }

    public override void PreIntro()
    {
        // Hidden before the base pre-intro runs. Intro shows it again.
        lemonadeJarController.gameObject.SetActive(false);
        base.PreIntro();
    }

    public override void Intro()
    {
        // Shifts the jar 1000 units left first, so the move below brings it back to where it was
        // placed.
        lemonadeJarController.transform.localPosition += Vector3.left * 1000f;
        // Start and end are read after the shift. A jar placed at x = 0 slides from -1000 to 0
        // over 1 s with an ease-in curve.
        animationFiber.Start(FiberAnimation.MoveLocalTransform(lemonadeJarController.transform,
                                                               lemonadeJarController.transform.localPosition,
                                                               lemonadeJarController.transform.localPosition + Vector3.right * 1000f,
                                                               SingletonAsset<CommonCurves>.Instance.easeIn,
                                                               1f));
        // Activated only after it has been moved left and the slide has started.
        lemonadeJarController.gameObject.SetActive(true);
        base.Intro();
    }

    public override void OnBossDefeated()
    {
        // Stops an intro slide that may still be running, so two moves do not compete for the
        // transform. The exit starts from wherever the jar is now.
        animationFiber.Terminate();
        animationFiber.Start(FiberAnimation.MoveLocalTransform(lemonadeJarController.transform,
                                                               lemonadeJarController.transform.localPosition,
                                                               lemonadeJarController.transform.localPosition + Vector3.left * 1000f,
                                                               SingletonAsset<CommonCurves>.Instance.easeOut,
                                                               0.75f));
    }
}
