/// <summary>
/// Gives Liz's actor a new BossLizLogic, which Initialize then registers.
/// </summary>
public class BossLizController : BossController
{
    protected override BossLogic CreateLogic()
    {
        return new BossLizLogic();
    }
}
