using System;
using System.Collections;

public class BossMomLogic : BossLogic
{
    private bool firstShot = true;

    /// <summary>
    /// Gets whether it is the fight's first trick.
    /// </summary>
    public Action<bool> TrickActivated;

    protected override IEnumerator Act(GameLogic game)
    {
        if (TrickActivated != null) TrickActivated(firstShot);
        firstShot = false;
        yield break;
    }
}
