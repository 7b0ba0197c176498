/// <summary>
/// Gives Nermal's actor a new BossNermalLogic, which Initialize then registers.
/// </summary>
public class BossNermalController : BossController
{
    protected override BossLogic CreateLogic()
    {
        return new BossNermalLogic();
    }
}
