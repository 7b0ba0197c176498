using System;
using System.Collections;

public class BossArleneLogic : BossLogic
{
    private bool vulnerable = true;

    public event Action<bool> OnVulnerableStateChanged;

    /// <summary>
    /// Arlene shuts herself in her oven and comes out again, turn about.
    /// </summary>
    protected override IEnumerator Act(GameLogic game)
    {
        vulnerable = !vulnerable;
        if (OnVulnerableStateChanged != null) OnVulnerableStateChanged(vulnerable);
        yield break;
    }
}
