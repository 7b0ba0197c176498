/// <summary>
/// Gives Mom's actor a new BossMomLogic, which Initialize then registers.
/// </summary>
public class BossMomController : BossController
{
    protected override BossLogic CreateLogic()
    {
        return new BossMomLogic();
    }
}
