using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum BossType
{
    Arlene,
    Bark,
    Liz,
    Mom,
    Nermal,
    Squeak
}

/// <summary>
/// Runs a boss fight's turns and reports how far the boss is beaten, from 0 to 100.
/// </summary>
public class BossRunner
{
    private readonly List<BossLogic> logics = new List<BossLogic>();
    private float progress;

    public event Action<float> OnBossProgressChanged;

    public void Add(BossLogic logic)
    {
        logics.Add(logic);
    }

    public void Remove(BossLogic logic)
    {
        logics.Remove(logic);
    }

    /// <summary>
    /// After the player's move: while the level is played each boss takes its turn. Then the
    /// progress follows the points to the first star threshold: there the session completes and
    /// the boss is beaten.
    /// </summary>
    public IEnumerator RunTurn(GameLogic game)
    {
        if (game.Session.State == LevelSession.SessionState.Playing)
        {
            foreach (var logic in logics.ToArray())
            {
                yield return logic.Turn(game);
            }
        }
        float reached = Mathf.Min(100f, 100f * game.Session.Points / game.Session.Level.StarThresholds[0]);
        if (reached == progress) yield break;
        progress = reached;
        if (OnBossProgressChanged != null) OnBossProgressChanged(progress);
    }
}
