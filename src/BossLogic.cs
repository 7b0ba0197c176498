using System;
using System.Collections;

/// <summary>
/// A boss's part on the board: it acts every AttackFrequency turns, and never at zero or less.
/// </summary>
public abstract class BossLogic
{
    public int AttackFrequency;
    /// <summary>
    /// After each turn: the turns left until the boss acts, and the attack frequency.
    /// </summary>
    public Action<int, int> TurnChanged;

    private int turns;

    /// <summary>
    /// One turn less on the counter; at zero the boss acts and the count starts again.
    /// </summary>
    public IEnumerator Turn(GameLogic game)
    {
        if (AttackFrequency <= 0) yield break;
        if (++turns == AttackFrequency)
        {
            turns = 0;
            yield return Act(game);
        }
        if (TurnChanged != null) TurnChanged(AttackFrequency - turns, AttackFrequency);
    }

    /// <summary>
    /// What the boss does on the board, through the hook its scene sets.
    /// </summary>
    protected abstract IEnumerator Act(GameLogic game);
}
