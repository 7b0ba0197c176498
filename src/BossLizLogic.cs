/*
 * Liz's attack runs the TrickActivated routine, when one is set, and waits for it.
 */
using System;
using System.Collections;

public class BossLizLogic : BossLogic
{
    public Func<IEnumerator> TrickActivated;

    protected override IEnumerator Act(GameLogic game)
    {
        if (TrickActivated != null) yield return TrickActivated();
    }
}
