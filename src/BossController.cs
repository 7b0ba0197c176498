using UnityEngine;

/// <summary>
/// Joins a boss actor on the stage to its logic on the board.
/// </summary>
public abstract class BossController : MonoBehaviour
{
    [SerializeField] private int attackFrequency;

    protected BossTheatreActor actor;
    private BossRunner bossRunner;
    private BossLogic logic;

    /// <summary>
    /// The boss's logic joins the fight.
    /// </summary>
    public void Initialize(BossRunner bossRunner, BossTheatreActor actor)
    {
        this.bossRunner = bossRunner;
        this.actor = actor;
        logic = CreateLogic();
        logic.AttackFrequency = attackFrequency;
        bossRunner.Add(logic);
    }

    protected abstract BossLogic CreateLogic();

    public T GetLogic<T>() where T : BossLogic
    {
        return (T)logic;
    }

    /// <summary>
    /// Every hit on the boss shows on it.
    /// </summary>
    public void OnBossProgressChanged(float progress)
    {
        actor.PlayBossGoalCollectedAnimation();
    }

    public void Uninitialize()
    {
        bossRunner.Remove(logic);
    }
}
