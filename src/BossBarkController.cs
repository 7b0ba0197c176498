/// <summary>
/// Gives Bark's actor a new BossBarkLogic, which Initialize then registers.
/// </summary>
public class BossBarkController : BossController
{
    protected override BossLogic CreateLogic()
    {
        return new BossBarkLogic();
    }
}
