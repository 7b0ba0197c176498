public class BossArleneController : BossController
{
    private BossArleneTheatreActor Arlene { get { return (BossArleneTheatreActor)actor; } }

    protected override BossLogic CreateLogic()
    {
        return new BossArleneLogic();
    }

    /// <summary>
    /// Vulnerable, Arlene opens her oven; otherwise she closes it and goes to it.
    /// </summary>
    public void OnVulnerableStateChanged(bool isVulnerable)
    {
        if (isVulnerable)
        {
            Arlene.PlayOpenOvenAnimation();
        }
        else
        {
            Arlene.PlayOvenClosesAnimation();
        }
    }

    public void PlayPullAnimation()
    {
        Arlene.PlayPullOvenAnimation();
    }
}
